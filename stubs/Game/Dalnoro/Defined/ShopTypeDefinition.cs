// Stand-in for the client's class ShopTypeDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (a patch of src replaces it).
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ShopTypeDefinition : BaseGameHotfixBsDefineExtend
    {
        public string des;
        public uint iconId;
        public string name;
        public ShopRefreshCycleType refreshType;
        public byte type;
        public ShopGroupType groupType;

        public byte isOrdinary;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
