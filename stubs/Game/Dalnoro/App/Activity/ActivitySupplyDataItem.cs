// Stand-in for the client's class ActivitySupplyDataItem: kept to what the hot-fix uses; its buys are limited by its definition's limit.
// A supply can be bought from its open time until its activity ends (the end time the server sent); an activity with no end
// time never closes.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivitySupplyDataItem
    {
        public int buyCount;
        public ActivitySupplyDefinition def;
        public bool isLimit;
        public DateTime openTime;

        public int GetLeftCount()
        {
            return Math.Max(0, def.GetLimit()[0] - buyCount);
        }

        // Seconds left to buy: negative once the activity has ended.
        public int GetLeftTime()
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(def.id);
            if (info == null || info.endTime == DateTime.MinValue)
            {
                return int.MaxValue;
            }
            double left = (info.endTime - Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime()).TotalSeconds;
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Floor(left)));
        }

        public void Init(ActivitySupplyDefinition p1)
        {
            def = p1;
            isLimit = p1.GetLimit()[0] > 0;
        }
    }
}
