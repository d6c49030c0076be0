/*
 * Replaces PopupManager.AutoShowNotify: it runs the replaced body first.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Login;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(App.Popup.PopupManager))]
    class HotPopupManager
    {
        static wxb.Hotfix __Hotfix_AutoShowNotify;

        [ReplaceFunction]
        public static void AutoShowNotify()
        {
            __Hotfix_AutoShowNotify.Invoke(null);
            // The activity periphery handler auto-shows only when no popup is showing afterwards.
            if (!(App.Popup.PopupManager.isPopup))
            {
                HotfixActivityManager.activityPeripheryHandler.AutoShow();
            }
        }
    }
}
