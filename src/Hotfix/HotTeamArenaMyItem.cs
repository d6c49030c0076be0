/*
 * Replaces Awake and OnIconClick of TeamArenaMyItem. Awake runs the original, then sets the
 * FlagPanel's UIPanel order via UIUtil.UpdatePanelOrder with 5 and stores the Flag child in the
 * private _captainFlag field; OnIconClick passes clicks to the original handler except on the item
 * showing the local player.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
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
    [ReplaceType(typeof(TeamArenaMyItem))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    public class HotTeamArenaMyItem
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_OnIconClick;

        [ReplaceFunction]
        private static void Awake(TeamArenaMyItem source)
        {
            __Hotfix_Awake.Invoke(source);
            UIUtil.UpdatePanelOrder(source.transform.Find("Panel/Info/FlagPanel").GetComponent<UIPanel>(), 5);
            GameObject captainFlag = source.transform.Find("Panel/Info/FlagPanel/Flag").gameObject;
            source.SetPrivateField("_captainFlag", captainFlag);
        }

        [ReplaceFunction]
        public static void OnIconClick(TeamArenaMyItem source, GameObject go)
        {
            // A null info skips the role check and still reaches the original handler.
            if (source.info != null && source.info.userId == UserManager.roleId) return;
            __Hotfix_OnIconClick.Invoke(source, go);
        }
    }
}
