// Stand-in for the client's activity child definition ActivityGhostGachaDefintion: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGhostGachaDefintion : BaseChildActivityDefinition
    {
        public AwardInfoDefinition cost1;
        public AwardInfoDefinition cost10;
        public AwardInfoDefinition exCost1;
        public AwardInfoDefinition exCost10;
        public uint exCostlimit;
        public int exCostLimitType;
        public float freeTimes;
        public uint hopeGroup;
        public uint rewardGroup;

        public static ActivityGhostGachaDefintion Create(BS2Info bS2Info, int[] node)
        {
            ActivityGhostGachaDefintion def = new ActivityGhostGachaDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
