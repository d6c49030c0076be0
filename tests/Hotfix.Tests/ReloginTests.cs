using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Notify;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A logout, once the client has started the hot-fix, reaches the client's login scene: the hot-fix drops the account
    // (ReLogining) and the client is back at its login start. src's login start then asks for a channel sign-in, which
    // the stand-ins do not give, so no game login to a server follows.
    public class ReloginTests : IDisposable
    {
        const uint RoleId = 990601;
        const string Nickname = "Relogin";
        readonly HotFixLoop loop = new HotFixLoop();
        readonly int alerts = UIManager.ShownAlerts.Count;
        readonly uint oldRoleId = UserManager.roleId;
        readonly string oldNickname = UserManager.nickname;
        readonly bool oldAutoLogin = PrefsManager.GetBool("App.AllowAutoLogin");
        readonly bool oldStart1 = HotFixLoop.isStart1;

        public ReloginTests()
        {
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
            UserManager.roleId = RoleId;
            UserManager.nickname = Nickname;
        }

        public void Dispose()
        {
            UIManager.HideModule("UserDeleteDataPanel");
            UIManager.HideModule("DefaultConfirmAlertPanel");
            UIManager.ShownAlerts.RemoveRange(alerts, UIManager.ShownAlerts.Count - alerts);
            SocketConnection.Pending.Clear();
            UserManager.roleId = oldRoleId;
            UserManager.nickname = oldNickname;
            PrefsManager.SetBool("App.AllowAutoLogin", oldAutoLogin);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            HotFixLoop.isStart1 = oldStart1;
        }

        static void Click(Transform panel, string path)
        {
            GameObject go = panel.Find(path).gameObject;
            UIEventListener.Get(go).onClick(go);
        }

        [Fact]
        public void ALogoutAfterTheAccountDeletionDropsTheAccountAndGoesBackToTheLoginStart()
        {
            Func<bool> loopHearsNotifyInit = () => NotifyManager.OnNewInitEvent != null
                && NotifyManager.OnNewInitEvent.GetInvocationList().Any(d => d.Target == loop);
            Assert.True(loopHearsNotifyInit());

            // The player asks for the account's deletion with its role id and name, and the server takes it.
            UIManager.ShowModule("UserDeleteDataPanel");
            Transform panel = UIManager.GetModule("UserDeleteDataPanel").transform;
            Click(panel, "Agreement/UserToggle");
            Click(panel, "ConfirmButton");
            panel.Find("InfoSet/IdInput").GetComponent<UIInput>().value = RoleId.ToString();
            panel.Find("InfoSet/NameInput").GetComponent<UIInput>().value = Nickname;
            Click(panel, "ConfirmButton");
            SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == "c3001"), new SpRpcResult(new SpTable()));

            // The player leaves the game from the alert that follows.
            UIManager.ShownAlerts[alerts].Value.OnCancel(null);

            // The hot-fix dropped the account (ReLogining), and src's login start ran (it takes off the earlier session's
            // listeners once per start) with auto-login cleared by src's logout: it asks for a channel sign-in.
            Assert.False(loopHearsNotifyInit());
            Assert.False(HotFixLoop.isStart1);
            Assert.False(PrefsManager.GetBool("App.AllowAutoLogin"));
            Assert.DoesNotContain(SocketConnection.Pending, r => r.Command == LoginScene.GameLoginCommand);
        }
    }
}
