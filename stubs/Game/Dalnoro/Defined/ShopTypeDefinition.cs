// Stand-in for the client's class ShopTypeDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (a patch of src replaces it).
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ShopTypeDefinition
    {
        public string des;
        public uint iconId;
        public string name;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();
        public ShopRefreshCycleType refreshType;
        public byte type;
        public ShopGroupType groupType;

        public byte isOrdinary;

        public void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
