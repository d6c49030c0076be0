// Stand-in for the client's config table GuildWarRankPrizeDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWarRankPrizeDefined
    {
        private static readonly GuildWarRankPrizeDefined _instance = new GuildWarRankPrizeDefined();

        public static GuildWarRankPrizeDefined GetInstance()
        {
            return _instance;
        }

        public List<GuildWarFinalRankPrizeDefinition> list = new List<GuildWarFinalRankPrizeDefinition>();
    }
}
