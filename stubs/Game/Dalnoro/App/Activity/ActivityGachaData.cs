// Stand-in for the client's class ActivityGachaData: kept to what the hot-fix uses; its definition is its activity's gacha child.
// src shows no key of the server's JSON for the day's draws, the free draw's time or the draws since a hit: Init reads them under
// the stand-in's own keys "dayCount", "freeTime" and "notGetCount" (src's patch reads its own "dt" after it).
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityGachaData
    {
        public uint activityId;

        public ActivityGachaData()
        {
        }

        public ActivityGachaData(uint activityId)
        {
            this.activityId = activityId;
            ActivityDefinition main = ActivityDefined.GetInstance().GetActivityDefinition(activityId);
            def = main == null || main.childList == null ? null : main.childList.Find(p => p is ActivityGachaDefinition) as ActivityGachaDefinition;
        }

        public virtual void Init(Hashtable tb)
        {
            if (tb["dayCount"] != null)
            {
                dayCount = Convert.ToInt32(tb["dayCount"]);
            }
            if (tb["freeTime"] != null)
            {
                freeTime = Convert.ToInt64(tb["freeTime"]);
            }
            if (tb["notGetCount"] != null)
            {
                notGetCount = Convert.ToInt32(tb["notGetCount"]);
            }
        }

        public int dayCount;
        public ActivityGachaDefinition def;
        public long freeTime;
        public List<object> lastHeroIdList = new List<object>();
        public int notGetCount;

        // p1 more draws today.
        public void AddData(int p1)
        {
            dayCount += p1;
        }
    }
}
