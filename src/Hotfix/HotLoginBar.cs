/*
 * Replaces several LoginBar methods, each calling through to the wrapped LoginBar behaviour in the
 * matching __Hotfix_ field before or after its own checks. Init compares a privacy date from
 * HotfixVersionManager with the user's stored agreement date, and opens the agreement-update panel
 * when the privacy date is later. OnEnable and OnDisable track the active bar in _panel, and
 * OnDisable also closes that panel. OnEnterClick and OnCheckServerResult both stop with a float
 * tip when realNameType is 2 and the user type is A; OnEnterClick checks this only on the "org"
 * platform.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;
using System;
using Dalnoro.Defined;
using Dalnoro.Channel;
using Dalnoro.App.Addict;
using Dalnoro.App.Version;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(LoginBar))]
    class HotLoginBar
    {
        /// <summary>
        /// Set while the bar is enabled and cleared on disable.
        /// </summary>
        static LoginBar _panel;

        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnEnterClick;
        static wxb.Hotfix __Hotfix_OnCheckServerResult;

        [ReplaceFunction]
        static void Init(LoginBar loginBar, object obj, bool isResume)
        {
            __Hotfix_Init.Invoke(loginBar, obj, isResume);

            string str = HotfixVersionManager.privacyDate;
            if (!string.IsNullOrEmpty(str))
            {
                //用户本地保存的时间
                DateTime time = GetTimeByString(HotfixPlayerPrefsUtil.GetUserAgreementTime());
                DateTime time2 = GetTimeByString(str);
                // Parse failures give DateTime.MinValue, so an unparsable privacy date never shows
                // the panel, while a missing or unparsable stored time counts as earliest and lets
                // any valid privacy date show it.
                if (time2 != DateTime.MinValue && time2 > time)
                {
                    UIManager.ShowModule(HotfixUIModuleName.UserAgreementUpdatePanel);
                }
            }
            // Set on every Init, whether or not the panel was shown.
            PrefsManager.SetBool("App.UserAgreement2", true);
        }

        [ReplaceFunction]
        static void OnEnable(LoginBar loginBar)
        {
            __Hotfix_OnEnable.Invoke(loginBar);
            _panel = loginBar;
        }

        [ReplaceFunction]
        static void OnDisable(LoginBar loginBar)
        {
            __Hotfix_OnDisable.Invoke(loginBar);
            _panel = null;
            // Closing the panel here keeps it from staying open after the bar goes away.
            UIManager.HideModule(HotfixUIModuleName.UserAgreementUpdatePanel, true);
        }

        /// <summary>
        /// Expects "year-month-day" split on '-' and uses only the first three parts. Empty input,
        /// fewer than three parts, or anything that throws, such as a month outside 1 to 12 in the
        /// DateTime constructor, returns DateTime.MinValue.
        /// </summary>
        static DateTime GetTimeByString(string str)
        {
            try
            {
                if (string.IsNullOrEmpty(str))
                {
                    return DateTime.MinValue;
                }

                string[] array = str.ToStringArray('-');
                if (array != null && array.Length >= 3)
                {
                    return new DateTime(array[0].ToInt32(), array[1].ToInt32(), array[2].ToInt32());
                }

                return DateTime.MinValue;
            }
            catch
            { }
            return DateTime.MinValue;
        }

        [ReplaceFunction]
        static void OnEnterClick(LoginBar loginBar, GameObject go)
        {
            //第三处限制，原包在url参数时，不收到channel端返回检测服务器的处理（提前返回），故把限制防沉迷放到这里。集中处理防沉迷，通过组合方式也行
            if (OperatePlatform.GetCurrent() == "org")
            {
                if (VersionManager.realNameType == 2 && AddictManager.GetUserType() == AddictUserType.A)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先进行实名认证后再进入游戏！"));
                    return;
                }
            }

            __Hotfix_OnEnterClick.Invoke(loginBar, go);
        }

        [ReplaceFunction]
        public static void OnCheckServerResult(LoginBar loginBar, string token)
        {
            // Reads ChannelManager's private static _channel by reflection. Only for an Android
            // channel on the "qin_qd" platform is the channel's GetIdentity result stored in
            // IdentityUtil, before the check below.
            ChannelBase _channel = typeof(ChannelManager).GetStaticNoPublicField("_channel") as ChannelBase;
            if (_channel is Channel_android)
            {
                //最近登录服务器和检测都能调
                if (OperatePlatform.GetCurrent() == "qin_qd")
                {
                    IdentityUtil.SetIdentity((string)_channel.CallpublicMethod("GetIdentity"));
                }
            }
            // Same condition as in OnEnterClick, but without the platform test; returning here
            // skips the wrapped handler, so the server result is not acted on.
            if (VersionManager.realNameType == 2 && AddictManager.GetUserType() == AddictUserType.A)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请先进行实名认证后再进入游戏！"));
                return;
            }
            __Hotfix_OnCheckServerResult.Invoke(loginBar, token);
        }
    }
}
