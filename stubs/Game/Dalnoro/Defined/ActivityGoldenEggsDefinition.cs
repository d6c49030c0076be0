// Stand-in for the client's activity child definition ActivityGoldenEggsDefinition: kept to what the hot-fix uses; its own columns are read
// by the names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGoldenEggsDefinition : BaseChildActivityDefinition
    {
        public string cardDes;
        public uint costDiamond;
        public uint costId;
        public List<int> getCardList;
        public ActivityItemList getList;
        public bool isSpecial;
        public int maxCard;
        public uint refreshDiamond;
        public uint texId;
        public int type;

        public static ActivityGoldenEggsDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityGoldenEggsDefinition def = new ActivityGoldenEggsDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
