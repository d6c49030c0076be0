// Stand-in for the client's class ShopTypeBarInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;

namespace Dalnoro.App.Shop
{
    public class ShopTypeBarInfo
    {
        public ShopTypeDefinition def;
        public uint foldGroup;
        public string foldName;
        public ActivityInfo info;
        public byte type;
    }
}
