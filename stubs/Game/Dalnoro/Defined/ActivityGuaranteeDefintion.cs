// Stand-in for the client's activity child definition ActivityGuaranteeDefintion: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGuaranteeDefintion : BaseChildActivityDefinition
    {
        public int changeNum;
        public int changeTab;
        public int costChangeLimit;
        public uint costId;
        public uint costNum;
        public int freeChangeLimit;
        public uint[] heroList;
        public uint spTimes;

        public static ActivityGuaranteeDefintion Create(BS2Info bS2Info, int[] node)
        {
            ActivityGuaranteeDefintion def = new ActivityGuaranteeDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
