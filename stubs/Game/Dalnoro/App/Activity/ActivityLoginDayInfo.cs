// Stand-in for the client's class ActivityLoginDayInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityLoginDayInfo
    {
        public ActivityLoginDayDefinition activityDef;
        public ActivityInfo activityInfo;
    }
}
