// Stand-in for the client's class ActivitySupplyDataItem: kept to what the hot-fix uses.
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
            return default;
        }

        public int GetLeftTime()
        {
            return default;
        }

        public void Init(ActivitySupplyDefinition p1)
        {
            def = p1;
        }
    }
}
