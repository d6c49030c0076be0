using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Notify;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A logout, once the client has started the hot-fix, reaches the client's login scene: the hot-fix drops the account
    // (ReLogining) and the client is back at its login start. src's login start then asks for a channel sign-in, which
    // the stand-ins do not give, so no game login to a server follows.
    public class ReloginTests : IDisposable
    {
        readonly HotFixLoop loop = new HotFixLoop();
        readonly bool oldAutoLogin = PrefsManager.GetBool("App.AllowAutoLogin");
        readonly bool oldStart1 = HotFixLoop.isStart1;

        public ReloginTests()
        {
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            UIManager.HideModule("PlayerSettingPanel");
            SocketConnection.Pending.Clear();
            PrefsManager.SetBool("App.AllowAutoLogin", oldAutoLogin);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            HotFixLoop.isStart1 = oldStart1;
        }

        [Fact]
        public void TheSettingsLogoutDropsTheAccountAndGoesBackToTheLoginStart()
        {
            Func<bool> loopHearsNotifyInit = () => NotifyManager.OnNewInitEvent != null
                && NotifyManager.OnNewInitEvent.GetInvocationList().Any(d => d.Target == loop);
            Assert.True(loopHearsNotifyInit());

            UIManager.ShowModule("PlayerSettingPanel");
            GameObject logout = UIManager.GetModule("PlayerSettingPanel").transform.Find("Btns/LogoutButton").gameObject;
            UIEventListener.Get(logout).onClick(logout);

            // The hot-fix dropped the account (ReLogining), and src's login start ran (it takes off the earlier session's
            // listeners once per start) with auto-login cleared by src's logout: it asks for a channel sign-in.
            Assert.False(loopHearsNotifyInit());
            Assert.False(HotFixLoop.isStart1);
            Assert.False(PrefsManager.GetBool("App.AllowAutoLogin"));
            Assert.DoesNotContain(SocketConnection.Pending, r => r.Command == LoginScene.GameLoginCommand);
        }
    }
}
