// Stand-in for the client's ArtifactEnhanceDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro
{
    public class ArtifactEnhanceDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint sequenceId;
        public uint stoneId;
        public string[] type;
        public double[] baseValue;
        public uint skill;
        public byte enhanceId;
        public uint changeIcon;
    }
}
