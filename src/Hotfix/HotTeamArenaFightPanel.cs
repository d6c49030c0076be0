/*
 * Replaces TeamArenaFightPanel.Init: the original Init runs first through __Hotfix_Init, then the
 * TitleShowExtend child is passed to HotfixUIUtil.SetFightSettingTitle with the fixed arguments 22
 * and 2.
 */
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Pet;

namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    ///     热补面板
    /// </summary>
    [ReplaceType(typeof(TeamArenaFightPanel))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaFightPanel
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(TeamArenaFightPanel panel, object obj, bool isResume)
        {
            __Hotfix_Init.Invoke(panel, obj, isResume);

            HotfixUIUtil.SetFightSettingTitle(panel.transform.Find("TitleShowExtend"), 22, 2);
        }
    }
}
