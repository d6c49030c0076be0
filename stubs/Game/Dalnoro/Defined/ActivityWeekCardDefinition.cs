// Stand-in for the client's activity child definition ActivityWeekCardDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityWeekCardDefinition : BaseChildActivityDefinition
    {
        public int day;
        public ActivityItemList getAwards;
        public uint[] imgId;
        public string[] name;
    }
}
