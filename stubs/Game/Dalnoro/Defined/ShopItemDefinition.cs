// Stand-in for the client's class ShopItemDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ShopItemDefinition
    {
        public virtual void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public int grid;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public int limit;
        public byte type;
    }
}
