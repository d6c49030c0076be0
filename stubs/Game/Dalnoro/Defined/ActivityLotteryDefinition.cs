// Stand-in for the client's activity child definition ActivityLotteryDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityLotteryDefinition : BaseChildActivityDefinition
    {
        public uint getSelectChance;
        public int lotteryTime;
        public ActivityItemList winPrize;

        public static ActivityLotteryDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityLotteryDefinition def = new ActivityLotteryDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
