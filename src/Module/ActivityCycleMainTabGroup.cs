/*
 * Builds the tabs of a cycle activity from the current cycle info held by the base group. This
 * happens only when that info is of type CycleMain and has related ids; each related activity that
 * exists, is in the Activity open state and has ActivityShowState.Show is then listed, in
 * relationIds order. Tab clicks are broadcast as ActivityCycleClick.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    internal class ActivityCycleMainTabGroup : ActivityValentineDayTabGroup
    {
        public override List<ActivityInfo> GetActivityList()
        {
            List<ActivityInfo> _list = new List<ActivityInfo>();
            if(_currentCycleInfo != null && _currentCycleInfo.definition != null && _currentCycleInfo.definition.type == HotfixActivityType.CycleMain && _currentCycleInfo.definition.relationIds != null && _currentCycleInfo.definition.relationIds.Length > 0)
            {
                for(int i = 0; i < _currentCycleInfo.definition.relationIds.Length; i++)
                {
                    ActivityInfo info = ActivityManager.GetActivityInfo(_currentCycleInfo.definition.relationIds[i]);
                    if (info != null && ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Activity && ActivityManager.IsShowActivity(info) == ActivityShowState.Show)
                    {
                        _list.Add(info);
                    }
                }
            }
            return _list;
        }

        public override void DispatchEvent(ActivityTabItem item)
        {
            HotfixEventUtil.DispatchEvent("ActivityCycleClick", item);
        }
    }
}
