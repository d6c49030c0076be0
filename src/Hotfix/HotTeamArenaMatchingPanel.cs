/*
 * Replaces TeamArenaMatchingPanel.RefreshUI so that, after the original runs, the private
 * _costText label is set to the team-arena handler's fightPhy, overwriting any text the original
 * put there.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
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
    [ReplaceType(typeof(TeamArenaMatchingPanel))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaMatchingPanel
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        public static void RefreshUI(TeamArenaMatchingPanel panel)
        {
            __Hotfix_RefreshUI.Invoke(panel);
            UILabel _costText = panel.GetPrivateField("_costText") as UILabel;
            _costText.text = DuplicateManager.teamArenaHandler.fightPhy.ToString();
        }
    }
}
