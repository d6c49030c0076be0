/*
 * Adds an open check and a one-second throttle to the lobby refresh click before the stored
 * handler runs.
 */
using Dalnoro.App;
using Dalnoro.App.Util;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using wxb;

namespace renmeren.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(TeamArenaLobbyPanel))]
    class HotTeamArenaLobbyPanel        
    {

        /// <summary>
        /// With MinValue as the start, the first click always passes the throttle.
        /// </summary>
        private static float lastClickTime = float.MinValue;

        private static wxb.Hotfix __Hotfix_OnRefreshClick;

        [ReplaceFunction]
        public static void OnRefreshClick(TeamArenaLobbyPanel source, GameObject go)
        {
            if (!DuplicateManager.teamArenaHandler.IsOpen(true))
                return;

            // A click within one second of the last accepted one shows a tip and stops, and a
            // rejected click does not reset the timer.
            if (Time.time - lastClickTime < 1f)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("操作太频繁，请稍后再试"), 1);
                return;
            }
            lastClickTime = Time.time;

            __Hotfix_OnRefreshClick.Invoke(source, go);
        }
    }
}
