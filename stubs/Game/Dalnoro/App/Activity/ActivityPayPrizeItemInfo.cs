// Stand-in for the client's class ActivityPayPrizeItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityPayPrizeItemInfo
    {
        public ActivityPayPrizeDefinition def;
        public ActivityInfo info;

        public void Init(ActivityInfo p1, ActivityPayPrizeDefinition p2)
        {
            info = p1;
            def = p2;
        }
    }
}
