// Stand-in for the client's class ArenaDailyPrizeDefinition: one row of the arena's daily prize table (columns named as the fields).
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
            string value;
            ArenaDailyPrizeDefinition def = new ArenaDailyPrizeDefinition();
            def.start = bS2Info.TryGetValue(node, "start", out value) ? value.ToUInt32() : 0;
            def.end = bS2Info.TryGetValue(node, "end", out value) ? value.ToUInt32() : 0;
            return def;
        }
    }
}
