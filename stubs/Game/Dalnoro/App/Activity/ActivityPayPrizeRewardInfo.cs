// Stand-in for the client's class ActivityPayPrizeRewardInfo: kept to what the hot-fix uses.
// Left empty: Refresh (src's patch replaces it whole).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityPayPrizeRewardInfo
    {
        public uint activityId;

        public ActivityPayPrizeRewardInfo(uint activityId)
        {
            this.activityId = activityId;
        }

        public virtual void Refresh(Hashtable table)
        {
        }

        public int GetSingleRewardTimes(uint subId)
        {
            int times;
            _singleRewardDic.TryGetValue(subId, out times);
            return times;
        }

        private Dictionary<uint, int> _singleRewardDic = new Dictionary<uint, int>();
    }
}
