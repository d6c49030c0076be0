// Stand-in for the client's HeroPathSupportDefinition: one definition row, with the fields the hot-fix reads.
// Left empty: ParseExtend (a patch of src replaces it).
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class HeroPathSupportDefinition : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        { }
        public string des;
        public string name;
        public uint id;
        public byte type;
    }
}
