/*
 * Builds the tab list for the carnival screen: the first activity of type carnival, followed by
 * each activity in its relationIds whose open state is OPEN, in relationIds order. With no
 * carnival activity the list is empty. Tab clicks are broadcast as the ActivityCarnivalClick
 * hotfix event, the same name ActivityCarnivalMainPanel sets as its event.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.Module
{

	/// <summary>
	/// Activity carnival tab group.
	/// </summary>
	internal class ActivityCarnivalMainGroup : ActivityValentineDayTabGroup
	{
        public override List<ActivityInfo> GetActivityList()
        {
            List<ActivityInfo> _list = new List<ActivityInfo>();
            List<ActivityInfo> list = ActivityManager.GetActivityListByType("carnival", true);
            if (list != null && list.Count > 0)
            {
                _list.Add(list[0]);
                for(int i=0;i< list[0].definition.relationIds.Length; i++)
                {
                    var info = ActivityManager.GetActivityInfo(list[0].definition.relationIds[i]);
                    if(ActivityManager.GetActivityOpenState(info)== ActivityOpenState.OPEN)
                    {
                        _list.Add(info);
                    }
                }
            }
            return _list;
        }

        public override void DispatchEvent(ActivityTabItem item)
        {
            HotfixEventUtil.DispatchEvent("ActivityCarnivalClick", item);
        }
	}
}
