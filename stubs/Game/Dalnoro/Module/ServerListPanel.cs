// Stand-in for the client's ServerListPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, CreateRoleList (drawing the server and role lists; src reads nothing they set); OnServerItemClick
// (the client's switching of server from inside the game; src's patch reads nothing after it).
using System.Collections.Generic;
using Dalnoro.App.Login;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ServerListPanel : BasePanel
    {
        public void CreateRoleList(List<RoleInfo> roleInfo, List<ServerInfo> serverList)
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnServerItemClick(GameObject go)
        {
        }
    }
}
