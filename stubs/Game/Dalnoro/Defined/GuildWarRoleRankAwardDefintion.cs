// Stand-in for the client's class GuildWarRoleRankAwardDefintion: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWarRoleRankAwardDefintion
    {
        public List<AwardInfoDefinition> awards;
        public uint end;
        public string score;
        public uint start;
    }
}
