/*
 * Gives the gacha tab icon new behaviour in three places. Awake wires its sprites and toggle
 * button by path. Init picks the gacha group of the first open activity. GetFreeCountDown reports
 * the seconds left until the next free draw. Init first invokes the GachaNewTabIconItem Init held
 * in __Hotfix_Init_0, then adds its own step.
 */
using System;
using UnityEngine;
using Qingame.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    using Dalnoro.App.Gacha;
    using Dalnoro.App.Activity;
    using Dalnoro.App.TimeDate;
    using Dalnoro.Module;
    using Dalnoro.Mount;

	[AutoInitAndRelease]
	[ReplaceType(typeof(GachaNewTabIconItem))]
	public class HotGachaNewTabIconItem
	{
		private static wxb.Hotfix __Hotfix_Awake;
		private static wxb.Hotfix __Hotfix_Init_0;

		[ReplaceFunction]
		public static void Awake(GachaNewTabIconItem souce)
		{
			// These paths must match the prefab, because Transform.Find returns null for a missing
			// child.
			souce._icon = (UISprite)souce.transform.Find("Tween/NormalSprite/GameObject/Sprite").GetComponent<UISprite>();
			souce._iconSelect = (UISprite)souce.transform.Find("Tween/SelectSprite/GameObject/Sprite").GetComponent<UISprite>();
			// The new ToggleButton on Tween is stored in the icon's private _button field through
			// reflection.
			ClassPrivateTool.SetPrivateField(souce, "_button", (object)souce.transform.Find("Tween").AddComponent<ToggleButton>());
		}
		
		[ReplaceFunction("__Hotfix_Init_0")]
		public static void Init(GachaNewTabIconItem souce, GachaInfo info)
		{
			__Hotfix_Init_0.Invoke(souce, info);

			uint[] idList = null;
			uint[] groupList = null;

            if (info.definition.passHotData.ContainsKey("activityId"))
            {
                idList = info.definition.passHotData["activityId"].ToUintArray(',');
            }
            if (info.definition.passHotData.ContainsKey("activityGroup"))
            {
                groupList = info.definition.passHotData["activityGroup"].ToUintArray(',');
            }

			// Unless both lists are present, gachaGroup keeps whatever the invoked Init left in
			// it.
			if(groupList != null && idList != null)
			{
				// Ids and groups pair by index, and the first id whose activity is Opening wins.
				// For example, activityId "101,102" with activityGroup "3,4", and only 102 open,
				// gives gachaGroup 4.
				for(int i = 0;i < idList.Length;i++)
				{
					byte state = (byte)ActivityManager.GetActivityOpenState(idList[i]);

					if(state == (byte)ActivityOpenState.Opening)
					{
                        ClassPrivateTool.SetPrivateProperty(souce, "gachaGroup", groupList[i]);
                        return;
					}
				}
			}
		}

		[ReplaceFunction]
        public static long GetFreeCountDown(GachaNewTabIconItem souce)
        {
            if (souce.freeTime > 0)
            {
                long countDown = 0L;

                if (souce.info != null)
                {
                    // If a free draw was already taken today, the next one waits until the next
                    // server-local midnight, so at 22:30:00 the countdown is 5400 seconds. If no
                    // free draw was taken today, the result is 0, meaning the draw is free now.
                    if (TimeManager.IsInTodayTimeLocal(souce.info.lastFreeTime))
                    {
                        DateTime serverTime = TimeManager.GetServerLocalDateTime();
                        DateTime dateTimeOfTomorrow = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 0, 0, 0);
                        dateTimeOfTomorrow = dateTimeOfTomorrow.AddDays(1);
                        TimeSpan timespan = dateTimeOfTomorrow - serverTime;
                        countDown = (long)timespan.TotalSeconds;
                    }
                    else
                    {
                        countDown = 0;
                    }
                }
                else if (souce.data != null)
                {
                    // Without info, the next free moment is the data's last free time plus the
                    // definition's interval, measured against the server-local timestamp.
                    countDown = (souce.data.freeTime + souce.data.def.freeTime) - TimeManager.serverLocalTimestamp;
                }

                if (countDown < 0)
                {
                    countDown = 0;
                }
                return countDown;
            }
            return 0;
        }
	}
}
