// Stand-in for the client's config table CostItemDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class CostItemDefined
    {
        private static readonly CostItemDefined _instance = new CostItemDefined();

        public static CostItemDefined GetInstance()
        {
            return _instance;
        }

        // The cost items the hot-fix names (src casts them to uint item ids; it shows no numbers).
        public enum Value
        {
            SweepTimes,
            AttackTimes
        }
    }
}
