// Stand-in for the client's activity child definition ActivityShopDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityShopDefinition : BaseChildActivityDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public uint awardId;
        public ActivityItemList costList;
        public bool flagShow;
        public ActivityItemList getList;
        public uint[] heroCamps;
        public uint[] heroIds;
        public uint[] heroNums;
        public uint[] heroPros;
        public uint[] heroRanks;
        public byte payType;
        public uint showIconId;
        public uint vipLimit;

        public int GetIsLimtAndNum(out bool p1)
        {
            p1 = default;
            return default;
        }
    }
}
