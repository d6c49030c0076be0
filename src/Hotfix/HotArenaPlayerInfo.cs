/*
 * Copies the title and honor ids from a server object into the opponent's passHotData as strings,
 * where HotArenaMatchingItem.Init reads them back; a null info is left alone.
 */
using Qingame.Sproto;
using UnityEngine;
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.Arena;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
	[ReplaceType(typeof(ArenaPlayerInfo))]
	[AutoInitAndRelease]
	class HotArenaPlayerInfo
	{ 
		[ReplaceFunction]
		public static void ParseExtend(ArenaPlayerInfo info, SpObject obj, string commandId = null)
		{
			if (info != null)
			{
				info.passHotData["TitleId"] = UserUtil.GetTitleId(obj, "TitleId", true).ToString();
				info.passHotData["HonorId"] = UserUtil.GetHonorId(obj, "HonorId").ToString();
			}
		}
	}
}
