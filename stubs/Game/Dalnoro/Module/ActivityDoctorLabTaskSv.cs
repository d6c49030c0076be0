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

        // The list's cells are not drawn here, so no cell is shown for any id.
        public Component GetItem(uint p1)
        {
            return null;
        }

        public void SortItemInfo()
        {
            _infos.Sort(Sort);
        }

        public void Init(List<ActivityDoctorLabTaskItemInfo> p1)
        {
            _infos = p1 != null ? new List<ActivityDoctorLabTaskItemInfo>(p1) : new List<ActivityDoctorLabTaskItemInfo>();
        }

        private List<ActivityDoctorLabTaskItemInfo> _infos = new List<ActivityDoctorLabTaskItemInfo>();
    }
}
