// Stand-in for the client's FairArenaScoreRatioDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class FairArenaScoreRatioDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint rankId;
        public int start;
        public uint rankMin;
        public string describe;
        public uint teamNum;
        public uint iconId;
        public uint rankMax;
        public int end;
    }
}
