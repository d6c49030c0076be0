// Stand-in for the client's class HeroSelectItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class HeroSelectItemInfo
    {
        public HeroSelectItemInfo()
        {
        }

        public HeroSelectItemInfo(HeroInfo heroInfo, bool isSelect)
        {
            this.heroInfo = heroInfo;
            this.isSelect = isSelect;
        }

        public bool isFictitiousSelect;
        public bool isLock;
        public bool isSelect;
        public HeroInfo heroInfo;
    }
}
