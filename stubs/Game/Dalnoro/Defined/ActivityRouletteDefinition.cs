// Stand-in for the client's activity child definition ActivityRouletteDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityRouletteDefinition : BaseChildActivityDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public uint costId;
        public uint dropId;
        public int interval;
        public int timesLimit;
    }
}
