/*
 * Hands the doctor-lab task group over to a hotfix extension. Awake attaches a HotfixItem named
 * after ActivityDoctorLabTaskGroupExtend, and Init forwards the activity list and lab data to that
 * extension. OnEnable and OnDisable are replaced with empty bodies.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabTaskGroup))]
    class HotActivityDoctorLabTaskGroup
    {
        [ReplaceFunction]
        static void OnEnable(ActivityDoctorLabTaskGroup source)
        {
        }

        [ReplaceFunction]
        static void OnDisable(ActivityDoctorLabTaskGroup source)
        {
        }

        [ReplaceFunction]
        static void Awake(ActivityDoctorLabTaskGroup group)
        {
            group.transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(ActivityDoctorLabTaskGroupExtend).Name);
        }

        [ReplaceFunction]
        static void Init(ActivityDoctorLabTaskGroup group, List<ActivityInfo> activityList, ActivityDoctorLabData data)
        {
            HotfixItem item = group.transform.GetComponent<HotfixItem>();
            // If the HotfixItem is missing or its panel is of another type, Init does nothing.
            if (item != null && item.panel is ActivityDoctorLabTaskGroupExtend)
            {
                (item.panel as ActivityDoctorLabTaskGroupExtend).Init(activityList, data);
            }
        }
    }
}
