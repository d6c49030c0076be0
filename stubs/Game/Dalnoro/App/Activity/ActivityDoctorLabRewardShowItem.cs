// Stand-in for the client's UI component ActivityDoctorLabRewardShowItem: kept to what the hot-fix uses.
// Left empty: OnReceiveAward, OnGetActivityAwardEvent, RefreshIcon (src's patches replace them whole); RefreshUI (drawing: the
// tier's labels and icons; src's patch reads only Info after it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabRewardShowItem : MonoBehaviour
    {
        public virtual void OnReceiveAward(bool isSuper)
        {
        }

        public virtual void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
        }

        public virtual void RefreshIcon(UIGrid grid, List<ActivityDoctorLabRewardIcon> list, ActivityDoctorLabDefinition def, bool isSuper)
        {
        }

        public virtual void RefreshUI()
        {
        }

        public ActivityDoctorLabRewardShowItemInfo Info;
        public bool isPreview;

        private List<ActivityDoctorLabRewardIcon> _normalIconList = new List<ActivityDoctorLabRewardIcon>();
        private List<ActivityDoctorLabRewardIcon> _superIconList = new List<ActivityDoctorLabRewardIcon>();

        public void Init(ActivityDoctorLabRewardShowItemInfo info)
        {
            Info = info;
        }
    }
}
