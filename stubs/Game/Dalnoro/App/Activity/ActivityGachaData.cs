// Stand-in for the client's class ActivityGachaData: kept to what the hot-fix uses.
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
        }

        public virtual void Init(Hashtable tb)
        {
        }

        public int dayCount;
        public ActivityGachaDefinition def;
        public long freeTime;
        public List<object> lastHeroIdList;
        public int notGetCount;

        // p1 more draws today.
        public void AddData(int p1)
        {
            dayCount += p1;
        }
    }
}
