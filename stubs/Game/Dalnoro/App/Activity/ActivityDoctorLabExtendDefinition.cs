// Stand-in for the client's activity child definition ActivityDoctorLabExtendDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Utils;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabExtendDefinition : BaseChildActivityDefinition
    {
        public ActivityDoctorLabExtendDefinition()
        {
        }

        public ActivityDoctorLabExtendDefinition(BS2Info bS2Info, int[] node)
        {
            ActivityDefined.GetInstance().PhaseChildCommonXml(this, bS2Info, node);
            ParseExtend(bS2Info, node);
        }

        public uint maxLevel;

        public uint addLevel;
        public AwardInfoDefinition cost1;
        public AwardInfoDefinition cost2;
        public float discount;
        public AwardInfoDefinition levelCost;
        public AwardInfoDefinition limitCost;
        public float unitExp;
    }
}
