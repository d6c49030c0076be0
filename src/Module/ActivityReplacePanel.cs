/*
 * Runs an activity panel where the player trades heroes and items for a chosen target. It reads
 * the activity's child definitions as ActivityReplaceDefinition and groups them by type and group
 * into tabs. When every definition has type 0, it shows a hero picker with one entry per
 * definition instead of tabs. Refreshes run Init → RefreshTab → RefreshDefList → RefreshUI →
 * RefreshList → RefresSelect → RefreshLimit, and tab changes, picker clicks and award events
 * re-enter this chain part way. _defList, _selectItem, _selectTarget and _selectHero hold the
 * shared selection that each step reads or resets. Buying opens either the HeroSelectPanel, whose
 * OnHeroSelect callback confirms and requests the award, or the set panel when more than one hero
 * cost applies.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class ActivityReplacePanel : IGameHotFixActivityPanelInterface
    {
        #region 组件
        /// <summary>
        /// Prefab templates fetched from the PrefabMount in Awake. GetItem, GetHeroItem and
        /// GetGetItem clone them for pooled list entries.
        /// </summary>
        private GameObject ActivityReplaceCostItem;
        private GameObject ActivityReplaceTargetItem;
        private UIScrollView _getSv;
        /// <summary>
        /// Number of target cells that fit across the visible scroll area. RefresSelect uses it to
        /// choose between a centered and a left-aligned layout.
        /// </summary>
        private int _getShowNum;
        private UIGrid _getGrid;
        private ActivityReplaceHeroShow _getShow;
        private ItemSelector _getSelector;
        private UIScrollView _costSv;
        /// <summary>
        /// Number of cost cells that fit across the visible scroll area. RefreshList uses it the
        /// same way for the cost list.
        /// </summary>
        private int _costShowNum;
        private UIGrid _costGrid;
        private ActivityReplaceHeroShow _costShow;
        private ItemSelector _costSelector;

        private GameObject _helpButton;
        private GameObject _buyButton;
        private UILabel _limitLabel;
        /// <summary>
        /// One cost slot per child of CostGrid, collected once in Awake. The prefab's child count
        /// caps how many resource costs can be shown.
        /// </summary>
        private List<ActivityHeroExchangeCost> _costList = new List<ActivityHeroExchangeCost>();
        private UIGrid _grid;

        private UILabel _timeLabel;

        /// <summary>
        /// Pooled target items, grown by GetGetItem and never shrunk. Entries past the current
        /// target count are hidden, not removed.
        /// </summary>
        private List<ActivityReplaceTargetItem> _getList = new List<ActivityReplaceTargetItem>();
        private List<ActivityReplaceCostItem> _costItemList = new List<ActivityReplaceCostItem>();
        /// <summary>
        /// Definitions that share the current tab's type and group, rebuilt by RefreshDefList. In
        /// hero-picker mode it holds a single definition.
        /// </summary>
        private List<ActivityReplaceDefinition> _defList;
        /// <summary>
        /// Pooled hero-picker items, indexed in the same order as the activity's child definitions.
        /// </summary>
        private List<ActivityReplaceCostItem> _heroList = new List<ActivityReplaceCostItem>();
        private TabBar _tabBar;
        private UIGrid _tabGrid;
        /// <summary>
        /// One representative definition per tab. In hero-picker mode it holds one definition per
        /// hero item, so both kinds of index line up.
        /// </summary>
        private List<ActivityReplaceDefinition> _tabList = new List<ActivityReplaceDefinition>();

        /// <summary>
        /// Selected cost item whose selectDef drives targets, limits and buying. Setting it to null
        /// makes RefreshList pick a default again.
        /// </summary>
        private ActivityReplaceCostItem _selectItem;
        private ActivityReplaceTargetItem _selectTarget;
        private ActivityReplaceCostItem _selectHero;
        private UILabel _tipsLabel;
        private GameObject _heroSelect;
        private UIScrollView _heroSv;
        private UIGrid _heroGrid;
        private Transform _resToolBar;
        private ActivityReplaceSetGroup _setGroup;
        private PrefabMount _mount;
        #endregion

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();

            this.ActivityReplaceCostItem = _mount.GetGameObject("ActivityReplaceCostItem");
            this.ActivityReplaceTargetItem = _mount.GetGameObject("ActivityReplaceTargetItem");
            _getShow = transform.Find("GetShow/HeroInfo").GetOrAddHotfixItemComponent<ActivityReplaceHeroShow>();
            _getSv = transform.Find("GetShow/ScrollView").GetComponent<UIScrollView>();
            _getGrid = _getSv.transform.Find("Grid").GetComponent<UIGrid>();
            // Integer cast truncates: a 650 wide view with 120 wide cells at scale 1 gives 5
            // cells, the same as a 600 wide view.
            _getShowNum = (int)(_getSv.GetComponent<UIPanel>().GetViewSize().x / (_getGrid.cellWidth * _getGrid.transform.localScale.x));
            _getSelector = transform.Find("GetShow/BgSelector").AddComponent<ItemSelector>();
            _getSelector.Init("Bg", 1);

            _costShow = transform.Find("CostShow/HeroInfo").GetOrAddHotfixItemComponent<ActivityReplaceHeroShow>();
            _costSv = transform.Find("CostShow/ScrollView").GetComponent<UIScrollView>();
            _costGrid = _costSv.transform.Find("Grid").GetComponent<UIGrid>();
            _costShowNum = (int)(_costSv.GetComponent<UIPanel>().GetViewSize().x / (_costGrid.cellWidth * _costGrid.transform.localScale.x));
            _costSelector = transform.Find("CostShow/BgSelector").AddComponent<ItemSelector>();
            _tipsLabel = transform.Find("CostShow/TipsLabel").GetComponent<UILabel>();
            _costSelector.Init("Bg", 1);

            _helpButton = transform.Find("HelpButton").gameObject;
            _buyButton = transform.Find("BuyButton").gameObject;
            _grid = transform.Find("CostGrid").GetComponent<UIGrid>();
            // Each existing child of CostGrid becomes a fixed slot. RefreshUI only toggles these
            // slots and never creates new ones.
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                _costList.Add(_grid.transform.GetChild(i).GetOrAddHotfixItemComponent<ActivityHeroExchangeCost>());
            }

            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();

            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _tabBar = transform.Find("TabContainer").AddComponent<TabBar>();
            _tabBar.Initialize();
            _tabGrid = _tabBar.GetComponent<UIGrid>();

            _setGroup = transform.Find("SetPanel").GetOrAddHotfixItemComponent<ActivityReplaceSetGroup>();
            _setGroup.ActivityReplaceSetItem = _mount.GetGameObject("ActivityReplaceSetItem");
            // The set panel stays hidden until OnBuyClick needs it for a definition with more than
            // one hero cost.
            _setGroup.gameObject.SetActive(false);

            _heroSelect = transform.Find("HeroSelect").gameObject;
            _heroSv = _heroSelect.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _heroGrid = _heroSv.transform.Find("Grid").GetComponent<UIGrid>();

            _resToolBar = transform.Find("ResToolBar");
        }

        /// <summary>
        /// True when every child definition has type 0. That switches the panel to hero-picker mode
        /// and changes how RefreshDefList fills _defList.
        /// </summary>
        private bool _isOnlyType0;

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // Clears every shown preview and selection so nothing left over from an earlier Init
            // is reused before the lists are rebuilt.
            _setGroup.gameObject.SetActive(false);
            _getShow.gameObject.SetActive(false);
            _costShow.gameObject.SetActive(false);
            _selectItem = null;
            _selectHero = null;
            _selectTarget = null;
            RefreshTab();
            // Removing before adding keeps exactly one timer registration if Init runs more than
            // once.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            // Fills the time label at once instead of leaving it blank until the first tick.
            SecondsInvoke();
            _tabBar.SelectIndex = 0;
            ResInit();
        }

        private void ResInit()
        {
            if (_resToolBar != null)
            {
                // The resource bar only appears when the activity defines title items. Otherwise
                // the placeholder is hidden.
                if (activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
                {
                    _resToolBar.gameObject.SetActive(true);
                    _resToolBar.transform.localPosition = new Vector3(500, 316);
                    var list = ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                    ResourcesToolBarInfo info = new ResourcesToolBarInfo();
                    info.parent = _resToolBar.gameObject;
                    info.infoList = list;
                    var relationIds = activityInfo.definition.relationIds;
                    if (relationIds != null)
                    {
                        // Pairs resources with related activities by position, up to the shorter
                        // array. For example, 3 resources and 2 relation ids wire only the first
                        // two.
                        int tmpLenth = Math.Min(list.Count, relationIds.Length);
                        for (int i = 0; i < tmpLenth; i++)
                        {
                            var acinfo = ActivityManager.GetActivityInfo(relationIds[i]);
                            // The add button opens the exchange panel only for a related activity
                            // of type "shop" that has children. Other resources keep their default
                            // callback.
                            if (acinfo != null && acinfo.definition.type == "shop" &&
                                acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                            {
                                list[i].addButtonBack = id =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                                };
                            }
                        }
                    }

                    // The widget key is derived from the panel's object name, so each panel gets
                    // its own toolbar instance.
                    UIManager.ShowWidget("ResourcesToolBar", panel.gameObject.name + "ResourcesToolBar", info);
                }
                else
                {
                    _resToolBar.gameObject.SetActive(false);
                }
            }
        }

        private void RefreshUI()
        {
            if (_defList != null && _defList.Count > 0)
            {
                // Cost slots, the tips label and the layout all come from the first definition of
                // the group only.
                var def = _defList[0];
                if (def.cost.list.Count > 0)
                {
                    // For example, 2 costs with 4 slots fill slots 0 and 1 and hide slots 2 and 3.
                    // Costs past the last slot are not shown.
                    for (int i = 0; i < def.cost.list.Count; i++)
                    {
                        if (i < _costList.Count)
                        {
                            _costList[i].gameObject.SetActive(true);
                            _costList[i].Init(def.cost.list[i].id, def.cost.list[i].count);
                        }
                    }
                    for (int i = def.cost.list.Count; i < _costList.Count; i++)
                    {
                        _costList[i].gameObject.SetActive(false);
                    }
                    _grid.Reposition();
                }
                else
                {
                    // With no costs at all, every slot under the grid is hidden.
                    NGUITools.SetActiveChildren(_grid.gameObject, false);
                }
                // The tip is shown only for Exclusion groups.
                _tipsLabel.gameObject.SetActive(def.type == ActivityReplaceDefinition.Exclusion);
                RefreshList();
            }
        }

        private void RefreshTab()
        {
            _tabList.Clear();
            _isOnlyType0 = true;
            List<ActivityReplaceTab> _tempTabList = new List<ActivityReplaceTab>();
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityReplaceDefinition def = activityInfo.definition.childList[i] as ActivityReplaceDefinition;
                // Keeps only the first definition of each (type, group) pair, so each pair yields
                // one tab.
                if (_tempTabList.Find(p => p.def.type == def.type && p.def.group == def.group) == null)
                {
                    _tempTabList.Add(new ActivityReplaceTab() { def = def });
                }
                if (def.type != 0)
                {
                    _isOnlyType0 = false;
                }
            }

            // Hero-picker mode: RefreshHeroSelect fills _tabList with every definition and sets
            // _selectHero, so index 0 is that first hero's definition.
            if (_isOnlyType0)
            {
                _tabBar.gameObject.SetActive(false);
                _heroSelect.SetActive(true);
                RefreshHeroSelect();
                RefreshDefList(0);
                RefreshUI();
            }
            else
            {
                for (int i = 0; i < _tempTabList.Count; i++)
                {
                    _tabList.Add(_tempTabList[i].def);
                }

                // A single group needs no tab bar. Its definitions are loaded straight away.
                if (_tabList.Count <= 1)
                {
                    _heroSelect.SetActive(false);
                    _tabBar.gameObject.SetActive(false);
                    RefreshDefList(0);
                    RefreshUI();
                }
                else
                {
                    _heroSelect.SetActive(false);
                    _tabBar.gameObject.SetActive(true);
                    // Tab slots come from the TabBar's existing items. Spare items are hidden, and
                    // groups beyond the item count get no tab.
                    for (int i = 0; i < _tabBar.items.Count; i++)
                    {
                        if (i < _tabList.Count)
                        {
                            _tabBar.items[i].target.SetActive(true);
                            var trans = _tabBar.items[i].target.transform.Find("NameLabel");
                            if (trans != null)
                            {
                                // Tab labels use the groupDes of the group's first definition.
                                trans.GetComponent<UILabel>().text = _tabList[i].groupDes;
                            }
                        }
                        else
                        {
                            _tabBar.items[i].target.SetActive(false);
                        }
                    }
                    _tabGrid.Reposition();
                }
            }
        }

        private void RefreshHeroSelect()
        {
            // Appends to _tabList in childList order, which keeps the same index as the hero item
            // created for that definition.
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityReplaceDefinition def = activityInfo.definition.childList[i] as ActivityReplaceDefinition;
                ActivityReplaceCostItem item = GetHeroItem(i);
                // Each hero entry shows the first hero cost of its definition. No canDef is passed
                // in this mode.
                item.Init(def.heroCost.list[0], def, null);
                _tabList.Add(def);
                // Only the first definition becomes the default, because Init clears _selectHero
                // before this runs.
                if (_selectHero == null)
                {
                    _selectHero = item;
                }
            }
            // Hides pooled hero items left over from an activity that had more definitions.
            for (int i = activityInfo.definition.childList.Count; i < _heroList.Count; i++)
            {
                if (_heroList[i] != null)
                {
                    _heroList[i].gameObject.SetActive(false);
                }
            }
            _heroGrid.Reposition();
            _heroSv.ResetPosition();
            if (_selectHero != null)
            {
                _selectHero.Select(true);
            }
        }

        private void RefreshList()
        {
            if (_defList != null && _defList.Count > 0)
            {
                ActivityReplaceDefinition def = _defList[0];
                ActivityReplaceDefinition canDef = null;
                // For an Exclusion group, canDef is the first definition already awarded at least
                // once. After that first exchange, every cost item in the group is bound to it.
                if (def.type == ActivityReplaceDefinition.Exclusion)
                {
                    for (int i = 0; i < _defList.Count; i++)
                    {
                        int awardCount;
                        if (activityInfo.getAwardDict.TryGetValue(_defList[i].subId, out awardCount) && awardCount > 0)
                        {
                            canDef = _defList[i];
                            break;
                        }
                    }
                }

                int index = 0;
                for (int i = 0; i < _defList.Count; i++)
                {
                    var replaceDef = _defList[i];
                    // Definitions without a hero cost get no item, so index counts only the shown
                    // items and can fall behind i.
                    if (replaceDef.heroCost.list.Count > 0)
                    {
                        ActivityReplaceCostItem item = GetItem(index);
                        item.Init(replaceDef.heroCost.list[0], replaceDef, canDef);
                        // A locked definition always takes the selection. Otherwise the first
                        // shown item is chosen only when nothing is selected yet.
                        if (canDef != null && canDef == replaceDef)
                        {
                            _selectItem = item;
                        }
                        if (_selectItem == null)
                        {
                            _selectItem = item;
                        }
                        index++;
                    }
                }

                for (int i = index; i < _costItemList.Count; i++)
                {
                    if (_costItemList[i] != null)
                    {
                        _costItemList[i].gameObject.SetActive(false);
                    }
                }

                // For example, 3 items with _costShowNum 5 are centered. With 7 items the content
                // is left-aligned so scrolling starts at the first one.
                if (index <= _costShowNum)
                {
                    _costSv.contentPivot = UIWidget.Pivot.Center;
                }
                else
                {
                    _costSv.contentPivot = UIWidget.Pivot.Left;
                }
                _costGrid.Reposition();
                _costSv.ResetPosition();

                if (_selectItem != null)
                {
                    // The highlight only appears when the group has more than one definition to
                    // choose between.
                    _selectItem.Select((_defList.Count > 1));
                    RefresSelect();
                }
            }
        }

        /// <summary>
        /// Reuses the pooled hero item at index or clones the template under the hero grid. The
        /// returned item is always active.
        /// </summary>
        private ActivityReplaceCostItem GetHeroItem(int index)
        {
            ActivityReplaceCostItem item = null;
            if (index < _heroList.Count)
            {
                item = _heroList[index];
            }
            else
            {
                HotfixItem hItem = NGUITools.AddChild(_heroGrid.gameObject, ActivityReplaceCostItem).GetComponent<HotfixItem>();
                // The cloned prefab may lack its hotfix panel. Initializing it by type name gives
                // the item its script before the cast.
                if (hItem.panel == null)
                {
                    hItem.InitWithHotfixName(typeof(ActivityReplaceCostItem).Name);
                }
                item = hItem.panel as ActivityReplaceCostItem;
                // The click is hooked once at creation. OnEnable later removes and re-adds it,
                // which keeps a single subscription.
                UIEventListener.Get(item.gameObject).onClick += OnHeroItemClick;
                _heroList.Add(item);
            }
            item.gameObject.SetActive(true);
            return item;
        }

        /// <summary>
        /// Same pooling as GetHeroItem, but for the cost grid and with OnItemClick as the click
        /// handler.
        /// </summary>
        private ActivityReplaceCostItem GetItem(int index)
        {
            ActivityReplaceCostItem item = null;
            if (index < _costItemList.Count)
            {
                item = _costItemList[index];
            }
            else
            {
                HotfixItem hItem = NGUITools.AddChild(_costGrid.gameObject, ActivityReplaceCostItem).GetComponent<HotfixItem>();
                if (hItem.panel == null)
                {
                    hItem.InitWithHotfixName(typeof(ActivityReplaceCostItem).Name);
                }
                item = hItem.panel as ActivityReplaceCostItem;
                UIEventListener.Get(item.gameObject).onClick += OnItemClick;
                _costItemList.Add(item);
            }
            item.gameObject.SetActive(true);
            return item;
        }

        /// <summary>
        /// Same pooling for target items under the get grid, with OnTargetClick as the click
        /// handler.
        /// </summary>
        private ActivityReplaceTargetItem GetGetItem(int index)
        {
            ActivityReplaceTargetItem item = null;
            if (index < _getList.Count)
            {
                item = _getList[index];
            }
            else
            {
                HotfixItem hItem = NGUITools.AddChild(_getGrid.gameObject, ActivityReplaceTargetItem).GetComponent<HotfixItem>();
                if (hItem.panel == null)
                {
                    hItem.InitWithHotfixName(typeof(ActivityReplaceTargetItem).Name);
                }
                item = hItem.panel as ActivityReplaceTargetItem;
                UIEventListener.Get(item.gameObject).onClick += OnTargetClick;
                _getList.Add(item);
            }
            item.gameObject.SetActive(true);
            return item;
        }

        private void RefreshDefList(int index)
        {
            // An index past _tabList leaves _defList untouched.
            if (index < _tabList.Count)
            {
                ActivityReplaceDefinition def = _tabList[index];
                _defList = new List<ActivityReplaceDefinition>();
                // In hero-picker mode each hero is its own group. Otherwise every definition with
                // the tab's type and group is gathered in childList order.
                if (_isOnlyType0)
                {
                    _defList.Add(def);
                }
                else
                {
                    for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                    {
                        ActivityReplaceDefinition item = activityInfo.definition.childList[i] as ActivityReplaceDefinition;
                        if (def.type == item.type && def.group == item.group)
                        {
                            _defList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the remaining exchange count and returns whether at least one is left. OnBuyClick
        /// uses the result to block buying.
        /// </summary>
        private bool RefreshLimit()
        {
            if (_selectItem == null)
            {
                return false;
            }
            if (_defList != null && _defList.Count > 0)
            {
                // The limit is the first value of GetLimit for the selected definition.
                int len = _selectItem.selectDef.GetLimit()[0];
                int usedTimes = 0;
                // Mutual definitions share one limit across the group. For example, a limit of 3
                // with award counts of 1 and 1 leaves 1. Other types count only their own subId.
                if (_selectItem.selectDef.type == ActivityReplaceDefinition.Mutual)
                {
                    for (int i = 0; i < _defList.Count; i++)
                    {
                        ActivityReplaceDefinition def = _defList[i];
                        int count;
                        if (activityInfo.getAwardDict.TryGetValue(def.subId, out count))
                        {
                            usedTimes += count;
                        }
                    }
                }
                else
                {
                    int count;
                    if (activityInfo.getAwardDict.TryGetValue(_selectItem.selectDef.subId, out count))
                    {
                        usedTimes += count;
                    }
                }

                var result = len - usedTimes;
                // Zero or negative remaining counts show "0" rather than a negative number.
                if (result <= 0)
                {
                    _limitLabel.text = "0";
                    return false;
                }
                else
                {
                    _limitLabel.text = result.ToString();
                    return true;
                }
            }
            _limitLabel.text = "0";
            return false;
        }

        private void SecondsInvoke()
        {
            // Called every second by Tick once Init registers it, so the label tracks the
            // activity's remaining time.
            ActivityManager.GetActivityTimeDes(out string s, activityInfo, true);
            _timeLabel.text = s;
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            for (int i = 0; i < _costItemList.Count; i++)
            {
                UIEventListener.Get(_costItemList[i].gameObject).onClick -= OnItemClick;
            }
            for (int i = 0; i < _heroList.Count; i++)
            {
                UIEventListener.Get(_heroList[i].gameObject).onClick -= OnHeroItemClick;
            }
            for (int i = 0; i < _getList.Count; i++)
            {
                UIEventListener.Get(_getList[i].gameObject).onClick -= OnTargetClick;
            }

            // Drops any heroes the shared handler was holding for this panel.
            HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();

            _tabBar.OnSelectChanged -= OnSelectChanged;
            // Setting -1 means Init's later assignment of 0 is a real change from the current
            // index.
            _tabBar.SelectIndex = -1;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            for (int i = 0; i < _costItemList.Count; i++)
            {
                // Removing before adding keeps one handler per item, since items created by the
                // Get methods were already subscribed.
                UIEventListener.Get(_costItemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_costItemList[i].gameObject).onClick += OnItemClick;
            }
            for (int i = 0; i < _heroList.Count; i++)
            {
                UIEventListener.Get(_heroList[i].gameObject).onClick -= OnHeroItemClick;
                UIEventListener.Get(_heroList[i].gameObject).onClick += OnHeroItemClick;
            }
            for (int i = 0; i < _getList.Count; i++)
            {
                UIEventListener.Get(_getList[i].gameObject).onClick -= OnTargetClick;
                UIEventListener.Get(_getList[i].gameObject).onClick += OnTargetClick;
            }

            _tabBar.OnSelectChanged += OnSelectChanged;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        /// <summary>
        /// Changes the target only when a cost item is selected and a different target is clicked.
        /// The preview then follows the new target.
        /// </summary>
        private void OnTargetClick(GameObject go)
        {
            if (_selectItem == null)
            {
                return;
            }
            HotfixItem hItem = go.GetComponent<HotfixItem>();
            if (hItem.panel is ActivityReplaceTargetItem)
            {
                ActivityReplaceTargetItem target = hItem.panel as ActivityReplaceTargetItem;
                if (target != _selectTarget)
                {
                    if (_selectTarget != null)
                    {
                        _selectTarget.Select(false);
                    }
                    _selectTarget = target;
                    // The highlight only appears when the definition offers more than one target.
                    _selectTarget.Select(_selectItem.selectDef.targetId.Length > 1);
                    _getShow.Init(_selectTarget.id);
                }
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (id == activityInfo.id)
            {
                // The first award in an Exclusion group that has no canDef yet creates the lock,
                // so the whole UI is rebuilt to find canDef. Other awards only change the
                // remaining count.
                if (_selectItem != null && _selectItem.selectDef.type == ActivityReplaceDefinition.Exclusion && _selectItem.canDef == null)
                {
                    RefreshUI();
                    return;
                }
                RefreshLimit();
            }
        }

        private void OnSelectChanged(int obj)
        {
            // Clearing the selection lets RefreshList pick the new group's default item.
            _selectItem = null;
            RefreshDefList(obj);
            RefreshUI();
        }

        private void OnItemClick(GameObject go)
        {
            HotfixItem hItem = go.GetComponent<HotfixItem>();
            if (hItem.panel is ActivityReplaceCostItem)
            {
                ActivityReplaceCostItem item = hItem.panel as ActivityReplaceCostItem;
                // Once a group is locked to canDef, clicks on any other definition's item show a
                // tip and change nothing.
                if (item != null && item.canDef != null && item.canDef != item.selectDef)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("兑换后不可更换消耗"), 1);
                    return;
                }
                if (item != _selectItem)
                {
                    if (_selectItem != null)
                    {
                        _selectItem.Select(false);
                    }
                    _selectItem = item;
                    _selectItem.Select(_defList.Count > 1);
                    RefresSelect();
                }
            }
        }

        private void OnHeroItemClick(GameObject go)
        {
            HotfixItem hItem = go.GetComponent<HotfixItem>();
            if (hItem.panel is ActivityReplaceCostItem)
            {
                ActivityReplaceCostItem item = hItem.panel as ActivityReplaceCostItem;
                if (item != _selectHero)
                {
                    _selectItem = null;
                    if (_selectHero != null)
                    {
                        _selectHero.Select(false);
                    }
                    _selectHero = item;
                    _selectHero.Select(true);
                    int index = 0;
                    // Looks up the clicked hero's definition in _tabList. The last match wins, and
                    // index 0 is used when none matches.
                    for (int i = 0; i < _tabList.Count; i++)
                    {
                        if (_tabList[i] == _selectHero.selectDef)
                        {
                            index = i;
                        }
                    }
                    RefreshDefList(index);
                    RefreshUI();
                }
            }
        }

        /// <summary>
        /// Rebuilds both previews and the target list for _selectItem. The first target becomes
        /// selected, then selectors, layout and the remaining count are updated.
        /// </summary>
        private void RefresSelect()
        {
            if (_selectItem == null)
            {
                _costShow.gameObject.SetActive(false);
                _getShow.gameObject.SetActive(false);
                return;
            }
            _costShow.gameObject.SetActive(true);
            _getShow.gameObject.SetActive(true);
            _costShow.Init(_selectItem.def);
            if (_selectTarget != null)
            {
                _selectTarget.Select(false);
            }
            _selectTarget = null;
            for (int i = 0; i < _selectItem.selectDef.targetId.Length; i++)
            {
                var item = GetGetItem(i);
                item.Init(_selectItem.selectDef.targetId[i]);
                if (_selectTarget == null)
                {
                    _selectTarget = item;
                }
            }
            _selectTarget.Select(_selectItem.selectDef.targetId.Length > 1);
            _getShow.Init(_selectTarget.id);
            for (int i = _selectItem.selectDef.targetId.Length; i < _getList.Count; i++)
            {
                if (_getList[i] != null)
                {
                    _getList[i].gameObject.SetActive(false);
                }
            }
            // 显示选择框
            if (_selectItem.selectDef.type == ActivityReplaceDefinition.Exclusion)
            {
                // Cost selector state: 1 for Exclusion, otherwise 2 when the group has several
                // definitions and 3 when it has one.
                _costSelector.SelectItem(1);
            }
            else
            {
                _costSelector.SelectItem(_defList.Count > 1 ? 2 : 3);
            }

            if (_selectItem.selectDef.type == ActivityReplaceDefinition.Exclusion)
            {
                // Target selector state: 3 for a single target, otherwise 1 for Exclusion and 2
                // for other types.
                _getSelector.SelectItem(_selectItem.selectDef.targetId.Length > 1 ? 1 : 3);
            }
            else
            {
                _getSelector.SelectItem(_selectItem.selectDef.targetId.Length > 1 ? 2 : 3);
            }

            // The same centering rule as the cost list, applied to the number of targets against
            // _getShowNum.
            if (_selectItem.selectDef.targetId.Length <= _getShowNum)
            {
                _getSv.contentPivot = UIWidget.Pivot.Center;
            }
            else
            {
                _getSv.contentPivot = UIWidget.Pivot.Left;
            }
            _getGrid.Reposition();
            _getSv.ResetPosition();
            RefreshLimit();
        }

        private void OnBuyClick(GameObject go)
        {
            if (_selectItem != null && _selectTarget != null)
            {
                // Checks run in order: activity still open, exchanges left, then item costs. The
                // first failure shows its tip and stops.
                if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Opening)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                    return;
                }
                if (!RefreshLimit())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"), 1);
                    return;
                }
                for (int i = 0; i < _selectItem.selectDef.cost.list.Count; i++)
                {
                    var cost = _selectItem.selectDef.cost.list[i];
                    // Only costs of type 5 are checked against the player's item counts here. The
                    // first shortfall names that item.
                    if (cost.type == 5 && ItemManager.GetItemCount(cost.id) < cost.count)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足无法兑换"), ItemDefined.GetInstance().GetItemName(cost.id)), 1);
                        return;
                    }
                }
                // With exactly one hero cost, the shared handler is primed with the definition and
                // the HeroSelectPanel opens with OnHeroSelect as its callback.
                if (_selectItem.selectDef.heroCost.list.Count == 1)
                {
                    HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                    HotfixActivityManager.activityReplaceHandler.HeroSelect(_selectItem.selectDef);

                    // Needs _selectItem.def for the count, camp and filters, which the null check
                    // above guarantees.
                    HeroSelectPassData data = CreateHeroSelectPassData();
                    data.needDes = GetDes();
                    data.list = GetHeroList();
                    data.data = new object[] { 101 };
                    UIManager.ShowModule("HeroSelectPanel", data);
                }
                else
                {
                    // With more than one hero cost, the set panel takes over and receives the
                    // current target and lock state.
                    HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                    _setGroup.gameObject.SetActive(true);
                    _setGroup.Init(activityInfo, _selectItem.selectDef, _selectTarget.id, _selectItem.canDef);
                }
            }
        }

        private void OnHeroSelect(object obj, List<HeroSelectItemData> dataList)
        {
            // Rejects a selection smaller than the required hero count.
            if (dataList.Count < _selectItem.def.num)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("选择英雄数量不足"), 1);
                return;
            }
            if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Opening)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                return;
            }
            // Proceeds only when the handler is still primed with this panel's definition.
            // Otherwise the callback does nothing.
            if (HotfixActivityManager.activityReplaceHandler.selectDef == _selectItem.selectDef)
            {
                List<HeroInfo> list = new List<HeroInfo>();
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (dataList[i].heroInfo != null)
                    {
                        list.Add(dataList[i].heroInfo);
                    }
                }
                // Stores the chosen heroes in slot 0 of the handler, and HeroCost reads them to
                // build sectionIdList. A false result aborts without a tip here.
                HotfixActivityManager.activityReplaceHandler.SetHeroBack(0, list);
                string sectionIdList;
                if (!HotfixActivityManager.activityReplaceHandler.HeroCost(_selectItem.selectDef, _selectTarget.id, out sectionIdList))
                {
                    return;
                }
                // The first exchange in an unlocked Exclusion group uses its own confirm text.
                // Both confirm paths then request the award, clear the handler and close the
                // selection panel.
                if (_selectItem.selectDef.type == ActivityReplaceDefinition.Exclusion && _selectItem.canDef == null)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否兑换{0},兑换后不可更换消耗"), _selectItem.selectDef.des),
                        o =>
                        {
                            // The closure reads _selectItem when the player confirms, not when the
                            // alert opens.
                            ActivityManager.ReqGetActivityAward(_selectItem.selectDef.id, _selectItem.selectDef.subId, sectionIdList);
                            HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                            UIManager.HideModule("HeroSelectPanel", true);
                        });
                    return;
                }
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否兑换{0}"), _selectItem.selectDef.des),
                    o =>
                    {
                        ActivityManager.ReqGetActivityAward(_selectItem.selectDef.id, _selectItem.selectDef.subId, sectionIdList);
                        HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                        UIManager.HideModule("HeroSelectPanel", true);
                    });
            }
        }

        private HeroSelectPassData CreateHeroSelectPassData()
        {
            // Passes OnHeroSelect as the callback, the required count and camp, and IsCanSelect as
            // the per-hero filter.
            return new HeroSelectPassData(OnHeroSelect, _selectItem.def.num, null, _selectItem.def.camp, IsCanSelect);
        }

        private bool IsCanSelect(HeroInfo info, bool isTips)
        {
            return HeroManager.IsHeroCanDelete(info, isTips);
        }

        /// <summary>
        /// Joins camp, profession and star fragments in that order and skips any that are 0. It
        /// returns an empty string when no constraint is set.
        /// </summary>
        private string GetDes()
        {
            string s = string.Empty;
            if (_selectItem.def.camp != 0)
            {
                s += string.Format(LangDefined.GetText("{0}阵营"), UnitCamp.GetName(_selectItem.def.camp));
            }
            if (_selectItem.def.pro != 0)
            {
                s += string.Format(LangDefined.GetText("{0}职业"), UnitProfession.GetName(_selectItem.def.pro));
            }
            if (_selectItem.def.rank != 0)
            {
                s += string.Format(LangDefined.GetText("{0}星"), _selectItem.def.rank);
            }
            if (!string.IsNullOrEmpty(s))
            {
                s = string.Format(LangDefined.GetText("需{0}英雄"), s);
            }
            return s;
        }

        private List<HeroSelectItemInfo> GetHeroList()
        {
            // A value of 0 in heroId, rank, camp or pro means no filter. When no filter applies,
            // list is still the handler's own list, and Sort reorders it in place.
            List<HeroInfo> list = HotfixActivityManager.activityReplaceHandler.optionList;
            if (_selectItem.def.heroId != 0)
            {
                list = list.FindAll(p => p.unitId == _selectItem.def.heroId);
            }
            if (_selectItem.def.rank != 0)
            {
                list = list.FindAll(p => p.rank == _selectItem.def.rank);
            }
            if (_selectItem.def.camp != 0)
            {
                list = list.FindAll(p => p.definition.camp == _selectItem.def.camp);
            }
            if (_selectItem.def.pro != 0)
            {
                list = list.FindAll(p => p.definition.profession == _selectItem.def.pro);
            }
            list.Sort(UnitSortUtil.HeroActiveSort);
            // Heroes already held in slot 0 go first and are flagged as selected. For example, 2
            // selected plus 5 options give 7 entries with the first two flagged.
            var selectList = HotfixActivityManager.activityReplaceHandler.SelectListByIndex(0);
            List<HeroInfo> tempList = new List<HeroInfo>();
            int len = 0;
            if (selectList != null)
            {
                tempList.AddRange(selectList);
                len = selectList.Count;
            }
            tempList.AddRange(list);
            List<HeroSelectItemInfo> result = new List<HeroSelectItemInfo>();
            for (int i = 0; i < tempList.Count; i++)
            {
                HeroSelectItemInfo item = new HeroSelectItemInfo(tempList[i], i < len);
                result.Add(item);
            }
            return result;
        }

        private void OnHelpClick(GameObject go)
        {
            // The help panel shows the activity definition's name and description.
            if (activityInfo != null)
            {
                UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
            }
        }

        public override void Start()
        {
        }
    }
}
