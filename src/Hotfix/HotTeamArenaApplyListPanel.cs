/*
 * Replaces TeamArenaApplyListPanel.DelAll so rejecting all applicants sends one ReqDecideJoin with
 * isAgree false for each entry in the handler's applyList, each for the current arena team id.
 */
using System.Collections.Generic;
using wxb;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    ///     热补面板
    /// </summary>
    [ReplaceType(typeof(TeamArenaApplyListPanel))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaApplyListPanel
    {

        [ReplaceFunction]
        private static void DelAll(TeamArenaApplyListPanel source, UnityEngine.GameObject go)
        {
            List<TeamArenaPlayerInfo> applyList = DuplicateManager.teamArenaHandler.applyList;
            // Walking from the last index down keeps the remaining indexes valid if a request
            // removes its entry from the list during the call.
            for (int i = applyList.Count - 1; i >= 0; i--)
            {
                DuplicateManager.teamArenaHandler.ReqDecideJoin(DuplicateManager.teamArenaHandler.info.id, applyList[i].userId, isAgree: false);
            }
        }
    }
}
