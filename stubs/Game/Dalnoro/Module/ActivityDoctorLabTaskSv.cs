// Stand-in for the client's UI component ActivityDoctorLabTaskSv: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabTaskSv : MonoBehaviour
    {
        public virtual int Sort(ActivityDoctorLabTaskItemInfo x, ActivityDoctorLabTaskItemInfo y)
        {
            return default;
        }

        public int immediatelyNum;

        public void ConfigScrollView(object p1, object p2, int p3, int p4)
        {
        }

        public void GetItem(uint p1)
        {
        }

        public void SortItemInfo()
        {
        }

        public void Init(List<ActivityDoctorLabTaskItemInfo> p1)
        {
        }
    }
}
