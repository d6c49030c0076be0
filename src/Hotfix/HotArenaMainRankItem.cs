/*
 * Handles the user-info reply for a rank entry. The item first unsubscribes its own handler. If
 * the reply is for this entry's user, it opens UserOtherInfoPanel with arguments that depend on
 * whether the entry is an arena or a champion ranking.
 */
using Qingame;
using System;
using UnityEngine;
using wxb;
using Dalnoro.App.Arena;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.Rank;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaMainRankItem))]
	class HotArenaMainRankItem
	{
		[ReplaceFunction]
		public static new void OnUserInfoResult(ArenaMainRankItem source, UserInfo obj)
		{
			// The delegate is rebuilt by reflection from the same instance method and target, so
			// it equals the subscribed one and each subscription fires once.
			UserManager.OnUserInfoResult -= ClassPrivateTool.GetDelegate(typeof(Action<UserInfo>), "OnUserInfoResult", source.GetType(), source) as Action<UserInfo>;

			// Replies for other users are ignored, as are rank types other than ArenaRank and
			// Champion.
			if (source.Info.userId == obj.userId)
			{
				if (source.Info.type == (uint)RankType.ArenaRank)
				{
					UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, 14 });
				}
				else if (source.Info.type == (uint)RankType.Champion)
				{
					UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, new[] { 23, 24, 0 } });
				}
			}            
		}
	}
}
