/*
 * Replaces LoginScene steps of the login flow. EnterLoginStart clears a pending server-check
 * handler and stale event listeners, adjusts auto-login from HotServerListPanel and the
 * token-login flag, and may show the login panel itself instead of running the wrapped flow. The
 * channel failure, logout and game-login-complete handlers keep the "App.AllowAutoLogin"
 * preference in step with the outcome. ShowLoginBar and OnCheckServerResult form a two-step path:
 * when a server was preselected for the logged-in account, the scene enters it directly or first
 * asks the channel SDK to check it, keeping the scene and ServerInfo in static fields until the
 * result arrives.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Guide;
using Dalnoro.App.Login;
using Dalnoro.App.Prefs;
using Dalnoro.App.Scene;
using Dalnoro.App.Statistics;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;
using System;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.App.Addict;
using LORLALIN;
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
	[ReplaceType(typeof(LoginScene))]
    class HotLoginScene
    {
        static wxb.Hotfix __Hotfix_EnterLoginStart;
        static wxb.Hotfix __Hotfix_OnChannelLoginFailure;
        static wxb.Hotfix __Hotfix_OnChannelLogout;
        static wxb.Hotfix __Hotfix_OnGameLoginComplete;
        static wxb.Hotfix __Hotfix_EnterGame;
        static wxb.Hotfix __Hotfix_ShowLoginBar;

        [ReplaceFunction]
        static void EnterLoginStart(LoginScene source, bool isAutoLogin)
        {
            try
            {
                // Unsubscribes the server-check handler and clears serverInfo, so a result from an
                // earlier ShowLoginBar is not acted on.
                RemoveCheckServerResult();

                // A preselected server and account force auto-login. The token-login check that
                // follows overrides this and also turns off PrefsManager.allowAutoLogin.
                if (HotServerListPanel.serverId != 0 &&
                    HotServerListPanel.accountId != 0)
                {
                    isAutoLogin = true;
                }

                if (HotfixVersionManager.isCanTokenLogin)
                {
                    isAutoLogin = false;
                    PrefsManager.allowAutoLogin = false;
                }

                RemoveActivityManagerOnJoinActivityEvent();
                // Read by reflection; a null label or text without "Game" leaves isShowV
                // unchanged.
                UILabel label = source.GetPrivateField("_versionLabel") as UILabel;
                if (label != null && label.text.Contains("Game"))
                {
                    HotPlayerInfoPanel.isShowV = true;
                }

            }
            catch 
            {
                // A failure in any step above is logged, and the method still goes on to the
                // second block.
                Debug.LogError("GetObjectEventList ActivityManager OnJoinActivityEvent");
            }
            try
            {
                // In debug builds isDebugTime is always true; otherwise it is true only after a
                // fixed moment, compared against the local clock.
                bool isDebugTime = false;
                if (VersionManager.isDebug)
                {
                    isDebugTime = true;
                }
                else
                {
                    DateTime now = DateTime.Now;
                    DateTime date = new DateTime(2021, 6, 28, 9, 0, 0);
                    isDebugTime = now > date;
                }

                // When the stored preference (default false) does not allow auto-login, this path
                // rebuilds the channel login list, shows the login panel and returns without
                // calling the wrapped EnterLoginStart, so the isAutoLogin changes above have no
                // effect.
                if (!PrefsManager.GetBool("App.AllowAutoLogin", false) && isDebugTime)
                {
                    source.SetPrivateField("_channelLoginList", ChannelLoginType.GetChannelLoginList(VersionManager.isDebug, VersionManager.isCloseVip, ChannelManager.channelType));
                    source.CallPrivateMethod("ShowEnterLoginPanel");
                    source.SetPrivateField("_notAutoLogin", false);
                    return;
                }
            }
            catch { }
            // Reached when the preference allows auto-login, before the fixed moment in release
            // builds, or when the block above throws.
            __Hotfix_EnterLoginStart.Invoke(source, isAutoLogin);
        }

        [ReplaceFunction]
        static void OnChannelLoginFailure(LoginScene source)
        {
            try
            {
                UIManager.HideModule("LoginBar", true);
            }
            catch { }
            __Hotfix_OnChannelLoginFailure.Invoke(source);
            // Cleared after the wrapped handler runs, so the next EnterLoginStart takes the
            // login-panel path whenever isDebugTime holds.
            PrefsManager.SetBool("App.AllowAutoLogin", false);
        }

        [ReplaceFunction]
        static void OnChannelLogout(LoginScene source)
        {
            try
            {
                // A failure in any step skips the steps after it, but the wrapped handler below
                // still runs.
                source.CallPrivateMethod("RemoveGameLoginEvents");
                UIManager.HideModule("LoginBar", true);
                PrefsManager.SetBool("App.AllowAutoLogin", false);
            }
            catch { }
            __Hotfix_OnChannelLogout.Invoke(source);
        }

        [ReplaceFunction]
        static void OnGameLoginComplete(LoginScene source)
        {
            __Hotfix_OnGameLoginComplete.Invoke(source);
            // Set only after a completed game login, which enables the wrapped automatic path in
            // EnterLoginStart.
            PrefsManager.SetBool("App.AllowAutoLogin", true);
        }

        [ReplaceFunction]
        static void EnterGame(LoginScene source)
        {
            try
            {
                // The main-scene entry sequence runs only when AddictManager.CheckLogin returns
                // false; when it returns true nothing happens. The wrapped EnterGame runs only if
                // one of these calls throws.
                if (!AddictManager.CheckLogin())
                {
                    TalkingDataManager.OnEvent("游戏行为", "客户端登录流程", "进入游戏");
                    DefinedManager.Instances3();
                    ChannelManager.SetExtData();
                    TDEventStatistics.NewUser_EnterGame();
                    NewUserGuideController.Start();
                    SceneManager.GotoMain();
                }
            }
            catch
            {
                __Hotfix_EnterGame.Invoke(source);
            }
        }

        /// <summary>
        /// Detaches every OnJoinActivityEvent listener found by reflection each time it is called.
        /// The UserManager.OnLevelUpgrade and TimeManager _OnTimeReset listeners are removed only
        /// while HotFixLoop.isStart1 is true, and the flag is cleared first, so that removal
        /// happens once until something sets the flag again. Errors are logged only in debug
        /// builds.
        /// </summary>
        public static void RemoveActivityManagerOnJoinActivityEvent()
        {
            try
            {
                Delegate[] listeners = typeof(ActivityManager).GetStaticObjectEventList("OnJoinActivityEvent");
                if (listeners != null)
                {
                    foreach (var method in listeners)
                    {
                        ActivityManager.OnJoinActivityEvent -= method as Action<uint, uint, string, int?>;
                    }
                }
                if (HotFixLoop.isStart1)
                {
                    HotFixLoop.isStart1 = false;

                    listeners = typeof(UserManager).GetStaticObjectEventList("OnLevelUpgrade");
                    if (listeners != null)
                    {
                        foreach (var method in listeners)
                        {
                            UserManager.OnLevelUpgrade -= method as Action<uint, uint>;
                        }
                    }

                    listeners = typeof(TimeManager).GetStaticObjectEventList("_OnTimeReset");
                    if (listeners != null)
                    {
                        foreach (var method in listeners)
                        {
                            TimeManager.RemoveTimeResetListener(method as Action<TimeResetType>);
                        }
                    }
                }
            }
            catch
            {
                if (VersionManager.isDebug)
                {
                    Debug.LogError("GetObjectEventListRemoveActivityManagerOnJoinActivityEvent");
                }
            }
        }

        #region serverList
        [ReplaceFunction]
        static void ShowLoginBar(LoginScene source)
        {
            // The shortcut applies only when a server and account are preselected and that account
            // matches the logged-in one.
            if (HotServerListPanel.serverId != 0 && HotServerListPanel.accountId != 0 &&
                 LoginManager.loginInfo != null && LoginManager.loginInfo.accountId == HotServerListPanel.accountId)
            {
                // Both ids are reset once the server is found, so the shortcut covers a single
                // call. If the server is not in the list, the ids stay set.
                ServerInfo serverInfo = LoginManager.loginInfo.serverList.Find(p => p.id == HotServerListPanel.serverId);
                if (serverInfo != null)
                {
                    HotServerListPanel.serverId = 0;
                    HotServerListPanel.accountId = 0;
                    // Enters a server whose isCloseRecord is false or where the player has a role,
                    // and only when it is not in maintenance. Any other case falls through to the
                    // wrapped ShowLoginBar.
                    if (serverInfo.isCloseRecord == false || serverInfo.roleId != 0)
                    {
                        if (serverInfo.isMaintain == false)
                        {
                            if (OperatePlatform.NeedCheckServerInSdk())
                            {
                                // Removing before adding keeps a single subscription even when
                                // this runs twice, because delegates built from the same static
                                // method compare equal.
                                ChannelManager.OnCheckServerResult -= new Action<string>(OnCheckServerResult);
                                ChannelManager.OnCheckServerResult += new Action<string>(OnCheckServerResult);
                                _sourceChangeServer = source;
                                HotLoginScene.serverInfo = serverInfo;
                                // The channel's answer arrives later in OnCheckServerResult, which
                                // uses the scene and server stored just above.
                                ChannelManager.CheckServer(serverInfo.id);
                            }
                            else
                            {
                                source.CallPrivateMethod("OnLoginBarComplete", serverInfo);
                            }
                            // Returning skips the wrapped ShowLoginBar, both after a direct entry
                            // and while a check is pending.
                            return;
                        }
                    }
                }
            }
            __Hotfix_ShowLoginBar.Invoke(source);
        }


        /// <summary>
        /// Scene waiting for a server-check result; set by ShowLoginBar and cleared once the result
        /// is handled.
        /// </summary>
        static LoginScene _sourceChangeServer;
        /// <summary>
        /// Server chosen by ShowLoginBar. It is cleared after a successful entry or by
        /// RemoveCheckServerResult, but stays set when the check result does not match.
        /// </summary>
        public static ServerInfo serverInfo;
        public static void RemoveCheckServerResult()
        {
            ChannelManager.OnCheckServerResult -= new Action<string>(OnCheckServerResult);
            serverInfo = null;
        }
        /// <summary>
        /// With no waiting scene this does nothing.
        /// </summary>
        static void OnCheckServerResult(string token)
        {
            if (_sourceChangeServer != null)
            {
                // Unsubscribing first means only the first result after ShowLoginBar is handled;
                // repeated results from the channel are ignored.
                ChannelManager.OnCheckServerResult -= new Action<string>(OnCheckServerResult);

                int status;
                // Entry needs the token to parse as the id of serverInfo, which ShowLoginBar set;
                // any other result falls back to the normal login bar.
                if (int.TryParse(token, out status) && serverInfo != null && serverInfo.id == status)
                {
                    _sourceChangeServer.CallPrivateMethod("OnLoginBarComplete", serverInfo);
                    _sourceChangeServer = null;
                    serverInfo = null;
                }
                else
                {
                    __Hotfix_ShowLoginBar.Invoke(_sourceChangeServer);
                    _sourceChangeServer = null;
                }
            }
        }
        #endregion
    }
}
