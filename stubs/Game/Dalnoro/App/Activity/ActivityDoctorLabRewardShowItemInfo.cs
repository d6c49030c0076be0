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

        public uint activity;
        public BaseChildActivityDefinition normalDef;
        public BaseChildActivityDefinition superDef;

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
