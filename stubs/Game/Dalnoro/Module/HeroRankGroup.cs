// Stand-in for the client's HeroRankGroup: holds the fields the hot-fix reads.
// Left empty: HeroRankUp (replaced by a patch that does not call it), InitUI (drawing).
// The rank-up's costs go as { Uid } for a hero and { ItemId, Count } for an item (the stand-in's own keys: src names none).
// _rankUpButton is the stand-in's own name (src names none).
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroRankGroup : MonoBehaviour
    {
        public IEnumerator HeroRankUp(List<SpObject> costList)
        { return default; }
        public void InitUI()
        { }
        // Ranks the hero up with the heroes and items picked: the effect plays, then HeroRankUp sends the request.
        public void OnRankUpClick(GameObject go)
        {
            List<SpObject> costList = new List<SpObject>();
            foreach (List<HeroRankSubstituteInfo> picked in _selectDict.Values)
            {
                foreach (HeroRankSubstituteInfo sub in picked)
                {
                    if (sub.heroInfo != null)
                    {
                        costList.Add(new SpTable("Uid", sub.heroInfo.uid));
                    }
                    else if (sub.itemInfo != null)
                    {
                        costList.Add(new SpTable("ItemId", sub.itemInfo.itemId, "Count", sub.selectNum));
                    }
                }
            }
            _effectMask.SetActive(true);
            StartCoroutine(HeroRankUp(costList));
        }
        // A rank-up of the shown hero shows it again.
        public void OnRankUpEvent(HeroInfo info)
        {
            if (info == _heroInfo)
            {
                Init(info);
            }
        }
        // The prefab's parts; the rank-up button ranks the hero up.
        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_rankUpButton).onClick += OnRankUpClick;
        }
        private GameObject _rankUpButton;
        private GameObject _effectGruop;
        private GameObject _effectMask;
        private HeroInfo _heroInfo;
        private GameObject _rankEffect;
        private Dictionary<int, List<HeroRankSubstituteInfo>> _selectDict = new Dictionary<int, List<HeroRankSubstituteInfo>>();
        // The hero's level reaches the one the next rank needs.
        public bool IsLevelSatisfy()
        {
            HeroRankUpDefinition next = HeroUpgradeDefined.GetInstance().GetRankUpDef(_heroInfo.unitId, _heroInfo.rank + 1);
            return next != null && _heroInfo.level >= next.needLevel;
        }
        public void Init(HeroInfo heroInfo)
        {
            _heroInfo = heroInfo;
            _selectDict.Clear();
        }
    }
}
