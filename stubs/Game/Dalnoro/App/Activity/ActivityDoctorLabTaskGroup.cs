// Stand-in for the client's UI component ActivityDoctorLabTaskGroup: kept to what the hot-fix uses.
// Left empty: OnEnable, OnDisable, Awake, Init (src's patches replace them whole).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabTaskGroup : MonoBehaviour
    {
        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void Init(List<ActivityInfo> activityList, ActivityDoctorLabData data)
        {
        }
    }
}
