// Stand-in for the client's class ActivityDoctorLabTaskItemInfo: kept to what the hot-fix uses; a task unlocks once the lab's
// level reaches its row's level.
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
        public ActivityDoctorLabData doctorData;
        public PilePrizeInfo pInfo;

        public void Init(ActivityInfo activityInfo, ActivityDoctorLabData doctorData, PilePrizeInfo pInfo)
        {
            this.activityInfo = activityInfo;
            this.doctorData = doctorData;
            this.pInfo = pInfo;
            id = pInfo != null ? pInfo.subId : 0;
        }

        public uint DataId()
        {
            return id;
        }

        public bool IsUnLock()
        {
            return pInfo != null && pInfo.Definition != null && doctorData != null && doctorData.level >= pInfo.Definition.level;
        }
    }
}
