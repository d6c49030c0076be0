// Stand-in for the client's activity child definition ActivityNoviceDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityNoviceDefinition : BaseChildActivityDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public int awardExtendId;
        public uint day;

        public int activitySubType;
        public int activityType;
        public string dayName;
        public int extraShow;
        public ActivityItemList getList;
        public int iconId;
        public uint needScore;
        public int type;
    }
}
