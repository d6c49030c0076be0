// Stand-in for the client's class ShopTypeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Enums;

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
    }
}
