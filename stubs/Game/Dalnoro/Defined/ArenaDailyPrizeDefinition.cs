// Stand-in for the client's class ArenaDailyPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ArenaDailyPrizeDefinition
    {
        public uint end;
        public uint start;

        public static ArenaDailyPrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            ArenaDailyPrizeDefinition def = new ArenaDailyPrizeDefinition();
            return def;
        }
    }
}
