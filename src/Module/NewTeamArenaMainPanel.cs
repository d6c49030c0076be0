/*
 * Runs the team arena main screen: the player's own team name, rank, score, remaining attempts and
 * member icons on the left, and a list of opponent rows on the right. Init loads the background,
 * requests the opponent list from the handler if none is cached yet, and draws everything from the
 * handler's current state. While the panel is enabled it listens to handler events: a fight-list
 * reply redraws the opponents, and a fight result or score push redraws the info labels. The
 * buttons open the rank, reward, record, help and defence-formation panels, or request a fresh
 * opponent list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.FriendTeam;
using Dalnoro.Mount;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    class NewTeamArenaMainPanel : Hotfix.IGameHotFixPanelInterface
    {
        GameObject helpBtn;

        UILabel teamLabel;
        UILabel rankLabel;
        UILabel scoreLabel;
        UILabel leftTimesLabel;
        NewTeamArenaMemberHeadIconList memberIconList;

        GameObject rankBtn;
        GameObject awardBtn;
        GameObject formationBtn;
        GameObject recordBtn;

        GameObject refreshBtn;
        UIGrid grid;
        GameObject enemyPrefab;

        /// <summary>
        /// Loads the dynamic background image into this panel each time Init runs.
        /// </summary>
        UIDynamicLoader _loader;

        /// <summary>
        /// Reads the handler from the arena manager on every access instead of caching it.
        /// </summary>
        public NewTeamArenaHandler handler { get { return HotfixArenaManager.newTeamArenaHandler; } }

        /// <summary>
        /// A pool of opponent rows that is kept for the life of the panel; it only grows, and
        /// surplus rows are hidden.
        /// </summary>
        List<NewTeamArenaFightItem> enermys = new List<NewTeamArenaFightItem>();

        public override void Awake()
        {
            _loader = this.transform.AddComponent<UIDynamicLoader>();

            helpBtn = transform.Find("Title/HelpButton").gameObject;

            // The opponent row prefab is looked up by the row class name on this object's
            // PrefabMount.
            enemyPrefab = this.gameObject.GetComponent<PrefabMount>().GetGameObject(typeof(NewTeamArenaFightItem).Name);

            teamLabel = transform.Find("Left/Info/TeamNameLabel").GetComponent<UILabel>();
            rankLabel = transform.Find("Left/Info/Rank/Num").GetComponent<UILabel>();
            scoreLabel = transform.Find("Left/Info/Score/Num").GetComponent<UILabel>();
            leftTimesLabel = transform.Find("Left/LeftTimesLabel/Num").GetComponent<UILabel>();
            rankBtn = transform.Find("Left/ButtonGrid/RankButton").gameObject;
            awardBtn = transform.Find("Left/ButtonGrid/AwardButton").gameObject;
            formationBtn = transform.Find("Left/ButtonGrid/FormationButton").gameObject;
            recordBtn = transform.Find("Left/ButtonGrid/RecordButton").gameObject;
            refreshBtn = transform.Find("FightList/RefreshButton").gameObject;
            memberIconList = transform.Find("Left/TeamHeadList").AddComponent<HotfixItem>().InitWithHotfixName(typeof(NewTeamArenaMemberHeadIconList).Name).panel as NewTeamArenaMemberHeadIconList;

            grid = transform.Find("FightList/ScrollView/Grid").GetComponent<UIGrid>();

            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _loader.Init("Dynamic/Bg", DynamicBgFixedId.ArenaMain);

            // Only asks the server when nothing is cached. The reply arrives through
            // OnFightListBack, and the draw below shows whatever list is cached now, which may be
            // empty.
            if (!handler.HasFightList())
            {
                handler.ReqFightList();
            }

            RefreshInfo();
            RefreshMembers();
            RefreshFigthSV();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(helpBtn).onClick -= OnClickHelpBtn;
            UIEventListener.Get(awardBtn).onClick -= OnClickAwardBtn;
            UIEventListener.Get(rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(formationBtn).onClick -= OnClickFormationBtn;
            UIEventListener.Get(recordBtn).onClick -= OnClickRecordBtn;
            UIEventListener.Get(refreshBtn).onClick -= OnClickRefreshBtn;
            handler.OnFightListBack -= OnFightListBack;
            handler.OnFightSuccess -= OnFightSuccess;
            handler.OnScoreChangePush -= OnScoreChangePush;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(helpBtn).onClick += OnClickHelpBtn;
            UIEventListener.Get(awardBtn).onClick += OnClickAwardBtn;
            UIEventListener.Get(rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(formationBtn).onClick += OnClickFormationBtn;
            UIEventListener.Get(recordBtn).onClick += OnClickRecordBtn;
            UIEventListener.Get(refreshBtn).onClick += OnClickRefreshBtn;
            handler.OnFightListBack += OnFightListBack;
            handler.OnFightSuccess += OnFightSuccess;
            handler.OnScoreChangePush += OnScoreChangePush;
        }

        public override void Start()
        {
        }

        void RefreshInfo()
        {
            teamLabel.text = FriendTeamManager.GetName();
            rankLabel.text = handler.GetRank().ToString();
            scoreLabel.text = handler.GetScore().ToString();
            // Shown as remaining over maximum, for example 3/5.
            leftTimesLabel.text = string.Format("{0}/{1}", handler.LeftFightTimes, handler.MaxFightTimes);
        }

        void RefreshMembers()
        {
            // The handler's member list is sorted in place by position before it is shown.
            List<FriendTeamMemberInfo> infos = handler.GetMembers(NewTeamArenaSortType.Default);//自己的阵容
            infos.Sort(NewTeamArenaTeamInfo.SortByPos);
            memberIconList.Init(infos, FriendTeamManager.GetName());
        }

        void RefreshFigthSV()
        {
            // Reuses pooled rows first and creates new ones only past the pool size. With 5 pooled
            // rows and 3 teams, rows 0 to 2 are re-initialised and rows 3 and 4 are hidden.
            IList<NewTeamArenaTeamInfo> teams = handler.fightList;
            int i = 0;
            if (teams != null)
            {
                for (; i < teams.Count; i++)
                {
                    NewTeamArenaFightItem item = null;
                    if (i < enermys.Count)
                    {
                        item = enermys[i];
                    }
                    else
                    {
                        // New rows are added under the grid from the prefab and wrapped as hotfix
                        // items, like the other hotfix items.
                        item = NGUITools.AddChild(grid.transform, enemyPrefab).AddComponent<HotfixItem>().InitWithHotfixName(typeof(NewTeamArenaFightItem).Name).panel as NewTeamArenaFightItem;
                        enermys.Add(item);
                    }

                    item.gameObject.SetActive(true);
                    item.Init(teams[i]);
                }
            }

            // Continues from where the team loop stopped, so every pooled row without a team is
            // hidden; with no list at all, every row is hidden.
            for (; i < enermys.Count; i++)
            {
                enermys[i].gameObject.SetActive(false);
            }

            // Repositions the grid so the hidden rows leave no gaps in the layout.
            grid.Reposition();
        }

        /// <summary>
        /// A won fight or a score push changes only the rank, score and attempt counts, so only the
        /// labels are redrawn and not the opponent list.
        /// </summary>
        void OnFightSuccess()
        {
            RefreshInfo();
        }

        void OnScoreChangePush()
        {
            RefreshInfo();
        }

        void OnFightListBack(IList<NewTeamArenaTeamInfo> list)
        {
            RefreshFigthSV();
        }

        void OnClickAwardBtn(GameObject go)
        {
            App.UI.UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaAwardPanel);
        }

        void OnClickRankBtn(GameObject go)
        {
            App.UI.UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaRankPanel);
        }

        void OnClickFormationBtn(GameObject go)
        {
            // Passes a bare int, which the formation panel reads as own-defence mode with no
            // opponent.
            App.UI.UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaFormationPanel, NewTeamArenaFormationPanel.SelfDefend);
        }

        void OnClickRecordBtn(GameObject go)
        {
            App.UI.UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaRecordPanel);
        }

        void OnClickRefreshBtn(GameObject go)
        {
            // The new list is drawn when OnFightListBack fires, not here.
            handler.ReqFightList();
        }

        void OnClickHelpBtn(GameObject go)
        {
            App.UI.UIManager.ShowModule("DesPanel", Defined.TextDefined.GetInstance().GetDefinition("TeamArena"));
        }
    }
}
