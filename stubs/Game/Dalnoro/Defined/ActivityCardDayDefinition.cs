// Stand-in for the client's activity child definition ActivityCardDayDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patch replaces it whole; the columns are read by ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityCardDayDefinition : BaseChildActivityDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public uint awardId;
        public ActivityItemList awardList;
        public uint preAwardId;
        public int prePrice;
        public string subTitle;
        public string title;

        public uint day;
    }
}
