// Stand-in for the client's LoginInfo: what the login server answered for an account: its id, its servers, its roles (one per
// server it plays on; each server's roleId is its role there) and the server it last played on.
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Login
{
    public class LoginInfo
    {
        public uint accountId;
        public uint lastServerId;
        public List<ServerInfo> serverList = new List<ServerInfo>();
        public List<RoleInfo> roleList = new List<RoleInfo>();
    }
}
