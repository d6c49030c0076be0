// Stand-in for the client's GuildWarRoleRankAwardDefined: the guild-war personal rank awards, grouped by score band.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWarRoleRankAwardDefined
    {
        private static readonly GuildWarRoleRankAwardDefined _instance = new GuildWarRoleRankAwardDefined();

        // Each band's group and its highest score.
        public Dictionary<uint, uint> scoreGroup = new Dictionary<uint, uint>();
        public List<uint> scoreGroupList = new List<uint>();
        public Dictionary<int, List<GuildWarRoleRankAwardDefintion>> groups = new Dictionary<int, List<GuildWarRoleRankAwardDefintion>>();

        public static GuildWarRoleRankAwardDefined GetInstance()
        {
            return _instance;
        }

        public List<GuildWarRoleRankAwardDefintion> GetScoreGroupList(int group)
        {
            List<GuildWarRoleRankAwardDefintion> list;
            return groups.TryGetValue(group, out list) ? list : new List<GuildWarRoleRankAwardDefintion>();
        }

        public uint GetSocreGroup(uint score)
        {
            uint best = 0;
            uint bestMax = uint.MaxValue;
            foreach (KeyValuePair<uint, uint> band in scoreGroup)
            {
                if (score <= band.Value && band.Value < bestMax)
                {
                    best = band.Key;
                    bestMax = band.Value;
                }
            }
            return best;
        }
    }
}
