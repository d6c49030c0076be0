// Stand-in for the client's activity child definition ActivityTourDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityTourDefinition : BaseChildActivityDefinition
    {
        public int allLimit;
        public uint costItemId;
        public uint costItemNum;
        public ActivityItemList getAwards;
        public uint icon;
        public int joinItemId;
        public int joinItemNum;
        public string name;
        public uint time;

        public static ActivityTourDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityTourDefinition def = new ActivityTourDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
