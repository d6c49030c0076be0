// Stand-in for the client's class HeroSelectItemData: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class HeroSelectItemData : HeroSelectItemInfo
    {
        public HeroInfo heroInfo;
    }
}
