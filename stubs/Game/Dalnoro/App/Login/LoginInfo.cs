// Stand-in for the client's LoginInfo: what the login server answered for an account.
using System.Collections.Generic;

namespace Dalnoro.App.Login
{
    public class LoginInfo
    {
        public uint accountId;
        public uint lastServerId;
        public List<ServerInfo> serverList = new List<ServerInfo>();
    }
}
