// Stand-in for the client's marquee: scrolling notice) definition.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class MarqueeDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public string message;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
