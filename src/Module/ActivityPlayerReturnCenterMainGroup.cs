/*
 * Builds the tab list of the player-return center from the relationIds of the first Regression
 * activity, and routes tab clicks through the "ActivitySpringFestivalClick" hotfix event. The
 * inherited tab group supplies the remaining behavior.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Qingame.Utils;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.Mount;
using static Dalnoro.App.Activity.ActivityPlayerReturnHandler;

namespace Dalnoro.Module
{
	class ActivityPlayerReturnCenterMainGroup : ActivityValentineDayTabGroup
	{
		public override void Awake()
		{
			base.Awake();

        }

        public override List<ActivityInfo> GetActivityList()
        {
            List<ActivityInfo> _tempArr = new List<ActivityInfo>();
            // With Debug_AlwaysShow set, the list comes from the overload called with false
            // instead.
            List<ActivityInfo> _allArr = ActivityManager.GetActivityListByType(HotfixActivityType.Regression);
            if (ActivityPlayerReturnHandler.Debug_AlwaysShow)
			{
                _allArr = ActivityManager.GetActivityListByType(HotfixActivityType.Regression, false);
            }
            bool hasPile = false;
			bool hasValue = false;
			bool hasValue2 = false;
            if (_allArr.Count > 0)
            {
                // Only the first Regression activity is read; when there is none, the returned
                // list is empty.
                uint[] ids = _allArr[0].definition.relationIds;
                foreach (uint id in ids)
                {
                    ActivityInfo tempInfo = ActivityManager.GetActivityInfo(id);
                    if (tempInfo.definition.type == "pilePrize")
                    {
						// At most one pilePrize activity and one of each value gift bag panel are
						// kept, in relationIds order, while every other kind is always added. For
						// example, [pilePrize A, pilePrize B, other C] yields [A, C].
						if (!hasPile)
						{
							hasPile = true;
							_tempArr.Add(tempInfo);
						}
					}
					else if (tempInfo.definition.panelName == typeof(ActivityPlayerReturnValueGiftbagPanel).Name)
					{
						if (!hasValue)
						{
							hasValue = true;
							_tempArr.Add(tempInfo);
						}
					}
					else if (tempInfo.definition.panelName == typeof(ActivityPlayerReturnValueGiftbag2Panel).Name)
					{
						if (!hasValue2)
						{
							hasValue2 = true;
							_tempArr.Add(tempInfo);
						}
					}
					else
                    {
                        _tempArr.Add(tempInfo);
                    }
                }
            }

            return _tempArr;
        }

        public override void DispatchEvent(ActivityTabItem item)
        {
            // Uses the same event name that ActivityPlayerReturnCenterPanel sets in PreSetData.
            HotfixEventUtil.DispatchEvent("ActivitySpringFestivalClick", item);
        }
    }
}
