/*
 * Replaces TeamArenaMatchingItem.RefreshUI so that, after the original runs, the matched team's
 * captain gets title and honor badges on the TitleShowExtend and HonorShowExtend children, built
 * from the TitleId and HonorId strings that ParseExtend stored in passHotData.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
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
    [ReplaceType(typeof(TeamArenaMatchingItem))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaMatchingItem
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        public static void RefreshUI(TeamArenaMatchingItem source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            TeamArenaPlayerInfo playerInfo = (source.GetPrivateField("_info") as TeamArenaTeamInfo).captain;
            // With no captain the item keeps only what the original RefreshUI drew.
            if (playerInfo != null)
            {
                string titleIdStr = "";
                playerInfo.passHotData.TryGetValue("TitleId", out titleIdStr);
                // The stored string is turned back into the uint id with ToUInt32 before being
                // drawn.
                UIUtil.AddTitle(source.transform.Find("TitleShowExtend"), titleIdStr.ToUInt32(), false, 2, 1);

                // 添加美名度
                string honorId = "";
                playerInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(source.transform.Find("HonorShowExtend"), honorId.ToUInt32(), false, 2, 1);
            }
        }
    }
}
