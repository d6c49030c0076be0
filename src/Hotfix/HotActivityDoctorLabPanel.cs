/*
 * Patches the doctor-lab panel: it chooses which doctor activity to show, switches between the
 * main, task and unlock views, and opens the unlock view automatically. Awake caches the Title
 * object in a static field that the view switches show or hide. OnEnable records the panel as
 * _source and listens for activity list updates, which re-run Init while the panel stays enabled.
 * Init picks the newest doctor activity, pushes its info, data and related activities into the
 * panel's private fields, and opens the main view. When the stored date string differs from
 * today's UTC date, Init starts a delayed coroutine that may open the unlock view, and OnClose
 * stops it.
 */
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabPanel))]
    class HotActivityDoctorLabPanel
    {
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnClose;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OpenMainGroup;
        static wxb.Hotfix __Hotfix_OpenUnlockGroup;
        static wxb.Hotfix __Hotfix_OpenTaskGroup;
        static wxb.Hotfix __Hotfix_BackFormUnlockGroup;

        /// <summary>
        /// Holds the currently enabled panel. It is null while the panel is disabled, which turns
        /// OnActivityInit into a no-op.
        /// </summary>
        static ActivityDoctorLabPanel _source;
        /// <summary>
        /// Shared across panels. OpenMainGroup and OpenTaskGroup use it without a null check, so
        /// they rely on Awake having run first.
        /// </summary>
        static GameObject _title;
        [ReplaceFunction]
        static void Awake(ActivityDoctorLabPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            _title = source.transform.Find("Title").gameObject;
        }

        [ReplaceFunction]
        static void OnEnable(ActivityDoctorLabPanel source)
        {
            __Hotfix_OnEnable.Invoke(source);
            _source = source;
            ActivityManager.OnGetActivityListInfo += OnActivityInit;
        }

        [ReplaceFunction]
        static void OnDisable(ActivityDoctorLabPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            // Takes the first doctor activity shown as a panel. If there is none, no notification
            // is sent.
            var ac = ActivityManager.GetActivityListByType("doctor", true).Find(x => ActivityManager.IsShowActivity(x) == ActivityShowState.Panel);
            if (ac != null)
                NotifyManager.DispatchNotify(182, ac.id);

            _source = null;
            ActivityManager.OnGetActivityListInfo -= OnActivityInit;
        }

        /// <summary>
        /// Handle of the pending delayed unlock-view coroutine. Init stops an earlier one before
        /// starting another.
        /// </summary>
        static Coroutine _openUnlockCor=null;
        [ReplaceFunction]
        static void Init(ActivityDoctorLabPanel source, object obj, bool isResume)
        {
            var doctorActivities = ActivityManager.GetActivityListByType("doctor", true);
            ActivityInfo info = null;
            for (int i = 0; i < doctorActivities.Count; i++)
            {
                // Keeps the activity with the latest startTime. The comparison is strict, so a tie
                // keeps the one earlier in the list.
                if (info == null || info.startTime < doctorActivities[i].startTime)
                {
                    info = doctorActivities[i];
                }
            }

            if (info == null)
            {
                Debug.LogError("error:ActivityDoctorLab not opend");
                return;
            }

            ActivityManager.activityDoctorLabHandler.Initialize(info);

            var data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(info.id);

            List<ActivityInfo> temp = new List<ActivityInfo>();
            uint[] rids = info.definition.relationIds;
            if (rids != null)
            {
                for (int i = 0; i < rids.Length; i++)
                {
                    // Related ids with no activity info are skipped, so the task list can be
                    // shorter than relationIds.
                    ActivityInfo tac = ActivityManager.GetActivityInfo(rids[i]);
                    if (tac != null)
                        temp.Add(tac);
                }
            }

            ClassPrivateTool.SetPrivateField(source, "_activityInfo", info);
            ClassPrivateTool.SetPrivateField(source, "_activityData", data);
            ClassPrivateTool.SetPrivateField(source, "_activityTaskList", temp);
            ClassPrivateTool.CallPrivateMethod(source, "OpenMainGroup");

            var strTime = PlayerPrefs.GetString("ActivityLabDocLastOpentime", string.Empty);
            var today = System.DateTime.UtcNow.ToString("yyyy-MM-dd");
            // The stored string is compared with today's UTC date in "yyyy-MM-dd" form. If they
            // are equal, no coroutine starts.
            if (!strTime.Equals(today))
            {
                if (_openUnlockCor != null)
                    Tick.StopCoroutineInvoke(_openUnlockCor);

                // Any earlier coroutine has already been stopped, so null data leaves none
                // running.
                if (data == null) return;
                _openUnlockCor = Tick.StartCoroutineInvoke(OpenUnlockGroupDeley(source, data));
            }
        }

        static IEnumerator OpenUnlockGroupDeley(ActivityDoctorLabPanel source, ActivityDoctorLabData data)
        {
            // Only when meal is at or below MEAL_NONE does this wait one second and open the
            // unlock view. Otherwise the coroutine ends without opening it.
            if(data.meal<=ActivityDoctorLabData.MEAL_NONE)
            {
                yield return new WaitForSeconds(1);
                OpenUnlockGroup(source);
            }
        }

        static void OnActivityInit()
        {
            if (_source != null)
            {
                var show = ActivityManager.GetActivityListByType("doctor", true).Find(x => ActivityManager.IsShowActivity(x) == ActivityShowState.Panel);
                if (show != null)
                {
                    // Runs Init again with a null argument and isResume false, which re-picks the
                    // newest activity.
                    _source.Init(null, false);
                }
            }
        }

        [ReplaceFunction]
        static void OnClose(ActivityDoctorLabPanel source, GameObject go)
        {
            if (_openUnlockCor != null)
                Tick.StopCoroutineInvoke(_openUnlockCor);

            var mainGroup = ClassPrivateTool.GetPrivateField(source, "_mainGroup") as ActivityDoctorLabMainGroup;
            // Without a main group, the module is hidden directly and the original OnClose is
            // skipped.
            if (mainGroup == null)
            {
                UIManager.HideModule("ActivityDoctorLabPanel", true);
                return;
            }

            __Hotfix_OnClose.Invoke(source, go);
        }

        [ReplaceFunction]
        public static void OpenMainGroup(ActivityDoctorLabPanel source)
        {
            _title.SetActive(true);

            var mainGroup = ClassPrivateTool.GetPrivateField(source, "_mainGroup") as ActivityDoctorLabMainGroup;
            Transform trans;
            if (mainGroup != null)
            {
                // Before the original runs, the reward section of an existing main group is shown
                // again.
                trans = mainGroup.transform.Find("RewardGroup");
                if (trans != null) trans.gameObject.SetActive(true);
            }

            __Hotfix_OpenMainGroup.Invoke(source);

            // The main group is read again because the original call may have created or replaced
            // it.
            mainGroup = ClassPrivateTool.GetPrivateField(source, "_mainGroup") as ActivityDoctorLabMainGroup;
            if (mainGroup != null)
            {
                // The main view shows the Task button and hides the Reward button, and
                // OpenTaskGroup does the reverse. Setting repositionNow makes the grid lay out
                // again.
                UIGrid grid = mainGroup.transform.Find("ButtonGrid").GetComponent<UIGrid>();
                trans = grid.transform.Find("RewardBtn");
                if (trans != null) trans.gameObject.SetActive(false);

                trans = grid.transform.Find("TaskBtn");
                if (trans != null) trans.gameObject.SetActive(true);

                grid.repositionNow = true;
            }

            ActivityDoctorLabTaskGroup group = ClassPrivateTool.GetPrivateField(source, "_taskGroup") as ActivityDoctorLabTaskGroup;
            if (group != null)
            {
                trans = group.transform.Find("TaskGroup");
                if (trans != null) trans.gameObject.SetActive(false);
            }

        }

        [ReplaceFunction]
        static void OpenUnlockGroup(ActivityDoctorLabPanel source)
        {
            // The null check matters here because this is also reached from the delayed coroutine.
            if (_title != null)
            {
                _title.SetActive(false);
            }
            __Hotfix_OpenUnlockGroup.Invoke(source);
        }

        [ReplaceFunction]
        static void BackFormUnlockGroup(ActivityDoctorLabPanel source)
        {
            __Hotfix_BackFormUnlockGroup.Invoke(source);
            var mainGroup = ClassPrivateTool.GetPrivateField(source, "_mainGroup") as ActivityDoctorLabMainGroup;
            // The refresh runs only when the main group object itself is active.
            if (mainGroup != null && mainGroup.gameObject.activeSelf)
                ClassPrivateTool.CallPrivateMethod(mainGroup, "RefreshState");
        }

        [ReplaceFunction]
        static void OpenTaskGroup(ActivityDoctorLabPanel source)
        {
            _title.SetActive(true);

            __Hotfix_OpenTaskGroup.Invoke(source);

            var mainGroup = ClassPrivateTool.GetPrivateField(source, "_mainGroup") as ActivityDoctorLabMainGroup;
            Transform trans;
            if (mainGroup != null)
            {
                // The main group stays active with its reward section hidden, so the button row
                // remains visible above the task list.
                mainGroup.gameObject.SetActive(true);
                trans = mainGroup.transform.Find("RewardGroup");
                if (trans != null) trans.gameObject.SetActive(false);

                UIGrid grid = mainGroup.transform.Find("ButtonGrid").GetComponent<UIGrid>();
                trans = grid.transform.Find("RewardBtn");
                if (trans != null) trans.gameObject.SetActive(true);

                trans = grid.transform.Find("TaskBtn");
                if (trans != null) trans.gameObject.SetActive(false);

                grid.repositionNow = true;
            }

            ActivityDoctorLabTaskGroup group = ClassPrivateTool.GetPrivateField(source, "_taskGroup") as ActivityDoctorLabTaskGroup;
            if (group != null)
            {
                trans = group.transform.Find("TaskGroup");
                if (trans != null) trans.gameObject.SetActive(true);
            }
        }
    }
}
