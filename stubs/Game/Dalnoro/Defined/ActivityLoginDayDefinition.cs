// Stand-in for the client's activity child definition ActivityLoginDayDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityLoginDayDefinition : BaseChildActivityDefinition
    {
        public override void ParseExtend(BS2Info dict, int[] node)
        {
        }

        public uint day;
        public ActivityItemList getList;
    }
}
