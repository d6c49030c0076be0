// Stand-in for the client's LoginScene: a UI part that keeps what it is given; drawing does nothing.
// The client's login scene (GlobalLogic makes it at the client's start). Its channel login screen (ShowEnterLoginPanel) is
// EnterLoginPanel, given the channel login types (_channelLoginList). The channel's sign-in tells the scene
// (ChannelManager.OnLoginSuccess/OnLoginFailure): a failure reaches OnChannelLoginFailure; a success closes the channel login screen
// and logs into the login server with the channel's token: it sends LoginServerCommand with "Token", and the login server answers
// "AccountId", "LastServerId", "ServerList" (each server's "Id", "Name", "Area", and, when set, "IsMaintain", "IsCloseRecord") and
// "RoleList" (each role's "ServerId" and "RoleId"); src names none of these, so the command and the keys are the stand-in's own.
// The answer is kept as LoginManager.loginInfo, and ShowLoginBar shows LoginBar on the account's last server.
// A game login to the server the login bar enters (LoginBar.OnComplete) sends GameLoginCommand (src names no command for it, so the
// name is the stand-in's own) with the server and role; its answer puts the player on that server and completes the login
// (LoginManager.OnComplete): the client runs the login's set-up again (GlobalLogic.OnGameLogin), so a login after a re-login runs
// the hot-fix's InitAppHandler again, and enters the game (EnterGame). The scene listens to the channel's logout
// (ChannelManager.OnLogout) while it lives; after a logout the client is back at its login start (EnterLoginStart).
// Left empty: OnChannelLoginFailure (the channel login screen stays shown for another try; src's patch hides the login bar);
// EnterGame (src's patch replaces it, and calls it only when a step of its own throws).
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Module;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.App.Login
{
    public class LoginScene : MonoBehaviour
    {
        // The login server's and the game login request's command names on the connection.
        public const string LoginServerCommand = "login.server";
        public const string GameLoginCommand = "login.game";

        private UILabel _versionLabel;
        private List<string> _channelLoginList;
        private bool _notAutoLogin;
        // The server chosen on the login bar.
        private ServerInfo _serverInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
            ChannelManager.OnLogout -= OnChannelLogout;
            ChannelManager.OnLogout += OnChannelLogout;
            ChannelManager.OnLoginSuccess -= OnChannelLoginSuccess;
            ChannelManager.OnLoginSuccess += OnChannelLoginSuccess;
            ChannelManager.OnLoginFailure -= OnChannelLoginFailure;
            ChannelManager.OnLoginFailure += OnChannelLoginFailure;
            LoginBar.OnComplete -= OnLoginBarComplete;
            LoginBar.OnComplete += OnLoginBarComplete;
        }

        private void OnDestroy()
        {
            ChannelManager.OnLogout -= OnChannelLogout;
            ChannelManager.OnLoginSuccess -= OnChannelLoginSuccess;
            ChannelManager.OnLoginFailure -= OnChannelLoginFailure;
            LoginBar.OnComplete -= OnLoginBarComplete;
        }

        public void EnterLoginStart(bool isAutoLogin)
        {
            _notAutoLogin = !isAutoLogin;
            LoginManager.OnComplete -= OnGameLoginComplete;
            LoginManager.OnComplete += OnGameLoginComplete;
        }

        // Signed in: the channel login screen closes, and the client logs into the login server with the channel's token.
        private void OnChannelLoginSuccess()
        {
            UIManager.HideModule("EnterLoginPanel");
            SocketConnection.SendAsync(LoginServerCommand, new SpTable("Token", ChannelManager.script.token), OnLoginServerRec);
        }

        private void OnLoginServerRec(SpRpcResult result)
        {
            LoginInfo info = new LoginInfo { accountId = result.Data["AccountId"].AsUint(), lastServerId = result.Data["LastServerId"].AsUint() };
            foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data["ServerList"]))
            {
                string name = obj["Name"].AsString();
                info.serverList.Add(new ServerInfo { id = obj["Id"].AsUint(), name = name, fullName = name, area = obj["Area"].AsUint(),
                    isMaintain = obj["IsMaintain"] != null && obj["IsMaintain"].AsBoolean(),
                    isCloseRecord = obj["IsCloseRecord"] != null && obj["IsCloseRecord"].AsBoolean() });
            }
            foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data["RoleList"]))
            {
                info.roleList.Add(new RoleInfo { serverId = obj["ServerId"].AsInt() });
                LoginManager.GetServerInfo(obj["ServerId"].AsUint(), info.serverList).roleId = obj["RoleId"].AsUint();
            }
            LoginManager.loginInfo = info;
            ShowLoginBar();
        }

        public void OnChannelLoginFailure()
        {
        }

        // The account is left: the game login's listeners go, and the activities and the hot-fix drop the account's state
        // before the next login; the client is back in its login scene, at its login start.
        public void OnChannelLogout()
        {
            RemoveGameLoginEvents();
            ActivityManager.OnLoginOut();
            if (GlobalLogic.hotfix != null)
            {
                GlobalLogic.hotfix.ReLogining();
            }
            SceneManager.GotoLogin();
            EnterLoginStart(false);
        }

        public void OnGameLoginComplete()
        {
            RemoveGameLoginEvents();
            GlobalLogic.OnGameLogin();
            EnterGame();
        }

        public void EnterGame()
        {
        }

        public void ShowLoginBar()
        {
            UIManager.ShowModule("LoginBar", LoginManager.GetServerInfo(LoginManager.loginInfo.lastServerId));
        }

        private void ShowEnterLoginPanel()
        {
            UIManager.ShowModule("EnterLoginPanel", _channelLoginList);
        }

        // The game login to the chosen server: its answer puts the player on that server and completes the login.
        private void OnLoginBarComplete(ServerInfo serverInfo)
        {
            _serverInfo = serverInfo;
            LoginManager.OnComplete -= OnGameLoginComplete;
            LoginManager.OnComplete += OnGameLoginComplete;
            SocketConnection.SendAsync(GameLoginCommand, new SpTable(new object[] { "serverId", serverInfo.id, "roleId", serverInfo.roleId }), OnGameLoginRec);
        }

        private void OnGameLoginRec(SpRpcResult result)
        {
            UserManager.serverId = _serverInfo.id;
            LoginManager.DispatchComplete();
        }

        private void RemoveGameLoginEvents()
        {
            LoginManager.OnComplete -= OnGameLoginComplete;
        }
    }
}
