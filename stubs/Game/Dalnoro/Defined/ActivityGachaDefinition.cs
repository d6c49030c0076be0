// Stand-in for the client's activity child definition ActivityGachaDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGachaDefinition : BaseChildActivityDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public string againBtnDes1;
        public string againBtnDes10;
        public uint costItem;
        public uint costNum1;
        public uint costNum10;

        public long freeTime;
        public int spTime;
        public int timesLimit;
    }
}
