// Stand-in for the client's class ActivitySupplyDataItem: kept to what the hot-fix uses; its buys are limited by its definition's limit.
// Left empty: GetLeftTime (how long a supply stays open is in no data src names).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivitySupplyDataItem
    {
        public int buyCount;
        public ActivitySupplyDefinition def;
        public bool isLimit;
        public DateTime openTime;

        public int GetLeftCount()
        {
            return Math.Max(0, def.GetLimit()[0] - buyCount);
        }

        public int GetLeftTime()
        {
            return default;
        }

        public void Init(ActivitySupplyDefinition p1)
        {
            def = p1;
            isLimit = p1.GetLimit()[0] > 0;
        }
    }
}
