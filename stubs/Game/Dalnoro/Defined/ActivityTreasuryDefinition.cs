// Stand-in for the client's activity child definition ActivityTreasuryDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityTreasuryDefinition : BaseChildActivityDefinition
    {
        public static uint Box;
        public uint costDiamond;
        public uint costId;
        public static uint Drop;
        public int flag;
        public ActivityItemList get;
        public byte group;
        public int icon;
        public int need;
        public uint type;
        public long weight;

        public static ActivityTreasuryDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityTreasuryDefinition def = new ActivityTreasuryDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
