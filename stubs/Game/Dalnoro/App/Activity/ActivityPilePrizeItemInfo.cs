// Stand-in for the client's class ActivityPilePrizeItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityPilePrizeItemInfo
    {
        public ActivityPilePrizeDefinition activityDef;
        public ActivityInfo activityInfo;
        public PilePrizeInfo pInfo;
    }
}
