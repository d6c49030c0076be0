/*
 * After the wrapped RefresuUI draws the rank info, adds the current user's title and honor badges
 * from HotfixUserManager. They go onto the TitleShowExtend and HonorShowExtend children under
 * Container.
 */
using System;
using UnityEngine;
using wxb;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Qingame.Utils;
using Dalnoro.App.Net;
using Qingame.Sproto;
using Dalnoro.App.Util;
using Dalnoro.App.User;
using Dalnoro.Module;

using Random = UnityEngine.Random;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaMainRankInfo))]
	class HotArenaMainRankInfo
	{
		static wxb.Hotfix __Hotfix_RefresuUI;

		[ReplaceFunction]
		public static void RefresuUI(ArenaMainRankInfo source)
		{
			__Hotfix_RefresuUI.Invoke(source);

			// title
			UIUtil.AddTitle(source.transform.Find("Container/TitleShowExtend"), HotfixUserManager.titleId, false, 2, 1);
			// Both child paths must exist under Container for these lookups to find a target.
			source.transform.Find("Container/HonorShowExtend").AddHonor(HotfixUserManager.honorId, false, 2, 1);
		}
	}
}
