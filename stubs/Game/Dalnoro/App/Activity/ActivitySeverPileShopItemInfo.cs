// Stand-in for the client's class ActivitySeverPileShopItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivitySeverPileShopItemInfo
    {
        public ActivityInfo activityInfo;
        public uint group;
        public object info;
        public List<BaseChildActivityDefinition> list = new List<BaseChildActivityDefinition>();
        public ActivityShopDefinition shopDef;
        public ActivityInfo shopInfo;
    }
}
