// Stand-in for the client's HeroFilterSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroFilterSubPanel : MonoBehaviour
    {
        public HeroFilterInfo filterInfo;
        public Action<List<HeroInfo>> onFilterSelect;
        public List<HeroInfo> heroList;

        public void Init(HeroFilterInfo filterInfo, Action<List<HeroInfo>> onFilterSelect, List<HeroInfo> heroList)
        {
            this.filterInfo = filterInfo;
            this.onFilterSelect = onFilterSelect;
            this.heroList = heroList;
        }
    }
}
