// Stand-in for the client's class ActivityDoctorLabData: kept to what the hot-fix uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabData
    {
        public uint activityId;
        public float curExp;
        public ActivityDoctorLabExtendDefinition def;
        public uint level;
        public byte meal;
        public static uint MEAL_NONE;
        public static int MEAL_NORMAL;
        public long time;

        public void SetData(Hashtable p1)
        {
        }

        public void SetMealParam(int p1)
        {
        }
    }
}
