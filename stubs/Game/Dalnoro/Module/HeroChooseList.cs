// Stand-in for the client's HeroChooseList: holds the fields the hot-fix reads.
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
        public void SetSelectHandler(object p0)
        { }
    }
}
