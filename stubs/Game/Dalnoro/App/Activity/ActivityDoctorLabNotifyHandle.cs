// Stand-in for the client's ActivityDoctorLabNotifyHandle: the doctor-lab activity's red-dot handler.
using System;
using System.Collections.Generic;
using Dalnoro.App.Notify;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabNotifyHandle : ActivityNotifyHandle
    {
        public ActivityDoctorLabNotifyHandle(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnGetActivityListInfo += DispatchNotify;
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnGetActivityListInfo -= DispatchNotify;
        }

        // A reached target of the activity: its red dot may have changed.
        private void TryDispatch(uint id)
        {
            DispatchNotifyWithId(id);
        }

        public override int GetCountById(object id)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(GetUint(id));
            return info != null && ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Activity && !ActivityManager.IsActivityComplete(info) ? 1 : 0;
        }
    }
}
