// Stand-in for the client's activity child definition ActivityGrainDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGrainDefinition : BaseChildActivityDefinition
    {
        public ActivityItemList awardList;
        public AwardInfoDefinition cost;
        public uint imgId;
        public bool isCost;
        public uint itemId;
        public uint seedImgId;
        public long target;
        public uint tran;

        public static ActivityGrainDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityGrainDefinition def = new ActivityGrainDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
