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

        public static uint Value;
    }
}
