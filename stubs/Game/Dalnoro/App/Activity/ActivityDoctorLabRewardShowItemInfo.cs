// Stand-in for the client's class ActivityDoctorLabRewardShowItemInfo: kept to what the hot-fix uses; a tier's normal reward
// unlocks at its level, its super reward at its level once a meal is bought.
// Left empty: IsOpenMeal (src's patch replaces it whole).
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
            return superDef != null && data != null && data.level >= superDef.level && data.meal >= ActivityDoctorLabData.MEAL_NORMAL;
        }

        public bool IsUnlock()
        {
            return normalDef != null && data != null && data.level >= normalDef.level;
        }
    }
}
