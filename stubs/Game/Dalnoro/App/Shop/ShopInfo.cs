// Stand-in for the client's class ShopInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Shop
{
    public class ShopInfo
    {
        public AwardDefinition awardDef;
        public ShopItemDefinition definition;
        public int hasGet;
        public uint shopId;
        public uint type;
    }
}
