/*
 * Wraps the main city scene's Awake and Start. Awake adds the adaptation mask before the original
 * runs and turns off the gyroscope afterwards. Start may queue a due-date popup before the stored
 * original Start runs. After the original, it switches the main post-processing Volume on or off
 * by device memory and runs two item and gift checks.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Guide;
using Dalnoro.App.Light;
using Dalnoro.App.Mail;
using Dalnoro.App.Popup;
using Dalnoro.App.Queue;
using Dalnoro.App.Scene;
using Dalnoro.App.Sound;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Chat;
using Dalnoro.Enums;
using Dalnoro.App.Version;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(MainCityScene))]
    class HotMainCityScene
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Start;

        [ReplaceFunction]
        private static void Awake(MainCityScene scene)
        {
            HotUIAdaptHandler.HotfixAddMask();
            __Hotfix_Awake.Invoke(scene);
            Input.gyro.enabled = false;
            if (VersionManager.isDebug)
            {
                var serverId = UserManager.serverId;
            }
        }

        [ReplaceFunction]
        private static void Start(MainCityScene scene)
        {
            // 检测月卡赠送到期前提示
            if (!HotfixPlayerPrefsUtil.GetCLickOnceType("App.PrivilegeDueTips"))
            {
                var ticket = AwardManager.GetExchangeInfo(818); // 月卡赠送
                // The popup is queued only when the ticket still expires in the future and fewer
                // than 3 days remain. For example, 2.5 days left queues it and 3.1 days does not.
                // The whole check is skipped once GetCLickOnceType reports true for
                // App.PrivilegeDueTips.
                if (ticket != null && ticket.lastTime > TimeManager.GetServerLocalDateTime())
                {
                    if ((ticket.lastTime - TimeManager.GetServerLocalDateTime()).TotalDays < 3)
                    {
                        PopupManager.AddModelList(new OpenModuleQueueMessage(QueueHandleType.popupTips) { name = HotfixUIModuleName.PrivilegeDueTipsPanel, isCloseOver = true }, 300);
                    }
                }
            }

            __Hotfix_Start.Invoke(scene);

            // The Volume comes from LightManager's private static _mainVolume and is read after
            // the original Start. SystemInfo.systemMemorySize is in megabytes, so the volume is
            // disabled on iPhone under 1100 MB and on Android under 2100 MB. It is enabled
            // everywhere else, including other platforms.
            var volume = ClassPrivateTool.GetStaticNoPublicField(typeof(LightManager), "_mainVolume") as Volume;
            var sysMem = SystemInfo.systemMemorySize;
            if (Application.platform == RuntimePlatform.IPhonePlayer && sysMem < 1100)
            {
                volume.enabled = false;
            }
            else if (Application.platform == RuntimePlatform.Android && sysMem < 2100)
            {
                volume.enabled = false;
            }
            else
            {
                volume.enabled = true;
            }

            ActivitySelectGiftManager.HandleError();
            HotItemManager.ShowExpirationTimePanel();
        }
    }
}
