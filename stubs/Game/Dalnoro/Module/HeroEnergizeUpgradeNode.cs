// Stand-in for the client's HeroEnergizeUpgradeNode: holds the fields the hot-fix reads; its parts are filled on Awake.
// Its rank-up button (_rankUpBtn: the stand-in's own name, after the handler: src names none) reaches OnRankUpClick,
// wired on Awake; while shown it hears the heroes ranked up (HeroManager.OnRankUpEvent).
// Left empty: InitHeroInfo, OnRankUpSuccess, ShowEffect (drawing), OnRankUpClick (click handler that src's patch replaces).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeUpgradeNode : MonoBehaviour
    {
        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_rankUpBtn).onClick += OnRankUpClick;
        }
        private void OnEnable()
        {
            HeroManager.OnRankUpEvent += OnRankUpSuccess;
        }
        private void OnDisable()
        {
            HeroManager.OnRankUpEvent -= OnRankUpSuccess;
        }
        public void InitHeroInfo()
        {
        }
        public void OnRankUpClick(GameObject go)
        {
        }
        public void OnRankUpSuccess(HeroInfo info)
        {
        }
        // The number of hero cost slots of the rank-up: each has a cost, a camp and a rank.
        private int GetMin(HeroRankUpDefinition def)
        {
            return Mathf.Min(def.costs.Length, Mathf.Min(def.heroCamps.Length, def.heroRanks.Length));
        }
        private void ShowEffect()
        {
        }
        private GameObject _effectMask;
        private GameObject _rankUpBtn;
        private HeroInfo _heroInfo;
        private UIScrollView _itemSv;
        private Dictionary<int, List<HeroRankSubstituteInfo>> _selectDict = new Dictionary<int, List<HeroRankSubstituteInfo>>();
        private UIScrollView _sv;
        private Coroutine _upCoroutine;
        private float _time;
    }
}
