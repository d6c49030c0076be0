/*
 * Lists team arena fight records one member at a time, with one tab per member along a tab bar.
 * Init asks the arena handler for record data, reads the team members in default order, labels the
 * tabs and selects the first tab. A tab change and the arrival of record data, both subscribed
 * only while enabled, each call Refresh. Refresh filters all records down to those whose userid
 * matches the selected tab's member and rebuilds the loop list of NewTeamArenaRecordItem rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class NewTeamArenaRecordPanel : IGameHotFixPanelInterface
    {
        private GameObject _itemPrefab;
        private GameObject _tabPrefab;

        private TabBar tabBar;
        private UIGrid tabGrid;
        private UIScrollView tabSV;
        private HotfixCurrencyLoopScrollView recordSV;

        /// <summary>
        /// The selected tab's member user id, or 0 when there is no tab bar, no selection, or the
        /// tab lies past the member list; with three members, tab 3 yields 0 and so lists records
        /// whose userid is 0.
        /// </summary>
        private uint curUserId
        {
            get
            {
                uint id = 0;
                if (tabBar != null && tabBar.SelectIndex >= 0 && tabBar.SelectIndex < members.Count)
                {
                    id = members[tabBar.SelectIndex].userId;
                }

                return id;
            }
        }

        private List<FriendTeamMemberInfo> members;

        public override void Awake()
        {
            var prefabMount = transform.GetComponent<PrefabMount>();
            _itemPrefab = prefabMount.GetGameObject("RecordItem");
            _tabPrefab = prefabMount.GetGameObject("TabItem");
            _itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = nameof(NewTeamArenaRecordItem);

            recordSV = transform.Find("RecordSV").AddComponent<HotfixCurrencyLoopScrollView>();
            var recordGrid = recordSV.transform.Find("Grid").GetComponent<UIGrid>();
            recordSV.ConfigScrollView(_itemPrefab, ArrangeDirection.Down, recordGrid.cellWidth, recordGrid.cellHeight, 0f, 1, false);

            tabSV = transform.Find("TabSV").GetComponent<UIScrollView>();
            tabGrid = transform.Find("TabSV/Grid").GetComponent<UIGrid>();
            tabBar = transform.Find("TabSV/Grid").AddComponent<TabBar>();
            tabBar.Initialize(0);

            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The request is only sent here; the tab selection below may draw with whatever
            // records the handler already holds, and OnRecordDataBack redraws when the response
            // comes.
            HotfixArenaManager.newTeamArenaHandler.ReqRecordData();

            members = HotfixArenaManager.newTeamArenaHandler.GetMembers(NewTeamArenaSortType.Default);
            SetTabBar();
            // SelectIndex is set to 0 with forcedSelect raised just for that assignment and
            // lowered right after.
            tabBar.forcedSelect = true;
            tabBar.SelectIndex = 0;
            tabBar.forcedSelect = false;
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnEnable()
        {
            tabBar.OnSelectChanged += TabBar_OnSelectChanged;

            HotfixArenaManager.newTeamArenaHandler.OnRecordDataBack += OnRecordDataBack;
        }

        private void OnRecordDataBack(IList<NewTeamArenaRecordInfo> list)
        {
            Refresh();
        }

        private void TabBar_OnSelectChanged(int index)
        {
            Refresh();
        }

        public override void OnDisable()
        {
            tabBar.OnSelectChanged -= TabBar_OnSelectChanged;

            HotfixArenaManager.newTeamArenaHandler.OnRecordDataBack -= OnRecordDataBack;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {

        }

        private void Refresh()
        {
            var infos = HotfixArenaManager.newTeamArenaHandler.GetRecordInfos();

            // A null record source leaves myRecords null, and RefreshList then clears the view with an
            // empty list.
            List<NewTeamArenaRecordInfo> myRecords = null;
            if (infos != null)
            {
                // FindAll reads curUserId for every record, so the filter follows the tab selected
                // at the time of the call.
                myRecords = infos.FindAll(i =>
                {
                    return curUserId == i.userid;
                });
            }

            RefreshList(myRecords, recordSV);
        }

        /// <summary>
        /// Unlike the rank panel, a null source still yields an empty list here, so the view is
        /// always initialised with a list.
        /// </summary>
        private void RefreshList<T>(IList<T> infos, HotfixCurrencyLoopScrollView sv, int index = -1)
        {
            var loopInfos = new List<HotfixCurrencyLoopBaseInfo>();
            if (infos != null)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    var c = new HotfixCurrencyLoopBaseInfo();
                    c.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                    c.hotfixExtendedDict["Info"] = infos[i];
                    loopInfos.Add(c);
                }
            }

            sv.Init(loopInfos);
        }

        /// <summary>
        /// Each tab within the member count shows that member's nickname, and any extra tabs show
        /// the localized text for a fixed key; a null member list returns before any label is
        /// changed.
        /// </summary>
        private void SetTabBar()
        {
            if (members == null)
            {
                return;
            }

            for (int i = 0; i < tabBar.items.Count; i++)
            {
                if (i < members.Count)
                {
                    tabBar.items[i].target.transform.Find("Label").GetComponent<UILabel>().text = members[i].Nickname;
                }
                else
                {
                    tabBar.items[i].target.transform.Find("Label").GetComponent<UILabel>().text = LangDefined.GetText("防守记录");
                }
            }
        }
    }
}
