/*
 * Replaces Init and RefreshEnemy of TeamArenaInfoPanel, placing the panel along z rather than
 * leaving it at its default spot. Init parks it at z = -100000 before the original Init runs, and
 * RefreshEnemy uses the enemy team to decide where it sits, or whether to hide the module, before
 * running the original RefreshEnemy.
 */
using System;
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
    [ReplaceType(typeof(TeamArenaInfoPanel))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaInfoPanel
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_RefreshEnemy;

        [ReplaceFunction]
        public static void Init(TeamArenaInfoPanel source, object obj, bool isResume)
        {
            source.transform.localPosition = new UnityEngine.Vector3(0, 0, -100000);
            __Hotfix_Init.Invoke(source, obj, isResume);
        }

        [ReplaceFunction]
        public static void RefreshEnemy(TeamArenaInfoPanel source)
        {
            TeamArenaTeamInfo enemyInfo = source.GetPrivateField("_enemyInfo") as TeamArenaTeamInfo;
            if (enemyInfo != null)
            {
                // i is declared outside the loop so the check below can tell whether the loop ran
                // to the end without a match, which includes an empty player list.
                int i;
                for (i = 0; i < enemyInfo.playerList.Count; i++)
                {
                    if (enemyInfo.playerList[i].userId == UserManager.roleId)
                    {
                        // When the local player is on the enemy team the module is hidden and the
                        // original RefreshEnemy is skipped.
                        UIManager.HideModule("TeamArenaInfoPanel", true);
                        return;
                    }
                }
                if (i >= enemyInfo.playerList.Count)
                {
                    source.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                }
            }
            else
            {
                // Without enemy info the panel stays parked, but the original RefreshEnemy still
                // runs.
                source.transform.localPosition = new UnityEngine.Vector3(0, 0, -100000);
            }
            __Hotfix_RefreshEnemy.Invoke(source);
        }
    }
}
