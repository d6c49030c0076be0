// Stand-in for the client's ServerListPanel: the account's servers (Init's argument, the login's LoginInfo); its parts are filled on
// Awake. Init shows an item (ServerInfoItem) per server under _serverGrid, then the roles (CreateRoleList): an item per role, for the
// server it is on, under _roleGrid, in the order given. An item's click is OnServerItemClick.
// Left empty: OnServerItemClick (the client's switching of server from inside the game; src's patch reads nothing after it).
using System.Collections.Generic;
using Dalnoro.App.Login;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ServerListPanel : BasePanel
    {
        private Transform _serverGrid;
        private Transform _roleGrid;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void CreateRoleList(List<RoleInfo> roleInfo, List<ServerInfo> serverList)
        {
            ShowItems(_roleGrid, roleInfo.ConvertAll(role => LoginManager.GetServerInfo((uint)role.serverId, serverList)));
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            LoginInfo info = (LoginInfo)obj;
            ShowItems(_serverGrid, info.serverList);
            CreateRoleList(info.roleList, info.serverList);
        }

        public void OnServerItemClick(GameObject go)
        {
        }

        // The grid's items, one (a copy of the item prefab) per server, in place of those it showed.
        private void ShowItems(Transform grid, List<ServerInfo> servers)
        {
            foreach (ServerInfoItem item in grid.GetComponentsInChildren<ServerInfoItem>(true))
            {
                DestroyImmediate(item.gameObject);
            }
            foreach (ServerInfo server in servers)
            {
                GameObject go = GameObject.CreatePlaceholder("ServerInfoItem");
                go.transform.SetParent(grid, false);
                go.AddComponent<ServerInfoItem>().Init(server);
                UIEventListener.Get(go).onClick = OnServerItemClick;
            }
        }
    }
}
