// Stand-in for the client's DailyChallengeDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class DailyChallengeDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint awardId;
        public uint sectionId;
        public List<AwardInfoDefinition> awards = new List<AwardInfoDefinition>();
        public uint countAwardId;
        public long dailyTimes;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
