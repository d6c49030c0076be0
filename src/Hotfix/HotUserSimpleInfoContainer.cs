/*
 * Adds three things to the user summary container: a red-point notifier on its Icon child, a
 * one-time UserSimpleInfoContainerExtend component linked back to the container, and the current
 * title and honor each time the container is enabled.
 */
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Module;
using wxb;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(UserSimpleInfoContainer))]
    class HotUserSimpleInfoContainer
	{
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnEnable;

        /// <summary>
        /// The widget key joins the notify type with "UserSimpleInfoContainer", so type 10057 gives
        /// "10057UserSimpleInfoContainer". The default offsets are 36 on both axes.
        /// </summary>
        static void HotAddRedPoint(GameObject go, int type, int x = 36, int y = 36)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.type = type;
            info.offsetX = x;
            info.offsetY = y;
            UIManager.ShowWidget("NotifyRoundTip", type.ToString() + "UserSimpleInfoContainer", info);
        }

        [ReplaceFunction()]
        static void Awake(UserSimpleInfoContainer source)
        {
            __Hotfix_Awake.Invoke(source);

            HotAddRedPoint(source.transform.Find("Icon").gameObject, 10057);

            // The extend component is created and linked to the container only when no HotfixItem
            // exists yet, so repeated Awake calls leave an existing one untouched.
            var hotItem = source.transform.GetComponent<HotfixItem>();
            if (hotItem == null)
            {
                hotItem = source.transform.AddComponent<HotfixItem>();
                if (hotItem.panel == null)
                {
                    hotItem.InitWithHotfixName(typeof(UserSimpleInfoContainerExtend).Name);
                }
                (hotItem.panel as UserSimpleInfoContainerExtend).container = source;
            }
        }

        [ReplaceFunction()]
        static void OnEnable(UserSimpleInfoContainer source)
        {
            __Hotfix_OnEnable.Invoke(source);
            // Title and honor ids are read from HotfixUserManager's current values each time the
            // container is enabled.
            source.transform.Find("TitleShowExtend").AddTitle(App.User.HotfixUserManager.titleId);
            source.transform.Find("HonorShowExtend").AddHonor(App.User.HotfixUserManager.honorId);
        }
    }
}
