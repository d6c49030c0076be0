// Stand-in for the client's activity child definition ActivityFundLevelDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Utils;

namespace Dalnoro.App.Activity
{
    public class ActivityFundLevelDefinition : BaseChildActivityDefinition
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public uint awarId;
        public uint diamondReward;
        public uint level;
    }
}
