/*
 * Lists every activity the manager returns for the fundLevel type as tabs, in the order returned,
 * or none when that lookup gives null or an empty list. Tab clicks are broadcast as
 * ActivityFundLevelClick.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
	/// <summary>
	/// Activity level fund tab group.
	/// </summary>
	internal class ActivityLevelFundMainTabGroup : ActivityValentineDayTabGroup
	{
        public override List<ActivityInfo> GetActivityList()
        {
            List<ActivityInfo> _list = new List<ActivityInfo>();
            List<ActivityInfo> list = ActivityManager.GetActivityListByType("fundLevel", true);
            if (list != null && list.Count > 0)
            {
                _list.AddRange(list);
            }
            return _list;
        }

        public override void DispatchEvent(ActivityTabItem item)
        {
            HotfixEventUtil.DispatchEvent("ActivityFundLevelClick", item);
        }
	}
}
