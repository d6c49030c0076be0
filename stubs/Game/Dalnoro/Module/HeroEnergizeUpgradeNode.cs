// Stand-in for the client's HeroEnergizeUpgradeNode: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeUpgradeNode : MonoBehaviour
    {
        public void Awake()
        { }
        public void InitHeroInfo()
        { }
        public void OnRankUpClick(GameObject go)
        { }
        public void OnRankUpSuccess(HeroInfo info)
        { }
        private int GetMin()
        { return default; }
        private void ShowEffect()
        { }
        private GameObject _effectMask;
        private HeroInfo _heroInfo;
        private UIScrollView _itemSv;
        private Dictionary<int, List<HeroRankSubstituteInfo>> _selectDict = new Dictionary<int, List<HeroRankSubstituteInfo>>();
        private UIScrollView _sv;
        private Coroutine _upCoroutine;
        private float _time;
    }
}
