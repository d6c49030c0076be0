// Stand-in for the client's activity child definition ActivityLoveGiftDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityLoveGiftDefinition : BaseChildActivityDefinition
    {
        public int costDiamond;
        public uint costId;
        public int costNum;
        public ActivityItemList getList;
        public int group;
        public uint limitBuy1;
        public uint limitBuy2;
        public int loveDiamond;
        public uint loveId;
        public int loveNum;
        public uint refreshDiamond;
        public int refreshType;
        public uint sort;
        public int total;

        public static ActivityLoveGiftDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityLoveGiftDefinition def = new ActivityLoveGiftDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
