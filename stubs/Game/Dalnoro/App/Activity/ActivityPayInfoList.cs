// Stand-in for the client's class ActivityPayInfoList: kept to what the hot-fix uses.
// Left empty: GetInfo, TryPay (billing's pay records; billing answers unpaid, and src only hands the record back to them).
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityPayInfoList
    {
        public static event Action OnTimeChange;
        public static int PayInterval;

        public static ActivityPayInfo GetInfo(object p1, object p2)
        {
            return default;
        }

        public static ActivityPayInfo TryPay(ActivityPayInfo p1, object p2, uint p3)
        {
            return default;
        }
    }
}
