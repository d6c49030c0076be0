/*
 * Patches ServerListPanel in three places. Before the wrapped CreateRoleList, roles are reordered
 * by their server's area and then by server id, both descending. In the login scene, a server
 * click asks for confirmation, stores the chosen server and account through serverId and
 * accountId, and then logs out through the channel. Init records the current server as the last
 * server. Both stored values live as boxed objects in HotfixGeneralPreparation.keyValues.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ServerListPanel))]
    class HotServerListPanel
    {
        private static wxb.Hotfix __Hotfix_OnServerItemClick;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_CreateRoleList;

        /// <summary>
        /// 服务器列表，选中的区服ID
        /// </summary>
        public static uint serverId
        {
            get
            {
                object outValue;
                // The getter returns the stored value only when the key exists and holds a boxed
                // uint. A missing key or any other type yields 0.
                if (HotfixGeneralPreparation.keyValues.TryGetValue("serverId_sc", out outValue) == true && outValue is uint)
                {
                    return (uint)outValue;
                }
                return 0;
            }
            set
            {
                HotfixGeneralPreparation.keyValues["serverId_sc"] = value;
            }
        }
        /// <summary>
        /// 重置密码，帐号ID
        /// </summary>
        public static uint accountId
        {
            get
            {
                object outValue;
                // Same rule as serverId, under the key accountId_sc.
                if (HotfixGeneralPreparation.keyValues.TryGetValue("accountId_sc", out outValue) == true && outValue is uint)
                {
                    return (uint)outValue;
                }
                return 0;
            }
            set
            {
                HotfixGeneralPreparation.keyValues["accountId_sc"] = value;
            }
        }

        #region 角色列表顺序调整

        /// <summary>
        /// Pairs a role with its server so the comparer can read the area and id.
        /// </summary>
        public class RoleInfoSortInfo
        {
            public RoleInfo roleInfo;
            public ServerInfo serverInfo;
        }

        /// <summary>
        /// 角色列表排序
        /// </summary>
        /// <param name="roleInfo"></param>
        /// <param name="serverList"></param>
        [ReplaceFunction]
        public static void CreateRoleList(ServerListPanel panel, List<RoleInfo> roleInfo, List<ServerInfo> serverList)
        {
            // A null roleInfo is passed through unchanged. Otherwise serverList must be non-null,
            // and roles whose serverId has no matching server are dropped.
            if (roleInfo != null)
            {
                List<RoleInfoSortInfo> sortInfos = new List<RoleInfoSortInfo>();
                for (int i = 0; i < roleInfo.Count; i++)
                {
                    ServerInfo sInfo = serverList.Find(p => p.id == roleInfo[i].serverId);
                    if (sInfo != null)
                    {
                        sortInfos.Add(new RoleInfoSortInfo() { roleInfo = roleInfo[i], serverInfo = sInfo });
                    }
                }
                sortInfos.Sort(RoleInfoSort);

                // A new list replaces the local reference, so the caller's list is neither
                // reordered nor trimmed.
                roleInfo = new List<RoleInfo>();
                for (int i = 0; i < sortInfos.Count; i++)
                {
                    roleInfo.Add(sortInfos[i].roleInfo);
                }
            }
            __Hotfix_CreateRoleList.Invoke(panel, roleInfo, serverList);
        }

        /// <summary>
        /// 角色排序
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static int RoleInfoSort(RoleInfoSortInfo x, RoleInfoSortInfo y)
        {
            // Sorts higher areas first, then higher server ids. For example, (area 1, id 5), (2,
            // 3), (2, 7) becomes (2, 7), (2, 3), (1, 5). List.Sort does not keep the order of
            // ties.
            if (x.serverInfo.area < y.serverInfo.area)
            {
                return 1;
            }
            else if (x.serverInfo.area > y.serverInfo.area)
            {
                return -1;
            }
            else
            {
                if (x.serverInfo.id < y.serverInfo.id)
                {
                    return 1;
                }
                else if (x.serverInfo.id > y.serverInfo.id)
                {
                    return -1;
                }
                return 0;
            }
        }
        #endregion



        /// <summary>
        /// 区服推荐的区服点击不做操作
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="go"></param>
        [ReplaceFunction]
        static void OnServerItemClick(ServerListPanel panel, GameObject go)
        {
            // Outside the login scene, the wrapped handler runs unchanged.
            if (SceneManager.currentType != (int)SceneType.Login)
            {
                __Hotfix_OnServerItemClick.Invoke(panel, go);
                return;
            }

            if (LoginManager.loginInfo == null)
            {
                return;
            }

            ServerInfoItem item = go.GetComponent<ServerInfoItem>();
            // Clicking the server already in use does nothing.
            if (item.serverInfo.id == UserManager.serverId)
            {
                return;
            }
            // Closed registration blocks the switch only when the player has no role on that
            // server.
            if (item.serverInfo.isCloseRecord == true && item.serverInfo.roleId == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("该区服已关闭注册，请选择其他区服！"), 1);
                return;
            }
            if (item.serverInfo.isMaintain == true)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("服务器维护中，请选择其他区服！"), 1);
                return;
            }
            // Only after confirmation are the server and account ids saved and the channel logout
            // run.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format("是否确认要切换至服务器{0}？",
                item.serverInfo.fullName), q =>
                {
                    serverId = item.serverInfo.id;
                    accountId = LoginManager.loginInfo.accountId;
                    ChannelManager.Logout();
                }, null, null, null);
        }

        [ReplaceFunction]
        public static void Init(ServerListPanel panel, object obj = null, bool isResume = false)
        {
            // In the login scene, the last server id is set to the current server before the
            // wrapped Init reads the login info.
            if (SceneManager.currentType == (int)SceneType.Login)
            {
                LoginManager.loginInfo.lastServerId = UserManager.serverId;
            }
            __Hotfix_Init.Invoke(panel, obj, isResume);
        }
    }
}
