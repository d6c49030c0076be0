// Stand-in for the client's LoginManager: the account and server list the login gave it.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Login
{
    public static class LoginManager
    {
        public static Action OnComplete;
        public static LoginInfo loginInfo;
        public static string account;

        public static ServerInfo GetServerInfo(uint serverId, List<ServerInfo> list = null)
        {
            List<ServerInfo> servers = list ?? loginInfo?.serverList;
            return servers?.Find(p => p.id == serverId);
        }

        public static string GetServerName(uint serverId)
        {
            ServerInfo info = GetServerInfo(serverId);
            return info != null ? info.name : serverId.ToString();
        }

        public static string GetAreaShow(uint serverId)
        {
            return GetServerName(serverId);
        }

        public static void DispatchComplete()
        {
            OnComplete?.Invoke();
        }
    }
}
