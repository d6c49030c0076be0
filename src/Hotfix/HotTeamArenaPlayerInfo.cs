/*
 * Replaces TeamArenaPlayerInfo.ParseExtend to store the title and honor ids read from the Sproto
 * object as strings in passHotData under TitleId and HonorId, which HotTeamArenaMatchingItem reads
 * back for the captain; a null info is left alone.
 */
using wxb;
using Dalnoro.App.Chat;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    ///     热补面板
    /// </summary>
    [ReplaceType(typeof(TeamArenaPlayerInfo))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaPlayerInfo
    {
        [ReplaceFunction]
        public static void ParseExtend(TeamArenaPlayerInfo info, Qingame.Sproto.SpObject obj, string commandId = null)
        {
            if (info != null)
            {
                info.passHotData["TitleId"] = UserUtil.GetTitleId(obj, "TitleId", true).ToString();
                info.passHotData["HonorId"] = UserUtil.GetHonorId(obj, "HonorId").ToString();
            }
        }
    }
}
