// Stand-in for the client's activity child definition ActivityGhostGachaGroupDefintion: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGhostGachaGroupDefintion : BaseChildActivityDefinition
    {
        public AwardInfoDefinition awardDef;
        public uint group;
        public bool isShow;
        public int limit;
        public uint unitId;

        public static ActivityGhostGachaGroupDefintion Create(BS2Info bS2Info, int[] node)
        {
            ActivityGhostGachaGroupDefintion def = new ActivityGhostGachaGroupDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
