// Stand-in for the client's class ActivityShopItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ActivityShopItemInfo
    {
        public ActivityShopDefinition activityDef;
        public ActivityInfo activityInfo;
        public bool sortFlag;

        public uint awardId;
        public ActivityItemList costList;
        public ActivityItemList getList;
        public int showIconId;
    }
}
