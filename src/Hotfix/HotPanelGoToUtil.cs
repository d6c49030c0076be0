/*
 * Decides whether a PanelGoToDefinition may open its target and, for an activity link, which
 * activity panel opens instead. The checks run in order: level gate, non-activity pass, fixed
 * activity ids in param, the activityType list, then the home activity with the lowest priority.
 * With isShowAlert true an activity link always returns false, opening a panel where one
 * qualifies. With it false, the method only reports whether an open activity was found.
 */
using System;
using wxb;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.User;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.Utils;
using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(PanelGoToUtil))]
    [AutoInitAndRelease]
    internal class HotPanelGoToUtil
    {
        [ReplaceFunction]
        static bool CheckActivity(PanelGoToDefinition gotoDef, SourceDataDefinition def = null, bool isShowAlert = true)
        {
            if (gotoDef == null)
                return false;

            // 有等级开放id限制
            if (!LevelOpenVerify.IsOpen((FuncFixedId)gotoDef.funcOpenId, false))
            {
                return false;
            }

            // The level gate runs before the activity flag, so even plain panel links are refused
            // while funcOpenId is not open.
            if (!gotoDef.isAvtivity)
                return true;

            ActivityManager.CheckCompleteHide();

            // 如果配置有 没结束的固定id活动
            if (gotoDef.param != null)
            {
                // param is cast to string[] and each entry is read as an activity id in order; the
                // first one that is Open decides the result.
                string[] strs = (string[])gotoDef.param;

                if (strs != null && strs.Length > 0)
                {
                    for (int i = 0; i < strs.Length; ++i)
                    {
                        // An id that is not numeric makes Convert throw. An id without info
                        // or definition is skipped, and the later ids are still tried.
                        uint id = Convert.ToUInt32(strs[i]);
                        ActivityInfo info = ActivityManager.GetActivityInfo(id);

                        if(info == null || info.definition == null)
                        {
                            continue;
                        }

                        if (ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Open)
                        {
                            if (isShowAlert)
                            {
                                // An open fixed activity still returns false when no panel opens,
                                // as with an empty panelName or an unInShowPanel definition.
                                if (!string.IsNullOrEmpty(gotoDef.panelName) && !info.definition.unInShowPanel)
                                {
                                    ActivityManager.OpenActivityPanel(id, out info);
                                }
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(gotoDef.activityType))
            {
                var infos = ActivityManager.GetActivityListByType(gotoDef.activityType, true);
                if (infos != null && infos.Count > 0)
                {
                    if (isShowAlert)
                    {
                        if (!string.IsNullOrEmpty(gotoDef.panelName))
                        {
                            // Only the first activity of the type is considered for opening.
                            var info = infos[0];
                            if (info != null && info.definition != null && !info.definition.unInShowPanel)
                            {
                                ActivityManager.OpenActivityPanel(info.definition.type, info.definition.subType, out info);
                            }
                        }
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            if (isShowAlert)
            {
                // Nothing has matched yet, so with isShowAlert the home activity with the smallest
                // numeric priority is opened. For example, priorities 5, 2 and 2 pick the first 2,
                // since only a strictly smaller value replaces the pick.
                List<ActivityInfo> homeActivities = new List<ActivityInfo>();
                ActivityManager.InsertActivityInfo(homeActivities, CenterType.Home);

                if (homeActivities == null || homeActivities.Count <= 0)
                    return false;

                ActivityInfo targetInfo = null;
                int mini = 9999;

                for (int i = 0; i < homeActivities.Count; ++i)
                {
                    var l = homeActivities[i];
                    if (l.definition != null)
                    {
                        var priority = string.Empty;
                        if (l.definition.passHotData.TryGetValue("priority", out priority) && !string.IsNullOrEmpty(priority))
                        {
                            // A priority that is not numeric makes Convert.ToInt32 throw, and a
                            // value of 9999 or more never beats the starting mini.
                            var p = Convert.ToInt32(priority);
                            if (p < mini)
                            {
                                targetInfo = l;
                                mini = p;
                            }
                        }
                    }
                }

                if (targetInfo == null)
                {
                    // When no home activity has a usable priority, the first one is opened.
                    targetInfo = homeActivities[0];
                }

                ActivityManager.OpenActivityPanel(targetInfo.id, out targetInfo);
            }
            return false;
        }
    }
}
