// Stand-in for the client's LoginScene: a UI part that keeps what it is given; drawing does nothing.
// A game login to the server chosen on the login bar completes through LoginManager.OnComplete; then the client runs the
// login's set-up again (GlobalLogic.OnGameLogin), so a login after a re-login runs the hot-fix's InitAppHandler again.
// Left empty: ShowEnterLoginPanel (the channel login screen, which src does not name); OnChannelLoginFailure, EnterGame,
// ShowLoginBar (src's patches replace them and read nothing back of what the originals do).
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.App.Login
{
    public class LoginScene : MonoBehaviour
    {
        private UILabel _versionLabel;
        private List<string> _channelLoginList;
        private bool _notAutoLogin;
        // The server chosen on the login bar.
        private ServerInfo _serverInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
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
        // before the next login.
        public void OnChannelLogout()
        {
            RemoveGameLoginEvents();
            ActivityManager.OnLoginOut();
            if (GlobalLogic.hotfix != null)
            {
                GlobalLogic.hotfix.ReLogining();
            }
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

        private void OnLoginBarComplete(ServerInfo serverInfo)
        {
            _serverInfo = serverInfo;
            LoginManager.OnComplete -= OnGameLoginComplete;
            LoginManager.OnComplete += OnGameLoginComplete;
        }

        private void RemoveGameLoginEvents()
        {
            LoginManager.OnComplete -= OnGameLoginComplete;
        }
    }
}
