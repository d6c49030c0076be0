/*
 * Shows the throne ranking screen: a strip of area toggles plus a reward button on one side and,
 * on the other, a score rank group or a daily reward group. Init picks the current handler and
 * resets selection to rank mode on the lowest-numbered area. It then runs RefreshTabList,
 * RefreshTabState and RefreshGroupShow in that order. The area, reward and tab callbacks change
 * _type, _areaId or _pos and rerun the last two. When a TimeLabel exists, a per-second tick counts
 * down to the daily rank end time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class ThroneNewRankSplitPanel : IGameHotFixPanelInterface
    {
        //0 排名 1 排名奖励 
        public static int FLAG_rank = 0;
        public static int FLAG_rankAward = 1;


        UILabel _titleLabel;
        ThroneScoreRankGroup _rankGroup;
        /// <summary>
        /// _rankGroup serves three-throne handlers and _rankGroup2 serves six-throne handlers; both
        /// build rows from the same ThroneScoreRankItem prefab.
        /// </summary>
        ThroneScoreRankGroup _rankGroup2;
        ThroneRankAwardGroup _rankAwardGroup;
        public ToggleButton rankawradBtn;
        public GameObject toggleItem;

        UIGrid grid;
        UITable table;
        UIScrollView sv;

        public TabBar _tab; //排名列表分页
        public List<ThroneNewRankSplitToggleItem> itemList = new List<ThroneNewRankSplitToggleItem>();

        int _pos; //筛选当前备用 分页选择

        int _type = 0;//0自己的排行 1排名奖励
        int _areaId = -1;//大区Id

        DateTime _endTime;
        UILabel _timeLabel; //结束时间

        public override void Awake()
        {
            PrefabMount mount = transform.GetComponent<PrefabMount>();
            rankawradBtn = transform.Find("Scroll View/Table/item1").GetComponent<ToggleButton>();
            toggleItem = mount.GetGameObject("areaToggleItem");
            _titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
            table = transform.Find("Scroll View/Table").GetComponent<UITable>();
            grid = transform.Find("Scroll View/Table/_TabBarGo").GetComponent<UIGrid>();
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            // The TabBar is added at runtime and must be initialized before Init sets its
            // SelectIndex.
            _tab = transform.Find("CampTabBar/Grid").AddComponent<TabBar>();
            _tab.Initialize();
            // Each group needs perfabItem assigned before Awake2, because Awake2 configures its
            // scroll view from that prefab.
            _rankGroup = transform.Find("ScoreRankGroup").AddHotfixItemComponent<ThroneScoreRankGroup>();
            _rankGroup.perfabItem = mount.GetGameObject(typeof(ThroneScoreRankItem).Name);
            _rankGroup.Awake2();
            _rankGroup2 = transform.Find("ScoreRankGroup2").AddHotfixItemComponent<ThroneScoreRankGroup>();
            _rankGroup2.perfabItem = mount.GetGameObject(typeof(ThroneScoreRankItem).Name);
            _rankGroup2.Awake2();
            _rankAwardGroup = transform.Find("RankAwardGroup").AddHotfixItemComponent<ThroneRankAwardGroup>();
            _rankAwardGroup.perfabItem = mount.GetGameObject(typeof(ThroneScoreRankAwardItem).Name);
            _rankAwardGroup.Awake2();
            Transform timeLabel = transform.Find("TimeLabel");
            if (timeLabel != null)
            {
                _timeLabel = timeLabel.GetComponent<UILabel>();
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            ThroneNewManager.SetCurHandler(ThroneNewHelper.GetMainPanelShow());
            _endTime = ThroneNewHelper.ShowDailyRankEndTime(ThroneNewManager.curHandler);
            // The tab index and _pos both start at 1, so the tab bar and the groups agree until
            // OnSelectChanged reports a new page.
            _tab.SelectIndex = 1;
            _pos = 1;
            _type = FLAG_rank;
            // Resetting to -1 lets RefreshTabList adopt the first area after sorting, which is the
            // lowest Area value.
            _areaId = -1;
            RefreshTabList();
            RefreshTabState();
            RefreshGroupShow();
            if (_timeLabel != null)
            {
                // The direct call fills the label before the first tick. Removing before adding
                // leaves a single registration when Init runs again on a panel that is already
                // open.
                SecondsInvoke();
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
        }

        private void SecondsInvoke()
        {
            // MinValue counts as having no end time, so the label shows the finished text without
            // computing a span.
            if (_endTime == DateTime.MinValue)
            {
                _timeLabel.text = LangDefined.GetText("已结束");
                return;
            }

            // Example: an end at 20:00 tomorrow with server time 17:30 today leaves 1 day 2 h 30
            // min. The localized pattern prints days, hours and minutes and drops the seconds; a
            // span of zero or less falls through to the finished text.
            TimeSpan t = _endTime - TimeManager.GetServerLocalDateTime();
            if (t.TotalSeconds <= 0)
            {
                _timeLabel.text = LangDefined.GetText("已结束");
                return;
            }

            _timeLabel.text = t.ToString(LangDefined.GetText("dd\\天hh\\时mm\\分"));
        }

        #region 排名列表分页

        /// <summary>
        /// Sorts the handler's server list in place by Area, then binds one toggle per entry.
        /// Pooled toggles in itemList are reused and more are created as needed; surplus toggles
        /// are hidden rather than destroyed. The grid, table and scroll view are then repositioned,
        /// since the visible count may have changed.
        /// </summary>
        private void RefreshTabList()
        {
            ThroneNewManager.curHandler.throne_ServerListInfos.Sort(SortArea);
            for (int i = 0; i < ThroneNewManager.curHandler.throne_ServerListInfos.Count; i++)
            {
                Throne_ServerListInfo info = ThroneNewManager.curHandler.throne_ServerListInfos[i];
                if (_areaId == -1)
                {
                    _areaId = (int)info.Area;
                }
                ThroneNewRankSplitToggleItem tog = GetToggle(i);
                tog.gameObject.SetActive(true);
                tog.Init((int)info.Area, null);
                tog.ClickToggleEvent += OnClickToggleItem;
            }

            //隐藏没有的
            for (int i = ThroneNewManager.curHandler.throne_ServerListInfos.Count; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }

            grid.Reposition();
            table.Reposition();
            sv.ResetPosition();
        }

        /// <summary>
        /// Orders by Area ascending, and equal areas compare as 0; List.Sort does not keep the
        /// original order of such ties. Example: areas 3, 1, 2 become 1, 2, 3.
        /// </summary>
        private int SortArea(Throne_ServerListInfo x, Throne_ServerListInfo y)
        {
            if (x.Area < y.Area)
            {
                return -1;
            }
            if (y.Area < x.Area)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// In rank mode, toggles are selected by matching their idx (the area number) against
        /// _areaId, and the reward button is cleared. In reward mode every toggle is cleared and
        /// the reward button is selected.
        /// </summary>
        private void RefreshTabState()
        {
            if (_type == FLAG_rank)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].toggle.selected = _areaId == itemList[i].idx;
                }
                rankawradBtn.selected = false;
            }
            else
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].toggle.selected = false;
                }
                rankawradBtn.selected = true;
            }

        }

        /// <summary>
        /// Returns the pooled toggle at index i, or instantiates toggleItem under the grid and
        /// appends it. RefreshTabList asks for indices in order from 0, so a newly created item
        /// lands exactly at index i.
        /// </summary>
        public ThroneNewRankSplitToggleItem GetToggle(int i)
        {
            if (itemList.Count > i)
            {
                return itemList[i];
            }
            ThroneNewRankSplitToggleItem newItem = NGUITools.AddChild(grid.transform, toggleItem).transform.GetOrAddHotfixItemComponent<ThroneNewRankSplitToggleItem>();
            itemList.Add(newItem);
            return newItem;

        }

        #endregion

        #region

        /// <summary>
        /// Chooses the rank group by handler type in rank mode, or the reward group in reward mode,
        /// then initializes it. The six-throne group gets _pos for both its second and third
        /// arguments, while the three-throne group gets 0 and _pos. The tab bar shows only for
        /// SixThroneNewAreaHandler, so for other handlers _pos keeps its Init value of 1.
        /// </summary>
        private void RefreshGroupShow()
        {

            _rankGroup.gameObject.SetActive(_type == FLAG_rank && ThroneNewManager.curHandler is BaseThreeThroneNewHandler);
            _rankGroup2.gameObject.SetActive(_type == FLAG_rank && ThroneNewManager.curHandler is BaseSixThroneHandler);
            _rankAwardGroup.gameObject.SetActive(_type == FLAG_rankAward);

            if (_type == FLAG_rank)
            {
                _titleLabel.text = LangDefined.GetText("王座排名");
                if (ThroneNewManager.curHandler is BaseSixThroneHandler)
                {
                    _rankGroup2.Init(ThroneNewManager.curHandler.RankType, _pos, _pos, _areaId);
                }
                else
                {
                    _rankGroup.Init(ThroneNewManager.curHandler.RankType, 0, _pos, _areaId);
                }
            }
            //王座排名奖励
            if (_type == FLAG_rankAward)
            {
                _titleLabel.text = LangDefined.GetText("每日排行奖励");
                // The daily reward list is picked by _pos; _areaId plays no part in reward mode.
                _rankAwardGroup.InitDay(_pos);
               
            }
            _tab.gameObject.SetActive(ThroneNewManager.curHandler is SixThroneNewAreaHandler);
        }

        #endregion

        public override void OnClose(GameObject button = null)
        {

        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
            // Unregisters the countdown so the tick stops calling into this panel once it is
            // destroyed.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {

            // These handlers are added here and removed in OnDisable, pairing each enable with one
            // subscription.
            UIEventListener.Get(rankawradBtn).onClick += OnClickAward;
            _tab.OnSelectChanged += OnSelectChanged;
        }


        public override void OnDisable()
        {
            UIEventListener.Get(rankawradBtn).onClick -= OnClickAward;
            _tab.OnSelectChanged -= OnSelectChanged;
            // Disabling also stops the countdown, which resumes only when Init registers it again.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }


        public void OnClickToggleItem(int area)
        {
            // Picking an area forces rank mode, so clicking an area while rewards are shown
            // switches back to the rankings.
            _areaId = area;
            _type = FLAG_rank;
            RefreshTabState();
            RefreshGroupShow();
        }

        public void OnClickAward(GameObject game)
        {
            // _areaId is left untouched here; only the mode changes.
            _type = FLAG_rankAward;
            RefreshTabState();
            RefreshGroupShow();
        }

        private void OnSelectChanged(int index)
        {
            // A tab change keeps _type and _areaId and re-feeds whichever group is shown with the
            // new page index.
            _pos = index;
            RefreshGroupShow();
        }
    }
}
