/*
 * Passes ActivityRedeemCodePanel button clicks to the behaviour held in __Hotfix_OnButtonsClick
 * only when LevelOpenVerify reports the redeem-code function open; otherwise a click does nothing.
 */
using Dalnoro.App.User;
using Dalnoro.Enums;
using wxb;
using UnityEngine;
using Dalnoro.Module;



namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityRedeemCodePanel))]
    class HotActivityRedeemCodePanel
    {
        private static wxb.Hotfix __Hotfix_OnButtonsClick;

        [ReplaceFunction]
        static void OnButtonsClick(ActivityRedeemCodePanel panel, GameObject go)
        {
            if(LevelOpenVerify.IsOpen(FuncFixedId.ActivityRedeemCodePanel))
                HotActivityRedeemCodePanel.__Hotfix_OnButtonsClick.Invoke(panel, go);
        }
    }
}
