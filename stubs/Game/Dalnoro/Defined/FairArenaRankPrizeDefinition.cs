// Stand-in for the client's class FairArenaRankPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FairArenaRankPrizeDefinition
    {
        public uint[] itemCnts;
        public uint[] itemIds;
        public uint param;
        public int type;
    }
}
