/*
 * Drives a challenge activity in which the activity's child definitions are grouped by type into
 * tabs, and each tab lists its steps in a fixed set of slots. The slots come from the children of
 * "Group" and are reused for whichever tab is selected. Each slot gets a state: 3 for a completed
 * step, 2 for the first incomplete one, and 1 for later incomplete ones. The award grid shows the
 * rewards of the last completed step. Tab buttons are made from a prefab on demand and reused. A
 * target-reached event from the challenge handler recomputes the slot states, and the award button
 * opens a module with the selected tab.
 */
using Dalnoro.App.Cache;
using Dalnoro.Mount;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// One step slot: its label shows the step's stepMax, and an ItemSelector under "State" shows
    /// one of the state items chosen by a byte.
    /// </summary>
    public class ActivityChallengeItem : IGameHotFixItemInterface
    {
        private ActivityChallengeTabInfo _tabInfo;
        private UILabel _nameLabel;
        private ItemSelector _state;

        public ActivityChallengeTabInfo tabInfo
        {
            get
            {
                return _tabInfo;
            }
        }

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        }

        public void Init(ActivityChallengeTabInfo tabInfo, byte type)
        {
            // Init and SetState both create the selector lazily, because either public method may
            // run first.
            if(_state == null)
            {
                _state = transform.Find("State").AddComponent<ItemSelector>();
                _state.Init("Item");
            }
            _tabInfo = tabInfo;
            _nameLabel.text = tabInfo.def.def.stepMax.ToString();
            SetState(type);
        }

        public void SetState(byte type)
        {
            if(_state == null)
            {
                _state = transform.Find("State").AddComponent<ItemSelector>();
                _state.Init("Item");
            }
            _state.SelectItem(type);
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

        /// <summary>
        /// A cleared slot marks the end of the filled range, since RefreshState stops at the first
        /// slot with no tabInfo.
        /// </summary>
        public void Clear()
        {
            _tabInfo = null;
        }
    }

    /// <summary>
    /// Pairs one challenge definition with its progress. On first access, info is fetched from the
    /// challenge handler by def.id and def.subId and cached. A null result is not cached, so it is
    /// fetched again on the next access.
    /// </summary>
    public class ActivityChallengeTabInfo
    {
        public ActivityInfo activityInfo;
        public ActivityChallengeDefinition def;
        private PilePrizeInfo _info;
        public PilePrizeInfo info
        {
            get
            {
                if(_info == null)
                {
                    _info = HotfixActivityManager.activityChallengeHandler.GetGroupInfo(def.id, def.subId);
                }
                return _info;
            }
        }
    }

    public class ActivityChallengeTab
    {
        public string title;
        public int type;
        public ActivityInfo activityInfo;
        public List<ActivityChallengeTabInfo> list = new List<ActivityChallengeTabInfo>();
    }

    public class ActivityChallengePanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Holds the tab button prefab, not a component instance.
        /// </summary>
        private GameObject ActivityChallengeTabItem;

        private UILabel _timeLabel;

        private UIScrollView _tabSv;
        private UIGrid _tabGrid;

        private GameObject _awardButton;
        private UIScrollView _awardSv;
        private UIGrid _awardGrid;

        private Transform _group;

        /// <summary>
        /// Award icons are pooled here and reused across refreshes; surplus icons are hidden, not
        /// destroyed.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        /// <summary>
        /// There is one entry per child of "Group", in child order, and this count caps how many
        /// steps a tab can show.
        /// </summary>
        private List<ActivityChallengeItem> _itemList = new List<ActivityChallengeItem>();
        private List<ActivityChallengeTabItem> _tabList = new List<ActivityChallengeTabItem>();

        /// <summary>
        /// Maps a definition's type to its tab; RefreshTab builds the tab buttons by enumerating
        /// this map.
        /// </summary>
        private Dictionary<int, ActivityChallengeTab> _dict = new Dictionary<int, ActivityChallengeTab>();

        private ActivityChallengeTabItem _selectTab;

        public override void Awake()
        {
            var prefab = transform.GetComponent<Mount.PrefabMount>();
            ActivityChallengeTabItem = prefab.GetGameObject("ActivityChallengeTabItem");
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _tabSv = transform.Find("TabScrollView").GetComponent<UIScrollView>();
            _tabGrid = _tabSv.transform.Find("Grid").GetComponent<UIGrid>();

            _awardButton = transform.Find("AwardButton").gameObject;
            _awardSv = transform.Find("AwardScrollView").GetComponent<UIScrollView>();
            _awardGrid = _awardSv.transform.Find("Grid").GetComponent<UIGrid>();

            _group = transform.Find("Group");
            for (int i = 0; i < _group.childCount; i++)
            {
                var item = _group.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(ActivityChallengeItem).Name);
                _itemList.Add(item.panel as ActivityChallengeItem);
            }
        }

        public override void Init(ActivityInfo info)
        {
            // Clearing the selection makes RefreshTab select the first tab it builds.
            _selectTab = null;
            _dict.Clear();
            ActivityChallengeTab tab = null;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                var def = activityInfo.definition.childList[i] as ActivityChallengeDefinition;
                if(def != null)
                {
                    // A new tab is looked up only when the type changes from the previous
                    // definition, and the lookup goes through _dict. As a result, non-adjacent
                    // runs of one type still merge: types 1, 1, 2, 1 give tab 1 three steps and
                    // tab 2 one step.
                    if (tab == null || tab.type != def.type)
                    {
                        if(!_dict.TryGetValue(def.type,out tab))
                        {
                            tab = new ActivityChallengeTab();
                            tab.type = def.type;
                            tab.title = def.title;
                            tab.activityInfo = activityInfo;
                            _dict[tab.type] = tab;
                        }
                    }
                    tab.list.Add(new ActivityChallengeTabInfo()
                    {
                        activityInfo = activityInfo,
                        def = def
                    });
                }
            }
            // The tick handler is removed before it is added so it never runs twice per second.
            // The direct call fills the time label without waiting a second.
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
            SecondsInvoke();
            RefreshTab();
            RefreshList();

        }

        private void RefreshTab()
        {
            int index = 0;
            foreach(var q in _dict)
            {
                var tabItem = GetTabItem(index);
                tabItem.Init(q.Value);
                if(_selectTab == null)
                {
                    _selectTab = tabItem;
                    _selectTab.SetSelect(true);
                }
                // Tab buttons are reused across Init calls, so the handler is removed first to
                // avoid stacking duplicates.
                UIEventListener.Get(tabItem.gameObject).onClick -= OnTabClick;
                UIEventListener.Get(tabItem.gameObject).onClick += OnTabClick;
                index++;
            }
            // Tab buttons left over from an earlier Init with more tabs are hidden.
            for(int i =index;i<_tabList.Count;i++)
            {
                _tabList[i].gameObject.SetActive(false);
            }
            _tabGrid.Reposition();
            _tabSv.ResetPosition();
        }

        private void OnTabClick(GameObject go)
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if(hotfixItem != null && hotfixItem.panel is ActivityChallengeTabItem)
            {
                var comp = hotfixItem.panel as ActivityChallengeTabItem;
                // Clicking the tab that is already selected does nothing; any other tab swaps the
                // toggle and refills the slots.
                if (_selectTab != comp)
                {
                    if(_selectTab != null)
                    {
                        _selectTab.SetSelect(false);
                    }
                    _selectTab = comp;
                    _selectTab.SetSelect(true);
                    RefreshList();
                }
            }
        }

        private ActivityChallengeTabItem GetTabItem(int index)
        {
            if(index < _tabList.Count)
            {
                var comp = _tabList[index];
                comp.gameObject.SetActive(true);
                return comp;
            }
            else
            {
                // A missing tab button is instantiated from the prefab under the grid. It is bound
                // to ActivityChallengeTabItem only when the prefab's HotfixItem has no panel yet.
                var tabItem = NGUITools.AddChild(_tabGrid.gameObject, ActivityChallengeTabItem).GetComponent<HotfixItem>();
                if(tabItem.panel == null)
                {
                    tabItem.InitWithHotfixName(typeof(ActivityChallengeTabItem).Name);
                }
                var comp = tabItem.panel as ActivityChallengeTabItem;
                _tabList.Add(comp);
                return comp;
            }
        }

        /// <summary>
        /// Recomputes states for the slots already filled, without re-running Init on them, and
        /// stops at the first cleared slot.
        /// </summary>
        private void RefreshState()
        {
            bool isCanReward = false;
            ActivityChallengeTabInfo reward = null;
            for (int i = 0; i < _itemList.Count; i++)
            {
                ActivityChallengeItem item = _itemList[i];
                if(item.tabInfo == null)
                {
                    break;
                }
                // For steps completed, completed, incomplete, incomplete the states are 3, 3, 2,
                // 1, and the second step's rewards are shown. With gaps in completion, the last
                // completed step in list order still supplies the rewards.
                if (item.tabInfo.info.IsStepComplete)
                {
                    item.SetState(3);
                    reward = item.tabInfo;
                }
                else
                {
                    if (isCanReward)
                    {
                        item.SetState(1);
                    }
                    else
                    {
                        item.SetState(2);
                        isCanReward = true;
                    }
                }
            }
            RefreshAwardList(reward);
        }

        private void RefreshList()
        {
            if(_selectTab != null)
            {
                bool isCanReward = false;
                ActivityChallengeTabInfo reward = null;
                for (int i = 0; i < _selectTab.tab.list.Count; i++)
                {
                    // Steps beyond the number of slots are skipped and never shown.
                    if (i < _itemList.Count)
                    {
                        var tabInfo = _selectTab.tab.list[i];
                        var item = _itemList[i];
                        item.gameObject.SetActive(true);
                        if (tabInfo.info.IsStepComplete)
                        {
                            item.Init(tabInfo, 3);
                            reward = tabInfo;
                        }
                        else
                        {
                            if (isCanReward)
                            {
                                item.Init(tabInfo, 1);
                            }
                            else
                            {
                                item.Init(tabInfo, 2);
                                isCanReward = true;
                            }

                        }
                    }
                }
                RefreshAwardList(reward);
                // Slots past the tab's step count are cleared as well as hidden, so that
                // RefreshState stops before them.
                for (int i = _selectTab.tab.list.Count; i < _itemList.Count; i++)
                {
                    _itemList[i].Clear();
                    _itemList[i].gameObject.SetActive(false);
                }
            }
        }

        private void RefreshAwardList(ActivityChallengeTabInfo info)
        {
            if(info != null)
            {
                int index = 0;
                // The rewards are read from the step definition's nested getList.
                List<AwardInfoDefinition> list = info.def.def.getList.list;
                for (int i = 0; i < list.Count; i++)
                {
                    AwardInfoDefinition awardInfo = list[i];
                    // The icon pool grows only when this step has more rewards than icons created
                    // so far. UIDragScrollView is added only once per icon, so dragging an icon
                    // scrolls the award view.
                    if (index >= _iconList.Count)
                    {
                        CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(_awardGrid.gameObject);
                        _iconList.Add(icon);
                    }
                    CommonIcon awardIcon = _iconList[index];
                    awardIcon.gameObject.SetActive(true);
                    if (awardIcon.GetComponent<UIDragScrollView>() == null)
                    {
                        awardIcon.AddComponent<UIDragScrollView>();
                    }
                    UIUtil.UpdateIconShow(awardIcon, awardInfo.id, awardInfo.type, awardInfo.count, false, awardIcon.gameObject);
                    awardIcon.SetGetNum(awardInfo.count);
                    index++;
                }
                var comps = _iconList.GetList();
                for (int i = index; i < comps.Count; i++)
                {
                    if (comps[i] != null)
                    {
                        comps[i].gameObject.SetActive(false);
                    }
                }
                _awardGrid.Reposition();
                _awardSv.ResetPosition();
            }
            else
            {
                // With no completed step, every pooled icon is hidden.
                var comps = _iconList.GetList();
                for (int i = 0; i < comps.Count; i++)
                {
                    if (comps[i] != null)
                    {
                        comps[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        private void SecondsInvoke()
        {
            ActivityManager.GetActivityTimeDes(out var timeDes, activityInfo, true);
            _timeLabel.text = timeDes;
        }

        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            if(_iconList != null)
            {
                _iconList.OnDisable();
            }
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_awardButton).onClick -= OnAwardButtonClick;
            // Tab click handlers are added back only by RefreshTab, which means on the next Init.
            for(int i = 0;i < _tabList.Count;i++)
            {
                UIEventListener.Get(_tabList[i].gameObject).onClick -= OnTabClick;
            }
            HotfixActivityManager.activityChallengeHandler.OnTargetReach -= OnTargetReach;
            // Only the toggle's look is reset here; the _selectTab reference is kept.
            if(_selectTab != null)
            {
                _selectTab.SetSelect(false);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_awardButton).onClick += OnAwardButtonClick;
            HotfixActivityManager.activityChallengeHandler.OnTargetReach += OnTargetReach;
        }

        private void OnTargetReach(PilePrizeInfo info)
        {
            // Progress events for other activities are ignored.
            if(info !=null && info.Id == activityInfo.id)
            {
                RefreshState();
            }
        }

        private void OnAwardButtonClick(GameObject go)
        {
            if (_selectTab == null || _selectTab.tab == null)
            {
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.ActivityChallengeAwardPanel, _selectTab.tab);
        }

        public override void Start()
        {
        }

        public override void ActivityListInfoToReset()
        {
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }
    }
    /// <summary>
    /// A tab button that writes the tab title into both its normal and selected labels, with
    /// selection shown through the ToggleButton's selected flag.
    /// </summary>
    public class ActivityChallengeTabItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel1;
        private UILabel _nameLabel2;
        private ToggleButton _toggle;
        private ActivityChallengeTab _tab;

        public ActivityChallengeTab tab
        {
            get
            {
                return _tab;
            }
        }

        public override void Awake()
        {
            _nameLabel1 = transform.Find("NormalSprite/NameLabel").GetComponent<UILabel>();
            _nameLabel2 = transform.Find("SelectSprite/NameLabel").GetComponent<UILabel>();
            _toggle = transform.GetComponent<ToggleButton>();
        }

        public void Init(ActivityChallengeTab tab)
        {
            _tab = tab;
            _nameLabel1.text = _tab.title;
            _nameLabel2.text = _tab.title;
        }

        public void SetSelect(bool flag)
        {
            _toggle.selected = flag;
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
