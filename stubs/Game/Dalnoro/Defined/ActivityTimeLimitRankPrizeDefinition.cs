// Stand-in for the client's activity child definition ActivityTimeLimitRankPrizeDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityTimeLimitRankPrizeDefinition : BaseChildActivityDefinition
    {
        public uint activityId;
        public uint end;
        public List<uint> itemCnts;
        public uint[] itemIds;
        public uint start;

        public static ActivityTimeLimitRankPrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityTimeLimitRankPrizeDefinition def = new ActivityTimeLimitRankPrizeDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
