// Stand-in for the client's class GearPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearPrizeDefinition
    {
        public uint id;
        public int maxLimit;
        public uint minLimit;
        public ActivityItemList prizeList = new ActivityItemList();
        public uint type;
    }
}
