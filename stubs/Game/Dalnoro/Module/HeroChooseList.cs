// Stand-in for the client's HeroChooseList: holds the fields the hot-fix reads.
// Left empty: Init (src's patch replaces it).
using System;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroChooseList : MonoBehaviour
    {
        public void Init(List<HeroInfo> list)
        { }
        private UIWrapContentHelper _helper;
        private List<HeroInfo> _list = new List<HeroInfo>();
        public object OnHeroChoose;
        public object OnItemRefresh;
        // The check of whether a hero of the list is chosen.
        private Func<HeroInfo, bool> _isSelect;
        public void SetSelectHandler(Func<HeroInfo, bool> isSelect)
        {
            _isSelect = isSelect;
        }
    }
}
