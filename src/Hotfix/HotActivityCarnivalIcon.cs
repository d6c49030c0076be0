/*
 * Replaces three ActivityCarnivalIcon methods. OnClickLock only shows an upgrade tip. Init makes
 * sure a non-cached CommonIcon exists on the Icon child and stores it before the original Init
 * runs. OnDisable clears and hides that icon, runs the original with the field set to null, then
 * restores the field so a later Init reuses the same icon.
 */
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof (ActivityCarnivalIcon))]
    internal class HotActivityCarnivalIcon
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        private static void OnClickLock(ActivityCarnivalIcon icon, GameObject go)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("需要升级成黄金挑战书才能领取全部奖励"));
        }

        [ReplaceFunction]
        public static void Init(ActivityCarnivalIcon icon, AwardInfoDefinition award, bool isShowLock, bool isReceived)
        {
            var commonIcon = icon.GetPrivateField("_icon") as CommonIcon;
            // A new CommonIcon is added to the Icon child only when _icon holds none, so repeated
            // Init calls keep one component.
            if (commonIcon == null)
                commonIcon = AssetManager.AddUIComponent<CommonIcon>(icon.transform.Find("Icon").gameObject);
            commonIcon.gameObject.SetActive(true);
            commonIcon.IsCache = false;
            icon.SetPrivateField("_icon", commonIcon);
            __Hotfix_Init.Invoke(icon, award, isShowLock, isReceived);
        }

        [ReplaceFunction]
        public static void OnDisable(ActivityCarnivalIcon icon)
        {
            var commonIcon = icon.GetPrivateField("_icon") as CommonIcon;
            if (commonIcon != null)
            {
                TipsManager.UnRegister(commonIcon.gameObject);
                commonIcon.Clear();
                commonIcon.gameObject.SetActive(false);
                // The field is null while the original OnDisable runs and is restored afterwards,
                // so the original sees no icon.
                CommonIcon local = null;
                icon.SetPrivateField("_icon",  local);
            }

            __Hotfix_OnDisable.Invoke(icon);
            icon.SetPrivateField("_icon", commonIcon);
        }
    }
}
