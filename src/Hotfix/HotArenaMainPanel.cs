/*
 * Extends the arena main panel. After the wrapped Init runs, opening the Champion type records a
 * click time. After each rank-list refresh, the list's scroll view is reset one coroutine step
 * later.
 */
using System.Collections.Generic;
using wxb;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Qingame;
using UnityEngine;
using Dalnoro.UI;
using Dalnoro.App.Arena;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using System.Collections;
using Qingame.Utils;
using Dalnoro.App.User;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.Utils;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Rank;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaMainPanel))]
	class HotArenaMainPanel
	{
		static wxb.Hotfix __Hotfix_Init;
		static wxb.Hotfix __Hotfix_RefreshRankList;

		[ReplaceFunction]
		static void Init(ArenaMainPanel panel, object obj = null, bool isResume = false)
		{
			__Hotfix_Init.Invoke(panel, obj, isResume);

			// _arenaType is read by reflection and is cast straight to byte, so the field must
			// stay a byte.
			if ((byte)panel.GetPrivateField("_arenaType") == ArenaMainType.Champion)
			{
				HotfixPlayerPrefsUtil.SetChampionClickTime();
			}
		}

		[ReplaceFunction]
		static void RefreshRankList(ArenaMainPanel panel)
		{
			__Hotfix_RefreshRankList.Invoke(panel);

			Tick.StartCoroutineInvoke(Refresh(panel));
		}

		static IEnumerator Refresh(ArenaMainPanel panel)
		{
			// Defers one step so the reset runs after the wrapped refresh rather than inside it.
			yield return 0;
			var rankList = panel.GetPrivateField("_rankList") as ArenaMainRankList;

			if (rankList != null && rankList.scrollView != null)
			{
				rankList.scrollView.ResetPosition();
			}
		}
	}
}
