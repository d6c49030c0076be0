// Stand-in for the client's HeroRankGroup: holds the fields the hot-fix reads.
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Property;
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
        public void OnRankUpEvent(HeroInfo info)
        { }
        private GameObject _effectGruop;
        private GameObject _effectMask;
        private HeroInfo _heroInfo;
        private GameObject _rankEffect;
        private Dictionary<int, List<HeroRankSubstituteInfo>> _selectDict = new Dictionary<int, List<HeroRankSubstituteInfo>>();
        public bool IsLevelSatisfy()
        { return default; }
        public void Init(HeroInfo p0)
        { }
    }
}
