// Stand-in for the client's class ShopItemDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ShopItemDefinition : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public uint id;
        public int grid;

        public int limit;
        public byte type;
    }
}
