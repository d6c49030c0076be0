// Stand-in for the client's UI component ActivityDoctorLabTaskSv: kept to what the hot-fix uses. Its tasks sort with those whose
// prize can be taken first, then those not done, then those taken, each by sub id.
// Left empty: ConfigScrollView (the cells' layout on screen); GetItem (the list's cells are not drawn here: src takes a cell only
// for the position of its claim animation, an effect).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabTaskSv : MonoBehaviour
    {
        public virtual int Sort(ActivityDoctorLabTaskItemInfo x, ActivityDoctorLabTaskItemInfo y)
        {
            int byState = State(x).CompareTo(State(y));
            return byState != 0 ? byState : x.pInfo.subId.CompareTo(y.pInfo.subId);
        }

        private static int State(ActivityDoctorLabTaskItemInfo info)
        {
            if (info.pInfo.CanGetAward)
            {
                return 0;
            }
            return info.pInfo.hasGetAward ? 2 : 1;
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
