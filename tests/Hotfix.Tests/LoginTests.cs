using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Addict;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Prefs;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.Channel;
using Dalnoro.Enums;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The client started, then logged out through the settings panel; the login that follows goes through src's login patches as
    // the client's login scene joins them. The test answers as the login server and the game server.
    public abstract class LoginTestBase : ServerTestBase, IDisposable
    {
        protected const uint Account = 990701, First = 990711, Second = 990712;
        protected readonly HotFixLoop loop = new HotFixLoop();
        readonly bool oldAutoLogin = PrefsManager.GetBool("App.AllowAutoLogin");
        readonly bool oldStart1 = HotFixLoop.isStart1;
        readonly uint oldServer = UserManager.serverId;
        readonly int oldScene = SceneManager.currentType;

        protected LoginTestBase()
        {
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            // Back to the login scene while the hot-fix is loaded: every screen closes, and the main city's bars turn off through
            // their patches.
            SceneManager.GotoLogin();
            EngineLoop.Step(0f);
            SocketConnection.Pending.Clear();
            PrefsManager.SetBool("App.AllowAutoLogin", oldAutoLogin);
            LoginManager.loginInfo = null;
            UserManager.serverId = oldServer;
            SceneManager.currentType = oldScene;
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            HotFixLoop.isStart1 = oldStart1;
        }

        protected static void LogOut()
        {
            UIManager.ShowModule("PlayerSettingPanel");
            Click("PlayerSettingPanel", "Btns/LogoutButton");
        }

        // The login chosen on the channel login screen (a guest's unless given); the login server answers the account, its two
        // servers (a role on the first) and the first as its last.
        protected static void SignIn(string loginType = ChannelLoginType.Guest)
        {
            Click("EnterLoginPanel", "_loginGrid/" + loginType);
            Answer(LoginScene.LoginServerCommand, new SpTable("AccountId", Account, "LastServerId", First,
                "ServerList", new SpList<SpObject>(new SpObject[] { new SpTable("Id", First, "Name", "1", "Area", 1), new SpTable("Id", Second, "Name", "2", "Area", 1) }),
                "RoleList", new SpList<SpObject>(new SpTable("ServerId", First, "RoleId", 5))));
        }
    }

    public class LoginTests : LoginTestBase
    {
        [Fact]
        public void AServerChosenInTheLoginScenesListAndConfirmedIsEnteredAtTheNextSignIn()
        {
            ChooseTheSecondServerAndConfirm();

            // src's confirm logged out keeping the server; after the next sign-in src's ShowLoginBar sends the game login to it.
            SignIn();
            Assert.Equal(Second, SocketConnection.Pending.Single(r => r.Command == LoginScene.GameLoginCommand).Table["serverId"].AsUint());
            Answer(LoginScene.GameLoginCommand, new SpTable());
            Assert.Equal(Second, UserManager.serverId);
        }

        [Fact]
        public void AConfirmedServerIsEnteredAtTheNextSignInAlsoWhereTheChannelChecksItFirst()
        {
            PropertyInfo realNameType = typeof(VersionManager).GetProperty("realNameType");
            byte oldRealNameType = VersionManager.realNameType;
            string oldPlatform = OperatePlatform.current;
            try
            {
                // A platform whose channel checks the server before entry (src's NeedCheckServerInSdk).
                realNameType.SetValue(null, (byte)1);
                OperatePlatform.current = "qin_qd";
                ChooseTheSecondServerAndConfirm();

                // The channel's check answers with the server's id; src's ShowLoginBar then sends the game login to it.
                SignIn();
                Assert.Equal(Second, SocketConnection.Pending.Single(r => r.Command == LoginScene.GameLoginCommand).Table["serverId"].AsUint());
            }
            finally
            {
                OperatePlatform.current = oldPlatform;
                realNameType.SetValue(null, oldRealNameType);
            }
        }

        // From a new sign-in, the second server is chosen in the login scene's list and the switch confirmed.
        void ChooseTheSecondServerAndConfirm()
        {
            LogOut();
            SignIn();
            Click("LoginBar", "_serverButton");
            GameObject second = UIManager.GetModule("ServerListPanel").transform.Find("_serverGrid")
                .GetComponentsInChildren<ServerInfoItem>().Single(i => i.serverInfo.id == Second).gameObject;
            UIEventListener.Get(second).onClick(second);
            Click(UIManager.ShownAlerts.Last().Key, "_confirmBtn");
        }

        [Fact]
        public void WithAntiAddictionOnAnUnverifiedPlatformAccountIsNotLetIntoTheGame()
        {
            PropertyInfo realNameType = typeof(VersionManager).GetProperty("realNameType");
            byte oldRealNameType = VersionManager.realNameType;
            try
            {
                // A server that asks for real names before entry (2), anti-addiction on, the platform's own account not verified.
                realNameType.SetValue(null, (byte)2);
                AddictManager.enable = true;
                LogOut();
                SignIn(ChannelLoginType.Qin);
                Click("LoginBar", "_enterButton");
                Answer(LoginScene.GameLoginCommand, new SpTable());

                // src's EnterGame asked src's CheckLogin, which showed the anti-addiction alert instead of the main city.
                Assert.Equal(SceneType.Login, SceneManager.currentType);
                Assert.Equal("DefaultAlertPanel", UIManager.ShownAlerts.Last().Key);
            }
            finally
            {
                AddictManager.enable = false;
                realNameType.SetValue(null, oldRealNameType);
            }
        }
    }
}
