// Stand-in for the client's HeroRankGroup: holds the fields the hot-fix reads.
// Left empty: HeroRankUp (replaced by a patch that does not call it), InitUI (drawing), OnRankUpClick (click handler).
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
        public void OnRankUpClick(GameObject go)
        { }
        // A rank-up of the shown hero shows it again.
        public void OnRankUpEvent(HeroInfo info)
        {
            if (info == _heroInfo)
            {
                Init(info);
            }
        }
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
