// Stand-in for the client's GuideGroupDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class GuideGroupDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
