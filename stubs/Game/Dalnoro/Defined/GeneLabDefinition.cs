// Stand-in for the client's GeneLabDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class GeneLabDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint type;
        public int indexId;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
