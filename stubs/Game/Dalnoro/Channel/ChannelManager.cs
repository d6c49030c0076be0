// Stand-in for the client's ChannelManager: the sign-in and billing channel; a sign-in succeeds as this machine's guest account
// (see ChannelBase) and nothing is paid. The channel's sign-in tells OnLoginSuccess or OnLoginFailure (names of the stand-in's own,
// as src names none; the login scene listens). A logout leaves the channel and tells its listeners (OnLogout: the login scene
// listens). Logout's notify (whether the channel's SDK is told too) changes nothing here, as no SDK holds a session.
// Left empty: DispatchTokenDebug (a sign-in with a typed debug token: no sign-in service here takes a token, so it signs nothing in);
// GetApplicationName (it goes only to the web pay, which is not opened: no src job reads it); SetExtData (the player's game data handed to the channel SDK, which no SDK keeps here); RequestPermission (the device's permission prompt; src's patch calls it and reads nothing it does).
using System;
using System.Collections;
using Dalnoro.App.Addict;

namespace Dalnoro.Channel
{
    public static class ChannelManager
    {
        public static Action<string> OnCheckServerResult;
        public static Action OnLogout;
        public static Action OnLoginSuccess;
        public static Action OnLoginFailure;

        private static ChannelBase _channel = new ChannelBase();

        public static string loginType = string.Empty;
        public static string channelType = string.Empty;
        public static string countryCode = string.Empty;
        public static string clipboard;
        public static readonly ArrayList statistics = new ArrayList();

        public static ChannelBase script
        {
            get { return _channel; }
        }

        public static string GetCountryCode()
        {
            return countryCode;
        }

        public static string GetApplicationName()
        {
            return string.Empty;
        }

        public static void Login(string loginType, bool isAutoLogin = false)
        {
            ChannelManager.loginType = loginType;
            _channel.Login(loginType);
        }

        public static void Logout(bool notify = true)
        {
            _channel.Logout();
            OnLogout?.Invoke();
        }

        public static void CheckServer(uint serverId)
        {
            _channel.CheckServer(serverId);
        }

        public static void DispatchTokenDebug(string token)
        {
        }

        // Billing answers unpaid: the request is kept on the channel and never completes. An account that
        // anti-addiction stops pays nothing.
        public static void PaySend(uint awardId)
        {
            if (AddictManager.IsEnable() && AddictManager.CheckPay(awardId))
            {
                return;
            }
            _channel.Pay(awardId);
        }

        public static void PaySuccessNotify(object costDiamond, object getDiamond)
        {
            statistics.Add(new object[] { costDiamond, getDiamond });
        }

        public static void SetChannelStatistics(int type)
        {
            statistics.Add(type);
        }

        public static void SetExtData()
        {
        }

        public static void RequestPermission(string name)
        {
        }

        public static void CopyToClipboard(string text)
        {
            clipboard = text;
        }

        public static void Exit()
        {
            _channel.Logout();
        }
    }
}
