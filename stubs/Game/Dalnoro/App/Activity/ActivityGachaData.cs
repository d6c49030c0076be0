// Stand-in for the client's class ActivityGachaData: kept to what the hot-fix uses; its definition is its activity's gacha child.
// Left empty: Init (the server's keys are not shown in src; src's patch reads its own "dt" and the definition).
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
