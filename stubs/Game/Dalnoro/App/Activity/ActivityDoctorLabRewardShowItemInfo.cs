// Stand-in for the client's class ActivityDoctorLabRewardShowItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabRewardShowItemInfo
    {
        public virtual bool IsOpenMeal()
        {
            return false;
        }

        public ActivityInfo activity;
        public BaseChildActivityDefinition normalDef;
        public BaseChildActivityDefinition superDef;
        public ActivityDoctorLabData data;

        public void Init(ActivityInfo activity, ActivityDoctorLabData data, BaseChildActivityDefinition normalDef, BaseChildActivityDefinition superDef)
        {
            this.activity = activity;
            this.data = data;
            this.normalDef = normalDef;
            this.superDef = superDef;
        }

        public bool IsSuperUnlock()
        {
            return false;
        }

        public bool IsUnlock()
        {
            return false;
        }
    }
}
