// Stand-in for the client's activity child definition ActivityMonopolyDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityMonopolyDefinition : BaseChildActivityDefinition
    {
        public Dictionary<uint, ActivityItemList> dic = new Dictionary<uint, ActivityItemList>();
        public uint type;

        public static ActivityMonopolyDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityMonopolyDefinition def = new ActivityMonopolyDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
