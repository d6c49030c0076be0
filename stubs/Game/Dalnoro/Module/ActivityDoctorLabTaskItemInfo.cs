// Stand-in for the client's class ActivityDoctorLabTaskItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabTaskItemInfo : ILoopItemInfo
    {
        public uint id;
        public ActivityInfo activityInfo;
        public uint doctorData;
        public PilePrizeInfo pInfo;

        public override uint DataId()
        {
            return id;
        }

        public bool IsUnLock()
        {
            return false;
        }
    }
}
