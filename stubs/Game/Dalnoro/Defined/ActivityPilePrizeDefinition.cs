// Stand-in for the client's activity child definition ActivityPilePrizeDefinition: kept to what the hot-fix uses.
// Create reads a row of the client's pilePrize table (ActivityDefined.PilePrizeTable) and of src's tables that hold one.
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityPilePrizeDefinition : BaseChildActivityDefinition
    {
        public uint additional;
        public ActivityItemList getList;
        public uint group;
        public bool isMail;
        public uint doctorExp;
        public bool isRound;
        public int relatedId;
        public uint stepMax;
        public string title;
        public uint tran;

        public static ActivityPilePrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityPilePrizeDefinition def = new ActivityPilePrizeDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return getList != null && getList.IsHaveAward(type, id);
        }

        public string para2;
        // The activity type code of the row (src sets it by reflection).
        private int _type;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
