/*
 * Drives one rank tab in a tab list, with an optional grid of server sub-tabs beneath it. Init
 * sets the label from the rank type and, for types 28 and 34, builds the parallel Server and
 * tabNames lists from the server groups, with one entry per group that has a usable server.
 * SetSelect swaps the normal and selected sprites. When the tab is selected, it fills the grid
 * from a pool of RankSystemRankTabSubItem clones made from the mounted prefab. A click on the tab
 * goes out through OnItemClick, and a sub-tab click updates curServerid and raises
 * OnChangeServerId.
 */
namespace Dalnoro.Module
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Dalnoro.App.Login;
    using Dalnoro.App.AncientWars;
    using Dalnoro.App.Notify;
    using Dalnoro.App.Rank;
    using Dalnoro.App.UI;
    using Dalnoro.App.User;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;

    internal class RankSystemRankTabItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised with this tab when its root is clicked; the owner decides the selection.
        /// </summary>
        public Action<RankSystemRankTabItem> OnItemClick;
        /// <summary>
        /// Raised with the new server id whenever a different sub-tab is picked.
        /// </summary>
        public Action<uint> OnChangeServerId;
        private UnityEngine.GameObject normalGo;
        private UILabel normalLabel;
        private UnityEngine.GameObject selectGo;
        private UILabel selectLabel;
        private UnityEngine.GameObject redRoot;

        private NotifyRoundTip red;
        public uint rankType;
        /// <summary>
        /// Server that the sub-tabs mark as selected. It is set in Init and on each sub-tab click.
        /// </summary>
        public uint curServerid;
        private List<string> tabNames;
        /// <summary>
        /// Server ids for the sub-tabs, parallel to tabNames. It is null for types without
        /// sub-tabs, which keeps the grid hidden.
        /// </summary>
        private List<uint> Server;

        /// <summary>
        /// Pool of created sub-tab items. It grows when needed and is never shrunk; surplus items
        /// are only hidden.
        /// </summary>
        private List<RankSystemRankTabSubItem> tabList = new List<RankSystemRankTabSubItem>();

        private UIGrid grid;

        private UnityEngine.GameObject prefab;
        private RankSystemRankTabSubItem curSelect;
        private float interval ;

        public int index;

        public UIWidget widget;

        private RSRanksData _data;

        private UnityEngine.Transform root;


        /// <summary>
        /// Type of the bound RSRanksData, or 0 before Init.
        /// </summary>
        public int showType
        {
            get
            {
                if(_data!=null)
                {
                    return _data.type;
                }
                return 0;
            }
        }

        /// <summary>
        /// Extra height taken by the sub-tab grid, computed as cellHeight times the server count
        /// plus interval. For example, 3 servers at cellHeight 40 give 120 plus interval, and no
        /// servers give interval alone.
        /// </summary>
        public float addHeight
        {
            get
            {
                var count = Server == null ? 0 : Server.Count;
                return grid.cellHeight * count + interval;
            }
        }

        public override void Awake()
        {
            root=transform.Find("Item");
            normalGo = root.Find("NormalSprite").gameObject;
            normalLabel = normalGo.transform.Find("Label").GetComponent<UILabel>();
            selectGo =  root.Find("SelectSprite").gameObject;
            selectLabel = selectGo.transform.Find("Label").GetComponent<UILabel>();
            redRoot = root.Find("RedPoint").gameObject;
            prefab = transform.GetComponent<PrefabMount>().GetGameObject("TabSubItem");
            // The mounted prefab gets a HotfixItem named after RankSystemRankTabSubItem, so every
            // clone made in SetSubTab runs that class.
            prefab.AddComponent<HotfixItem>().hotfixName = typeof(RankSystemRankTabSubItem).Name;


            grid = transform.Find("Grid").GetComponent<UIGrid>();

            widget = transform.GetComponent<UIWidget>();
        }

        public void Init(RankType type,RSRanksData data, bool select = false)
        {
            _data = data;
            // Server is cleared first, so a tab reused for another type does not keep old
            // sub-tabs.
            Server = null;
            rankType = (uint)type;
            if (rankType == 28|| rankType == 34)
            {
                var lst = TopArenaDefined.GetInstance().GetServerGroupListHasSubid();
                var myDef = TopArenaDefined.GetInstance().GetServerGroupDefByServer(UserManager.serverId);
                if (lst != null)
                {
                    // Groups are sorted by subid in ascending order, which sets the order of the
                    // sub-tabs.
                    lst.Sort((a,b) => {return (int)a.subid - (int)b.subid; });
                    Server = new List<uint>();
                    tabNames = new List<string>();
                    for (int i = 0; i < lst.Count; i++)
                    {
                        if (lst[i].servers != null && lst[i].servers.Length > 0)
                        {
                            // The first group's first server becomes the default selection. This
                            // happens only when that group has servers; otherwise curServerid
                            // keeps its earlier value.
                            if (i == 0)
                            {
                                curServerid = lst[i].servers[0];
                            }
                            // The player's own group lists the player's server and makes it the
                            // selection, overriding the default.
                            if(myDef != null && myDef.id == lst[i].id)
                            {
                                curServerid = UserManager.serverId;
                                Server.Add(UserManager.serverId);
                                tabNames.Add(string.Format(LangDefined.GetText("第{0}赛区"), lst[i].subid));
                            }
                            else
                            {
                                // Other groups use a server that has server info. Groups with none
                                // are left out, so Server can be shorter than the group list.
                                var validServeid = GetValidServer(lst[i].servers);
                                if (validServeid > 0)
                                {
                                    Server.Add(validServeid);
                                    tabNames.Add(string.Format(LangDefined.GetText("第{0}赛区"), lst[i].subid));
                                }
                            }
                           
                        }
                    }
                }
            }

            string name = null;
            // Data type 4 takes the tab name from AncientWarsRankManager, and all other types take
            // it from RankSystemHelper.
            if (_data.type == 4)
            {
                name = AncientWarsRankManager.TypeToName(rankType);
            }
            else
            {
                name = RankSystemHelper.TypeToName(rankType);
            }

            normalLabel.text = name;
            selectLabel.text = name;

            SetSelect(select);
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(root).onClick -= OnClick;

            for (int i = 0; i < tabList.Count; i++)
            {
                tabList[i].OnItemClick -= OnSubTabClick;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(root).onClick += OnClick;

            for (int i = 0; i < tabList.Count; i++)
            {
                // Removing the handler before adding it keeps one handler per sub-tab, even when
                // SetSubTab has already subscribed it.
                tabList[i].OnItemClick -= OnSubTabClick;
                tabList[i].OnItemClick += OnSubTabClick;
            }
        }


        void OnClick(GameObject go)
        {
            OnItemClick?.Invoke(this);
        }

        void OnSubTabClick(RankSystemRankTabSubItem item)
        {
            // Clicking the current sub-tab does nothing, so OnChangeServerId fires only on a real
            // change.
            if (item == curSelect)
            {
                return;
            }
            curSelect?.SetSelect(false);
            curSelect = item;
            curServerid = item.serverid;
            item.SetSelect(true);
            OnChangeServerId?.Invoke(curServerid);
        }

        public void SetSelect(bool select)
        {
            normalGo.SetActive(!select);
            selectGo.SetActive(select);
            SetSubTab(select);
        }

        public override void Start()
        {
        }

        private void AddRedPoint(GameObject go, int type,uint rankType)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.type = type;
            if (red == null)
            {
                UIManager.ShowWidget("NotifyRoundTip", type.ToString() + this.gameObject.GetInstanceID().ToString(),
                    new object[] { rankType, info }, "c", 0f, 0f);
                var tipTran = go.transform.Find("NotifyRoundTip(Clone)");
                if (tipTran != null)
                {
                    red = tipTran.GetComponent<NotifyRoundTip>();
                }
            }
            else
            {
                red.Init(new object[] { rankType, info });
            }
        }

        private void SetSubTab(bool select)
        {
            if(Server == null)
            {
                grid.gameObject.SetActive(false);
                return;
            }

            grid.gameObject.SetActive(select);
           
            if (select)
            {
                int i = 0;

                // Pooled items are reused by index, and new ones are cloned only when the pool is
                // short. For example, 2 pooled items and 3 servers create one more item.
                for (; i < Server.Count; i++)
                {
                    RankSystemRankTabSubItem item = null;
                    if (i < tabList.Count)
                    {
                        item = tabList[i];
                    }
                    else
                    {
                        item = NGUITools.AddChild(grid.transform, prefab).GetComponent<HotfixItem>().InitAwake().panel as RankSystemRankTabSubItem;
                        tabList.Add(item);
                    }
                    item.gameObject.SetActive(true);
                    item.OnItemClick -= OnSubTabClick;
                    item.OnItemClick += OnSubTabClick;
                    // The sub-tab matching curServerid is selected and becomes curSelect, so a
                    // later click can deselect it.
                    if (Server[i] == curServerid)
                    {
                        item.Init(Server[i], tabNames[i], true);
                        curSelect = item;
                    }
                    else
                    {
                        item.Init(Server[i], tabNames[i], false);
                    }
                }

                // Pool items beyond the server count are hidden, and then the grid is repositioned
                // to lay out the visible ones.
                for (; i < tabList.Count; i++)
                {
                    tabList[i].gameObject.SetActive(false);
                }
                grid.Reposition();
            }
        }

        /// <summary>
        /// Returns the last server in the array for which LoginManager.GetServerInfo is not null,
        /// or 0 if there is none. For example, [5, 7, 9] with info only for 5 and 7 returns 7.
        /// </summary>
        uint GetValidServer(uint[] servers)
        {
            uint res = 0;
            if(servers != null && servers.Length > 0)
            {
                for(int i=0;i<servers.Length;i++)
                {
                    var def = LoginManager.GetServerInfo(servers[i]);
                    if(def != null)
                    {
                        res = servers[i];
                    }
                }
            }
            return res;
        }
    }
}
