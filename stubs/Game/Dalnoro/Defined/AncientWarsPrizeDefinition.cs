// Stand-in for the client's class AncientWarsPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AncientWarsPrizeDefinition
    {
        public ActivityItemList getList;
        public ActivityItemList killList;
        public long param1;
        public uint param2;
        public int prizeNum;
        public uint subId;
    }
}
