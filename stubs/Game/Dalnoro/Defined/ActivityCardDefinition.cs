// Stand-in for the client's activity child definition ActivityCardDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityCardDefinition : BaseChildActivityDefinition
    {
        public uint day;
        public uint payId;
        public ActivityItemList reward;
        public uint vipLevel;
    }
}
