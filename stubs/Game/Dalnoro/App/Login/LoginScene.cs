// Stand-in for the client's LoginScene: a UI part that keeps what it is given; drawing does nothing.
// The client's login scene (GlobalLogic makes it at the client's start). A game login to the server chosen on the login bar
// sends GameLoginCommand (src names no command for it, so the name is the stand-in's own) with the server and role; its answer
// completes the login (LoginManager.OnComplete), and the client runs the login's set-up again (GlobalLogic.OnGameLogin), so
// a login after a re-login runs the hot-fix's InitAppHandler again. The scene listens to the channel's logout
// (ChannelManager.OnLogout) while it lives; after a logout the client is back at its login start (EnterLoginStart).
// Left empty: ShowEnterLoginPanel (the channel login screen, which src does not name); OnChannelLoginFailure, EnterGame,
// ShowLoginBar (src's patches replace them and read nothing back of what the originals do).
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.App.Login
{
    public class LoginScene : MonoBehaviour
    {
        // The game login request's command name on the connection.
        public const string GameLoginCommand = "GameLogin";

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
        }

        private void OnDestroy()
        {
            ChannelManager.OnLogout -= OnChannelLogout;
        }

        public void EnterLoginStart(bool isAutoLogin)
        {
            _notAutoLogin = !isAutoLogin;
            LoginManager.OnComplete -= OnGameLoginComplete;
            LoginManager.OnComplete += OnGameLoginComplete;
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
        }

        public void EnterGame()
        {
        }

        public void ShowLoginBar()
        {
        }

        private void ShowEnterLoginPanel()
        {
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
