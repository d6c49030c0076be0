// Stand-in for the client's DailyChallengeLevelDefinition: one definition row, with the fields the hot-fix reads.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class DailyChallengeLevelDefinition : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
        public int sectionId;
        public int levelId;
        public List<AwardInfoDefinition> awards = new List<AwardInfoDefinition>();
    }
}
