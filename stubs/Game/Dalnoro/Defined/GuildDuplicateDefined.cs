// Stand-in for the client's GuildDuplicateDefined: the guild hunt bosses and rewards.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildDuplicateDefined
    {
        private static GuildDuplicateDefined _instance;

        public static GuildDuplicateDefined GetInstance()
        {
            return _instance ?? (_instance = new GuildDuplicateDefined());
        }

        public uint maxLevelId;
        public Dictionary<uint, GuildBossDefinition> guildBossDict = new Dictionary<uint, GuildBossDefinition>();
        public Dictionary<uint, List<AwardInfoDefinition>> rewardDict = new Dictionary<uint, List<AwardInfoDefinition>>();

        public GuildBossDefinition GetBossDefinition(uint levelId)
        {
            return guildBossDict.TryGetValue(levelId, out var def) ? def : null;
        }

        public List<AwardInfoDefinition> GetRewardList(uint levelId)
        {
            return rewardDict.TryGetValue(levelId, out var list) ? list : new List<AwardInfoDefinition>();
        }
    }
}
