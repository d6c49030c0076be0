/*
 * Supplies the tab list for the Spring Festival panel. It takes the first active CattleYear
 * activity and lists its related activities, in relationIds order, that report ShowAndClick. A tab
 * click is raised as the "ActivitySpringFestivalClick" event, which
 * ActivitySpringFestivalMainPanel listens for.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    class ActivitySpringFestivalMainGroup : ActivityValentineDayTabGroup
    {

        public override List<ActivityInfo> GetActivityList()
        {
            var list = new List<ActivityInfo>();
            var mainList = ActivityManager.GetActivityListByType(HotfixActivityType.CattleYear, true);
            if (mainList != null && mainList.Count > 0)
            {
                // Only the first CattleYear activity returned is used; any others are ignored.
                for (int i = 0; i < mainList[0].definition.relationIds.Length; i++)
                {
                    var relationInfo = ActivityManager.GetActivityInfo(mainList[0].definition.relationIds[i]);

                    // Related activities that are hidden or shown but not clickable are left out,
                    // so the tab count can be smaller than relationIds.Length.
                    if (ActivityManager.IsShowActivity(relationInfo) == TouchState.ShowAndClick)
                    {
                        list.Add(relationInfo);
                    }
                }
            }

            return list;
        }

        public override void DispatchEvent(ActivityTabItem item)
        {
            // This event name must match the panel's _eventName, or a tab click opens no child
            // page.
            HotfixEventUtil.DispatchEvent("ActivitySpringFestivalClick", item);
        }
    }
}
