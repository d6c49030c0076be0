/*
 * Replaces TeamArenaRecordItem.RefreshUI so that, after the original runs, the TitleId and HonorId
 * strings in Info.passHotData are converted with ToUInt32 and drawn as title and honor badges on
 * the TitleShowExtend and HonorShowExtend children.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.Duplicate;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.Enums;


namespace Dalnoro.Hotfix
{
	/// <inheritdoc />
	/// <summary>
	///     热补面板
	/// </summary>
	[ReplaceType(typeof(TeamArenaRecordItem))]
	[AutoInitAndRelease]
	// ReSharper disable once UnusedMember.Global
	class HotTeamArenaRecordItem
	{
		private static wxb.Hotfix __Hotfix_RefreshUI;

		[ReplaceFunction]
		public static void RefreshUI(TeamArenaRecordItem source)
		{
			__Hotfix_RefreshUI.Invoke(source);
			string titleIdStr = "";
			source.Info.passHotData.TryGetValue("TitleId", out titleIdStr);
            UIUtil.AddTitle(source.transform.Find("TitleShowExtend"), titleIdStr.ToUInt32(), false, 2, 1);

			// 添加美名度
			string honorId = "";
			source.Info.passHotData.TryGetValue("HonorId", out honorId);
			HotfixUIUtil.AddHonor(source.transform.Find("HonorShowExtend"), honorId.ToUInt32(), false, 2, 1);
		}
	}
}
