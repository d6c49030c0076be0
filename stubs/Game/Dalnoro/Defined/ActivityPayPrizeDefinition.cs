// Stand-in for the client's activity child definition ActivityPayPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityPayPrizeDefinition : BaseChildActivityDefinition
    {
        public ActivityItemList award;
        public bool isSingle;
        public long payNum;

        public bool isAutoPrize;

        public static ActivityPayPrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityPayPrizeDefinition def = new ActivityPayPrizeDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
