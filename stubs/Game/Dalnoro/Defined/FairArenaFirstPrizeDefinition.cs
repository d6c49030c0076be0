// Stand-in for the client's class FairArenaFirstPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FairArenaFirstPrizeDefinition
    {
        public uint[] itemCnts;
        public uint[] itemIds;
        public uint rankId;
    }
}
