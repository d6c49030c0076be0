/*
 * Shows a ranking list for one rank type at a time. A column of tabs on the left picks the rank
 * type, and for some types a server, while one of five result groups on the right shows the
 * entries. Init unpacks the rank type and RSRanksData, builds and lays out the tabs, then calls
 * TryRefresh, which either draws cached data at once or sends a request through one of four
 * managers. The list-back events subscribed in OnEnable call RefreshRankInfo later, which reads
 * the same source and lets RefreshSV show one group. rankType, curServerid and historyIndex key
 * both the lookup and the filtering of replies, so they must be set before TryRefresh runs.
 */
using System.Collections.Generic;
using System.Linq;

using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Notify;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    class RankSystemRankSubPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Rank type being shown, kept as a uint and compared against RankType values; set by Init
        /// and by tab selection.
        /// </summary>
        private uint rankType;
        /// <summary>
        /// Server used to key the championship and cross-server survive lists; TryRefresh uses the
        /// server-keyed path only when this is nonzero.
        /// </summary>
        private uint curServerid;

        /// <summary>
        /// Position in the history tab, turned into a request key by
        /// RankSystemHistoryTab.GetPastEncodeTime for the Taixu mine type; reset to 0 whenever the
        /// history tab is shown.
        /// </summary>
        private int historyIndex;

        /// <summary>
        /// Supplies the tab list (rankTypes), the data source switch (type 4 selects
        /// AncientWarsRankManager) and the entrance index used to choose between group1 and group2.
        /// </summary>
        private App.Rank.RSRanksData data;

        private UnityEngine.GameObject tabItemPrefab;
        private global::UIScrollView tabSV;
        private global::UIGrid tabGrid;
        /// <summary>
        /// Tab currently expanded; its index and addHeight drive every tab position change.
        /// </summary>
        private RankSystemRankTabItem curSelect;

        /// <summary>
        /// Red-point widget, created on the first AddRedPoint call and re-initialised on later
        /// ones.
        /// </summary>
        private NotifyRoundTip red;
        private UnityEngine.GameObject rankAwardBtn;
        private UnityEngine.GameObject topArenaBtn;
        private UnityEngine.GameObject redRoot;

        private RankSystemRankSubGroup1 group1;
        private RankSystemRankSubGroup2 group2;
        private RankSystemRankSubGroup3 group3;
        private RankSystemRankSubGroup4 group4;
        private RankSystemRankSubGroupTaixuMine groupTaixu;
        private RankSystemHistoryTab historyTab;

        /// <summary>
        /// Tab items are reused across Init calls; surplus ones are hidden, not destroyed.
        /// </summary>
        private List<RankSystemRankTabItem> tabList = new List<RankSystemRankTabItem>();
        /// <summary>
        /// Holds all five groups so RefreshSV can show exactly one and hide the rest.
        /// </summary>
        private List<RankSystemRankSubGroupBase> groups = new List<RankSystemRankSubGroupBase>();
        public override void Awake()
        {
            // Each item prefab gets a HotfixCurrencyLoopBaseItem naming the hotfix class that
            // drives it. Groups 1 to 3 share the plain rank item, group4 uses the team item, and
            // the Taixu group uses its own item under the Group5 node.
            var mount = gameObject.GetComponent<PrefabMount>();

            var rankItemGo = mount.GetGameObject("RankItem");
            rankItemGo.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(RankSystemRankSubItem).Name;
            var teamRankItemGo = mount.GetGameObject("TeamRankItem");
            teamRankItemGo.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(RankSystemRankSubItem4).Name;
            var taixuMineItemGo = mount.GetGameObject("RankItemTaixuMine");
            taixuMineItemGo.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(RankSystemRankSubItemTaixuMine).Name;

            group1 = new RankSystemRankSubGroup1();
            group2 = new RankSystemRankSubGroup2();
            group3 = new RankSystemRankSubGroup3();
            group4 = new RankSystemRankSubGroup4();
            groupTaixu = new RankSystemRankSubGroupTaixuMine();

            group1.prefab = rankItemGo;
            group2.prefab = rankItemGo;
            group3.prefab = rankItemGo;
            group4.prefab = teamRankItemGo;
            groupTaixu.prefab = taixuMineItemGo;

            group1.Awake(transform.Find("Right/Group1"));
            group2.Awake(transform.Find("Right/Group2"));
            group3.Awake(transform.Find("Right/Group3"));
            group4.Awake(transform.Find("Right/Group4"));
            groupTaixu.Awake(transform.Find("Right/Group5"));

            groups.Add(group1);
            groups.Add(group2);
            groups.Add(group3);
            groups.Add(group4);
            groups.Add(groupTaixu);
            maskClickClose = false;

            tabItemPrefab = mount.GetGameObject("TabItem");
            tabItemPrefab.AddComponent<HotfixItem>().hotfixName = typeof(RankSystemRankTabItem).Name;

            tabSV = transform.Find("Left/TabsSV").GetComponent<global::UIScrollView>();
            tabGrid = tabSV.transform.Find("Grid").GetComponent<global::UIGrid>();
            // The grid is disabled so it does not lay the tabs out itself; RefreshTabBar and
            // OnSelectTab set tab positions by hand.
            tabGrid.enabled = false;
            tabSV.GetComponent<global::UIPanel>().addOrder = 3;
            rankAwardBtn = transform.Find("RankAwardBtn").gameObject;
            topArenaBtn = transform.Find("TopArenaBtn").gameObject;
            redRoot = rankAwardBtn.transform.Find("RedPoint").gameObject;

            // Picking a history entry routes back into ChooseHistoryCallabck, which reloads the
            // list for that time slot.
            historyTab = HotfixUIUtil.AddHotfixItemComponent<RankSystemHistoryTab>(transform.Find("TimeChoose"));
            historyTab.ChooseIndexEvent = ChooseHistoryCallabck;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The server id is cleared on every Init, and only the two server-keyed types start
            // from the player's own server.
            curServerid = 0;
            if (obj != null && obj is object[])
            {
                // Expects object[] { rankType, RSRanksData }; element 0 must be a boxed uint,
                // since unboxing another numeric type throws InvalidCastException.
                var cellObj = obj as object[];
                rankType = (uint)cellObj[0];
                if (rankType == (uint)RankType.RankChampionship || rankType == (uint)RankType.TopArenaCrossServerSurviceRank)
                {
                    curServerid = UserManager.serverId;
                }
                data = cellObj[1] as App.Rank.RSRanksData;
                // Order matters: InitTabBar sets curSelect, which RefreshTabBar reads, and
                // TryRefresh needs rankType and data in place.
                InitTabBar();
                RefreshTabBar();
                TryRefresh();
            }

            RefreshHistoryTabShow();
        }

        public void RefreshHistoryTabShow()
        {
            // The history selector is hidden by default and shown only for the Taixu mine type,
            // and each showing starts again from index 0.
            historyTab.gameObject.SetActive(false);
            if (rankType == (uint)RankType.RankTaixuMineActivate)
            {
                historyIndex = 0;
                historyTab.gameObject.SetActive(true);
                historyTab.Init();
                historyTab.SetIndex(historyIndex, true);
            }
        }

        private void TryRefresh()
        {
            // Sources are tried in a fixed order: server-keyed types, the Taixu mine type keyed by
            // encoded time, AncientWars when data.type is 4, then the generic RankManager. Each
            // branch draws cached data at once or requests it and waits for the matching event.
            // With curServerid 0 a server-keyed type falls through to the later branches.
            if (curServerid != 0)
            {
                if (rankType == (uint)RankType.RankChampionship || rankType == (uint)RankType.TopArenaCrossServerSurviceRank)
                {
                    if (HotRankManager.HasRankListData((RankType)rankType, curServerid))
                    {
                        RefreshRankInfo();
                        return;
                    }
                    HotRankManager.RequestRankList((RankType)rankType, curServerid);
                    return;
                }
            }
            if (rankType == (uint)RankType.RankTaixuMineActivate)
            {
                if (HotfixRankManager.HasRankListData((RankType)rankType, RankSystemHistoryTab.GetPastEncodeTime(historyIndex)))
                {
                    RefreshRankInfo();
                    return;
                }
                HotfixRankManager.RequestRankList((RankType)rankType, RankSystemHistoryTab.GetPastEncodeTime(historyIndex));
                return;

            }

            if (data.type == 4)
            {
                if (App.AncientWars.AncientWarsRankManager.HasRankListData(rankType))
                {
                    RefreshRankInfo();
                    return;
                }
                // AncientWars requests take a list of type infos; when GetTypeInfo returns null
                // nothing is requested and the groups keep their current contents.
                var typeInfo = App.AncientWars.AncientWarsRankManager.GetTypeInfo(rankType);
                if (typeInfo != null)
                {
                    List<App.AncientWars.AncientWarsRankType> requestTypes = new List<App.AncientWars.AncientWarsRankType>();
                    requestTypes.Add(typeInfo);
                    App.AncientWars.AncientWarsRankManager.RequestRankList(requestTypes);
                }
            }
            else
            {
                if (App.Rank.RankManager.HasRankListData((RankType)rankType))
                {
                    RefreshRankInfo();
                    return;
                }
                App.Rank.RankManager.RequestRankList((RankType)rankType);
            }
        }
        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors the subscriptions made in OnEnable. The tab click and server-change handlers
            // are attached in InitTabBar, so they return only when Init runs again.
            App.Rank.RankManager.OnRankListBack -= RankManager_OnRankListBack;
            HotRankManager.OnRankListBackByServerId -= OnRankListBackByServerId;
            App.Rank.RankSystemManager.OnLikePush -= OnLikePush;
            HotfixRankManager.OnRankListBack -= OnRankListBackWithExParm;

            UIEventListener.Get(rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UIEventListener.Get(topArenaBtn).onClick -= OnClickTopArenaBtn;
            for (int i = 0; i < tabList.Count; i++)
            {
                tabList[i].OnItemClick -= OnSelectTab;
                tabList[i].OnChangeServerId -= OnChangeServerId;
            }
        }

        private void OnRankListBackWithExParm(HotfixRankList obj)
        {
            // Both the type and the encoded time slot must match, so a reply for a different
            // history index does not redraw the list.
            if ((uint)obj.info.Type == rankType && obj.exParm == RankSystemHistoryTab.GetPastEncodeTime(historyIndex))
            {
                RefreshRankInfo();
            }
        }

        public override void OnEnable()
        {
            App.Rank.RankManager.OnRankListBack += RankManager_OnRankListBack;
            HotRankManager.OnRankListBackByServerId += OnRankListBackByServerId;
            HotfixRankManager.OnRankListBack += OnRankListBackWithExParm;
            App.Rank.RankSystemManager.OnLikePush += OnLikePush;
            UIEventListener.Get(rankAwardBtn).onClick += OnClickRankAwardBtn;
            UIEventListener.Get(topArenaBtn).onClick += OnClickTopArenaBtn;
        }

        private void OnSelectTab(RankSystemRankTabItem item)
        {
            uint type = item.rankType;
            // Nothing changes unless RankSystemHelper.CheckRankType accepts the tab's type;
            // clicking the selected tab again is ignored.
            if (RankSystemHelper.CheckRankType(type, true, item.showType))
            {
                if (item == curSelect) return;
                rankType = type;
                curSelect?.SetSelect(false);
                item.SetSelect(true);
                // Only the selected tab is expanded by its addHeight, so moving the selection
                // shifts the tabs between the old and new positions. Going from index 1 (addHeight
                // 40) down to index 3 (addHeight 60) moves tabs 2 and 3 up by 40 and tabs 4 onward
                // down by 60 - 40 = 20.
                if (item.index > curSelect.index)
                {
                    var top = curSelect.addHeight;
                    var bottom = item.addHeight - top;
                    for (int i = (curSelect.index + 1); i < tabList.Count; i++)
                    {
                        if (i <= item.index)
                        {
                            tabList[i].transform.localPosition += new UnityEngine.Vector3(0, top, 0);
                        }
                        else
                        {
                            tabList[i].transform.localPosition -= new UnityEngine.Vector3(0, bottom, 0);
                        }
                    }
                }
                else
                {
                    // Moving upward is the mirror case: tabs after the new selection, up to the
                    // old one, move down by the new addHeight. Tabs after the old one move up by
                    // old addHeight minus new addHeight.
                    var top = item.addHeight;
                    var bottom = curSelect.addHeight - top;
                    for (int i = (item.index + 1); i < tabList.Count; i++)
                    {
                        if (i <= curSelect.index)
                        {
                            tabList[i].transform.localPosition -= new UnityEngine.Vector3(0, top, 0);
                        }
                        else
                        {
                            tabList[i].transform.localPosition += new UnityEngine.Vector3(0, bottom, 0);
                        }

                    }
                }
                curSelect = item;
                // The server id comes from the tab before TryRefresh so the request uses the tab's
                // server.
                curServerid = item.curServerid;
                // Keeps the resized tab column inside the scroll panel's clip area.
                tabSV.panel.ConstrainTargetToBounds(tabGrid.transform, true);
                TryRefresh();
                RefreshHistoryTabShow();
            }
        }

        private void SetItemInTabSV(global::UIScrollView sv, global::UIWidget widget)
        {
            UnityEngine.Vector3 panelMax = sv.panel.worldCorners[0];
            UnityEngine.Vector3 panelMin = sv.panel.worldCorners[2];
            UnityEngine.Vector3 flagMax = widget.worldCorners[0];
            UnityEngine.Vector3 flagMin = widget.worldCorners[2];

            var deltaMax = panelMin.y - flagMin.y;
            var deltaMin = panelMax.y - flagMax.y;

            if (deltaMax < 0)
            {
                var pos = sv.panel.transform.localPosition;
                pos.y += deltaMax * 360;
                sv.panel.transform.localPosition = pos;
                var clip = sv.panel.clipOffset;
                clip.y -= deltaMax * 360f;
                sv.panel.clipOffset = clip;
                return;
            }
        }

        public void ChooseHistoryCallabck(int index)
        {
            // The history index must be stored before TryRefresh, because the Taixu request key
            // and the reply filter both read it.
            historyIndex = index;
            TryRefresh();
        }

        private void OnChangeServerId(uint id)
        {
            // A server change from a tab reloads the list for the same rank type on the new
            // server.
            curServerid = id;
            TryRefresh();
            RefreshHistoryTabShow();
        }

        private void OnRankListBackByServerId(RankType type, uint serverid)
        {
            // Both the type and the server must match, so replies for another server's list are
            // ignored.
            if ((uint)type == rankType && curServerid == serverid)
            {
                RefreshRankInfo();
            }
        }

        private void RankManager_OnRankListBack(RankType type)
        {
            if ((uint)type == rankType)
            {
                RefreshRankInfo();
            }
        }

        private void OnClickRankAwardBtn(UnityEngine.GameObject go)
        {
            // Opens the award panel for the rank type currently shown.
            UIManager.ShowModule("RankSystemRankAwardPanel", rankType);
        }

        private void OnClickTopArenaBtn(UnityEngine.GameObject go)
        {
            // Passes the selected tab's own server id, not curServerid.
            if (curSelect != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.TopArenaServerListPanel, curSelect.curServerid);
            }

        }
        private void OnLikePush(int count)
        {
        }

        public override void Start()
        {
        }

        private void InitTabBar()
        {
            // index carries over from the fill loop into the hide loop. With 5 existing tabs and 3
            // rank types, tabs 0 to 2 are reused and tabs 3 and 4 are hidden.
            int index = 0;
            if (data != null && data.rankTypes != null)
            {
                for (; index < data.rankTypes.Length; index++)
                {
                    RankSystemRankTabItem tabItem = null;
                    if (index < tabList.Count)
                    {
                        tabItem = tabList[index];
                    }
                    else
                    {
                        tabItem = NGUITools.AddChild(tabGrid.transform, tabItemPrefab).GetComponent<HotfixItem>().InitAwake().panel as RankSystemRankTabItem;
                        tabList.Add(tabItem);
                    }
                    tabItem.gameObject.SetActive(true);
                    // Removing before adding keeps a reused tab from collecting duplicate handlers
                    // across repeated Init calls.
                    tabItem.OnItemClick -= OnSelectTab;
                    tabItem.OnChangeServerId -= OnChangeServerId;
                    tabItem.OnItemClick += OnSelectTab;
                    tabItem.OnChangeServerId += OnChangeServerId;
                    tabItem.index = index;
                    // The tab whose type matches rankType becomes the expanded selection.
                    if (data.rankTypes[index] == rankType)
                    {
                        curSelect = tabItem;
                        tabItem.Init((RankType)data.rankTypes[index], data, true);
                    }
                    else
                    {
                        tabItem.Init((RankType)data.rankTypes[index], data);
                    }
                }
            }

            for (; index < tabList.Count; index++)
            {
                tabList[index].gameObject.SetActive(false);
            }
            tabSV.ResetPosition();
        }

        private void RefreshTabBar()
        {
            // ratio is the extra height of the expanded tab, and it applies only to tabs after it
            // because it is set after tab i is placed. With cellHeight 80 and tab 1 selected
            // (addHeight 40), tabs sit at y 0, -80, -200 and -280.
            var ratio = 0f;

            for (int i = 0; i < tabList.Count; i++)
            {
                tabList[i].transform.localPosition = new UnityEngine.Vector3(0, -(tabGrid.cellHeight * i + ratio), 0);
                if (curSelect.index == i)
                {
                    ratio = curSelect.addHeight;
                }
            }
            tabSV.ResetPosition();
        }

        private void RefreshRankInfo()
        {
            // The award button appears only when the rank type has a RankSystemDefined entry; the
            // top arena button appears only for the two server-keyed types.
            var def = Defined.RankSystemDefined.GetInstance().GetDefinitionByType(rankType);
            rankAwardBtn.SetActive(def != null);
            topArenaBtn.SetActive(rankType == (int)RankType.RankChampionship || rankType == (int)RankType.TopArenaCrossServerSurviceRank);

            string exParm = null;
            App.Rank.RankInfoList<App.Rank.RankInfo> rankInfo = null;
            // The source chosen here must match the one TryRefresh used, or the list read would
            // not be the one just loaded.
            if (data.type == 4)
            {
                rankInfo = App.AncientWars.AncientWarsRankManager.GetRankList<App.Rank.RankInfo>((RankType)rankType);
            }
            else if (rankType == (uint)RankType.RankTaixuMineActivate)
            {
                // For the Taixu mine type, the entry's str1 is handed to groupTaixu before it is
                // drawn.
                rankInfo = HotfixRankManager.GetList((RankType)rankType, RankSystemHistoryTab.GetPastEncodeTime(historyIndex)).info;
                exParm = HotfixRankManager.GetList((RankType)rankType, RankSystemHistoryTab.GetPastEncodeTime(historyIndex)).str1;
                groupTaixu.SetExParm(exParm);
            }
            else if (rankType == (int)RankType.RankChampionship || rankType == (uint)RankType.TopArenaCrossServerSurviceRank)
            {
                rankInfo = HotRankManager.GetRankList<App.Rank.RankInfo>((RankType)rankType, curServerid);
            }
            else
            {
                rankInfo = App.Rank.RankManager.GetRankList<App.Rank.RankInfo>((RankType)rankType);
            }
            // Marks the panel as opened for this type before refreshing the red point on the award
            // button.
            App.Rank.RankSystemManager.SetPanelOpen(rankType);
            AddRedPoint(redRoot, (int)NotifyType.RSOpenPanelGroup, rankType);
            if (rankType == (int)RankType.RankChampionship || rankType == (uint)RankType.TopArenaCrossServerSurviceRank)
            {
                // For server-keyed types, group1 is used only when viewing the player's own server
                // and its group time limit has passed. A missing server group counts as passed,
                // and every other case uses group3.
                var serverGroupDef = Defined.TopArenaDefined.GetInstance().GetServerGroupDefByServer(curServerid);
                var isOutOfTimeLimit = true;
                if (serverGroupDef != null)
                {
                    isOutOfTimeLimit = serverGroupDef.timeLimit < App.TimeDate.TimeManager.GetServerLocalDateTime();
                }

                if (curServerid == UserManager.serverId && isOutOfTimeLimit)
                {
                    RefreshSV(group1, rankInfo);
                }
                else
                {
                    RefreshSV(group3, rankInfo);
                }
            }
            else if (rankType == (uint)RankType.TopArenaCrossServerSurviveSuperPlayerPK || rankType == (uint)RankType.TopArenaCrossServerLiveSuperPlayerFinalPK)
            {
                RefreshSV(group4, rankInfo);
            }
            else if (rankType == (uint)RankType.RankTaixuMineActivate)
            {
                RefreshSV(groupTaixu, rankInfo);
            }
            else
            {
                // Other types choose the layout from the entrance: entrance type 1 uses group1,
                // and anything else uses group2.
                if (RankSystemHelper.GetTypeByEntranceType(data.index) == 1)
                {
                    RefreshSV(group1, rankInfo);
                }
                else
                {
                    RefreshSV(group2, rankInfo);
                }
            }
        }


        private void RefreshSV(RankSystemRankSubGroupBase group, App.Rank.RankInfoList<App.Rank.RankInfo> rankInfo)
        {
            // Exactly one group ends up active. Likes are disabled only while a non-zero Taixu
            // history index is shown, and canClickLike is set after Refresh.
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i] == group)
                {
                    groups[i].gameObject.SetActive(true);
                    groups[i].Refresh(rankType, curServerid, rankInfo);
                    if (rankType == (uint)RankType.RankTaixuMineActivate && historyIndex != 0)
                    {
                        groups[i].canClickLike = false;
                    }
                    else
                    {
                        groups[i].canClickLike = true;
                    }
                }
                else
                {
                    groups[i].gameObject.SetActive(false);
                }
            }
        }

        private void AddRedPoint(UnityEngine.GameObject go, int type, uint rankType)
        {
            App.Notify.NotifyInfo notifyInfo = new App.Notify.NotifyInfo();
            notifyInfo.attachObject = go;
            notifyInfo.type = type;
            // The widget key joins the notify type with this object's instance id, so each panel
            // instance gets its own tip. The tip is then found by its clone name under go; if it
            // is not found, red stays null and the next call shows it again.
            if (red == null)
            {

                UIManager.ShowWidget("NotifyRoundTip", type.ToString() + gameObject.GetInstanceID(), new object[] { rankType, notifyInfo }, "c");
                var tip = go.transform.Find("NotifyRoundTip(Clone)");
                if (tip != null)
                {
                    red = tip.GetComponent<NotifyRoundTip>();
                }
            }
            else
            {
                red.Init(new object[] { rankType, notifyInfo });
            }
        }
    }
}
