/*
 * Shows the rematch cooldown on the arena matching panel. OnEnable stores the panel in a static
 * field and registers RefreshTime to run every second; OnDisable clears the field and unregisters
 * it. RefreshTime reads HotArenaHandler.GetRefreshCD to gray the rematch button and show the
 * remaining time. It is also called right after Init and after each opponent-list refresh. Rematch
 * clicks are dropped while the cooldown is running.
 */
using Qingame;
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App.Arena;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Qingame.Utils;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Net;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaMatchingPanel))]
	class HotArenaMatchingPanel
	{
		/// <summary>
		/// Only one panel is tracked at a time; while this is null, RefreshTime only unregisters
		/// itself.
		/// </summary>
		static ArenaMatchingPanel panel;
		static wxb.Hotfix __Hotfix_OnEnable;
		static wxb.Hotfix __Hotfix_OnDisable;
		static wxb.Hotfix __Hotfix_OnRematchingBtnClick;
		static wxb.Hotfix __Hotfix_OnMatchignListRefresh;
		static wxb.Hotfix __Hotfix_Init;

		[ReplaceFunction]
		protected static void OnEnable (ArenaMatchingPanel source)
		{
			__Hotfix_OnEnable.Invoke(source);

			panel = source;
			Tick.AddSecondsInvoke(RefreshTime);
        }

		[ReplaceFunction]
		protected static void OnDisable(ArenaMatchingPanel source)
		{
			panel = null;
			Tick.RemoveSecondsInvoke(RefreshTime);
			__Hotfix_OnDisable.Invoke(source);
		}

		[ReplaceFunction]
		static void OnRematchingBtnClick(ArenaMatchingPanel source, GameObject go)
        {
			// Zero counts as still cooling down, matching the gray state in RefreshTime. This
			// check does not look at the arena type.
			if (HotArenaHandler.GetRefreshCD().TotalSeconds >= 0)
			{
				return;
			}
			__Hotfix_OnRematchingBtnClick.Invoke(source, go);
		}

		[ReplaceFunction]
		static void OnMatchignListRefresh(ArenaMatchingPanel source, List<ArenaPlayerInfo> infoList)
		{
			__Hotfix_OnMatchignListRefresh.Invoke(source, infoList);
			RefreshTime();
		}

		[ReplaceFunction]
		public static void Init(ArenaMatchingPanel source, System.Object obj = null, bool isResume = false)
		{
			__Hotfix_Init.Invoke(source, obj, isResume);
			RefreshTime();
		}

		static void RefreshTime()
		{
			if (panel!=null)
			{
				// _arenaType and _matchingButton are private fields read by reflection.
				byte type = (byte)panel.GetPrivateField("_arenaType");
				var label = panel.transform.Find("RefreshTimeLabel").GetComponent<UILabel>();
				var rematchingButton = panel.GetPrivateField("_matchingButton") as GameObject;

				if (type == ArenaMainType.Arena)
				{
					if (HotArenaHandler.GetRefreshCD().TotalSeconds >= 0)
					{
						rematchingButton.GetComponent<UIWidget>().SetGray(true);
						label.gameObject.SetActive(true);
						// The cast drops the fraction, so 19.7 seconds left displays as 19.
						label.text = TimeUtil.Format((uint)HotArenaHandler.GetRefreshCD().TotalSeconds, false, false);
					}
					else
					{
						rematchingButton.GetComponent<UIWidget>().SetGray(false);
						label.gameObject.SetActive(false);
					}
				}
				else
				{
					// Non-Arena types never show the cooldown label or a gray button.
					rematchingButton.GetComponent<UIWidget>().SetGray(false);
					label.gameObject.SetActive(false);
				}
			}
			else
			{
				// Stops the per-second calls when no panel is tracked.
				Tick.RemoveSecondsInvoke(RefreshTime);
			}
		}
	}
}
