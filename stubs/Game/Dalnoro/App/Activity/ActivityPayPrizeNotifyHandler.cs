// Stand-in for the client's ActivityPayPrizeNotifyHandler: the pay-prize activity's red-dot handler.
using System;
using System.Collections.Generic;
using Dalnoro.App.Notify;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Activity
{
    public class ActivityPayPrizeNotifyHandler : ActivityNotifyHandle
    {
        public ActivityPayPrizeNotifyHandler(int type) : base(type)
        {
        }

        // Pay-prize rows of the activity that can be claimed now.
        public int GetCountSingle(uint id)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(id);
            if (info == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Dalnoro.Defined.BaseChildActivityDefinition child in info.definition.childList)
            {
                if (info.step > 0 && !ActivityManager.IsGetAwardOver(info, child))
                {
                    count++;
                }
            }
            return count;
        }

        public override int GetCountById(object id)
        {
            return GetCountSingle(GetUint(id));
        }
    }
}
