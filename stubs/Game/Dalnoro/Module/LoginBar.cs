// Stand-in for the client's LoginBar: the login scene's bar, shown on a server (Init's argument; drawing it does nothing). Its enter
// button (_enterButton) enters that server: where the platform needs it (OperatePlatform.NeedCheckServerInSdk) the channel checks the
// server first and its answer (OnCheckServerResult) lets the bar go on; entering tells the login scene the server (OnComplete). Its
// server button (_serverButton) opens the server list with the account's servers (LoginManager.loginInfo). The buttons' names and
// OnComplete are the stand-in's own, as src names none. OnEnable wires the buttons, OnDisable takes them off. Its agreement bar
// (AgreementBar) is a part of it, filled on Awake.
using System;
using Dalnoro.App.Login;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LoginBar : BasePanel
    {
        public static Action<ServerInfo> OnComplete;

        private GameObject _enterButton;
        private GameObject _serverButton;
        private AgreementBar _agreementBar;
        private ServerInfo _serverInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _serverInfo = obj as ServerInfo;
        }

        public void OnEnable()
        {
            UIEventListener.Get(_enterButton).onClick += OnEnterClick;
            UIEventListener.Get(_serverButton).onClick += OnServerClick;
        }

        public void OnDisable()
        {
            UIEventListener.Get(_enterButton).onClick -= OnEnterClick;
            UIEventListener.Get(_serverButton).onClick -= OnServerClick;
            ChannelManager.OnCheckServerResult -= OnCheckServerResult;
        }

        public void OnEnterClick(GameObject go)
        {
            if (OperatePlatform.NeedCheckServerInSdk())
            {
                ChannelManager.OnCheckServerResult -= OnCheckServerResult;
                ChannelManager.OnCheckServerResult += OnCheckServerResult;
                ChannelManager.CheckServer(_serverInfo.id);
                return;
            }
            OnComplete?.Invoke(_serverInfo);
        }

        public void OnCheckServerResult(string token)
        {
            ChannelManager.OnCheckServerResult -= OnCheckServerResult;
            OnComplete?.Invoke(_serverInfo);
        }

        private void OnServerClick(GameObject go)
        {
            UIManager.ShowModule("ServerListPanel", LoginManager.loginInfo);
        }
    }
}
