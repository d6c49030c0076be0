/*
 * Replaces TeamArenaLogInfo.ParseExtend so a chat info gets the title and honor ids from the
 * Sproto object, stored as strings in passHotData under TitleId and HonorId; a null info is left
 * alone.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.App.Chat;
using Dalnoro.App.User;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
	/// <inheritdoc />
	/// <summary>
	///     热补面板
	/// </summary>
	[ReplaceType(typeof(TeamArenaLogInfo))]
	[AutoInitAndRelease]
	// ReSharper disable once UnusedMember.Global
	class HotTeamArenaLogInfo
	{
		[ReplaceFunction]
		public static void ParseExtend(ChatInfo info, Qingame.Sproto.SpObject obj, string commandId = null)
		{
			if (info != null)
			{
				info.passHotData["TitleId"] = UserUtil.GetTitleId(obj, "TitleId", true).ToString();
                info.passHotData["HonorId"] = UserUtil.GetHonorId(obj, "HonorId").ToString();
            }
		}
	}
}
