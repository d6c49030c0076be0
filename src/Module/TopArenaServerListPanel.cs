/*
 * Lists every server in the same arena zone as a given server. Init takes the server id from obj,
 * or the player's own server if obj is null, and finds that server's group definition. It sorts
 * the group's server ids, turns each into a full name through LoginManager, and feeds the rows to
 * a loop view drawn by TopArenaServerListItem. The title names the zone number when the group has
 * one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Login;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;


namespace Dalnoro.Module
{
    class TopArenaServerListPanel : IGameHotFixPanelInterface
    {
        UILabel title;
        HotfixCurrencyLoopScrollView sv;
        UIGrid grid;

        public override void Awake()
        {
            var mount = this.transform.GetComponent<PrefabMount>();
            // The row prefab is stored in the mount under the row class's type name.
            var itemPrefab = mount.GetGameObject(typeof(TopArenaServerListItem).Name);
            var com = itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>();
            com.hotfixName = typeof(TopArenaServerListItem).Name;
            com.InitAwake();
            this.title = this.transform.Find("Title/TitleLabel").GetComponent<UILabel>();
            this.grid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            this.sv = this.transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            // The number of columns comes from the grid's maxPerLine, not a fixed value.
            this.sv.ConfigScrollView(itemPrefab, ArrangeDirection.Vertical, this.grid.cellWidth, this.grid.cellHeight, 0f, this.grid.maxPerLine, false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            uint myServerId = UserManager.serverId;
            if (obj != null)
            {
                // obj must be a boxed uint; unboxing any other type, even another integer type,
                // throws InvalidCastException.
                myServerId = (uint)obj;
            }
            List<HotfixCurrencyLoopBaseInfo> tSource = null;
            var group = TopArenaDefined.GetInstance().GetServerGroupDefByServer(myServerId);
            var title = LangDefined.GetText("当前赛区区服");
            if (group != null && group.servers != null)
            {
                // Only a positive subid gives the numbered title, with subid filling its {0}
                // placeholder; otherwise the generic title text from the first lookup is kept.
                if (group.subid > 0)
                {
                    title = string.Format(LangDefined.GetText("第{0}赛区区服"), group.subid);
                }
                tSource = new List<HotfixCurrencyLoopBaseInfo>();
                // Sorts a copy, so the group's own servers collection is not reordered. Example:
                // ids {12, 3, 7} are listed as 3, 7, 12.
                var serverIds = new List<uint>(group.servers);
                serverIds.Sort();
                for (int i = 0; i < serverIds.Count; i++)
                {
                    var serverInfo = LoginManager.GetServerInfo(serverIds[i], null);
                    // Ids that LoginManager cannot resolve are skipped, so the list can have fewer
                    // rows than the group has servers.
                    if (serverInfo != null)
                    {
                        var item = new HotfixCurrencyLoopBaseInfo();
                        item.hotfixExtendedDict = new Dictionary<string, object>();
                        item.hotfixExtendedDict.Add("Server", serverInfo.fullName);
                        tSource.Add(item);
                    }
                }
            }
            this.title.text = title;
            // tSource is still null when no group or server list was found, and the view is then
            // initialised with null.
            this.sv.Init(tSource, -1, false);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
