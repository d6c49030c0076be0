// Stand-in for the client's class GuildWarScorePrizeDefiniton: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWarScorePrizeDefiniton
    {
        public List<AwardInfoDefinition> awards;
        public int endScore;
        public int index;
        public uint startScore;
        public List<AwardInfoDefinition> waitAwards;
    }
}
