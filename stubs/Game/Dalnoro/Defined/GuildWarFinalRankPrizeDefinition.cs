// Stand-in for the client's class GuildWarFinalRankPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWarFinalRankPrizeDefinition
    {
        public List<AwardInfoDefinition> awards;
        public uint end;
        public uint start;
    }
}
