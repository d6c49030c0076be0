// Stand-in for the client's activity child definition ActivityOnlineTimeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityOnlineTimeDefinition : BaseChildActivityDefinition
    {
        public ActivityItemList getList;
        public long onlineTime;
    }
}
