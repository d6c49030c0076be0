/*
 * Runs an activity panel where the player trades required heroes and resources for a reward hero,
 * with one tab per exchange entry of the activity. Init builds the tabs from the activity's child
 * definitions and then selects the first entry. A tab click comes back through OnClickItem, which
 * stores the entry in shopInfo and redraws the times label, the cost row, the reward icons and
 * both hero models from it. Cost rows and reward icons are pooled by index and only grow, so each
 * refresh first hides every child and then re-activates what it needs. OnEnable and OnDisable add
 * and remove matching button, event and per-second timer handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityExchangeHeroPanel : IGameHotFixActivityPanelInterface
    {
        #region 默认资源
        private UILabel _timeLabel;
        private UILabel _desLabel;
        GameObject tabPrefab;
        GameObject exchangeItemPrefab;
        #endregion
        public ActivityShopDefinition _curshopDefinition;
        private UIModelView _heroModel1;
        private UIModelView _heroModel2;
        private UILabel heroName1;
        private UILabel heroName2;
        private UISprite heroCamp1;
        private UISprite heroCamp2;

        private UILabel _timesLabel;
        private UISprite _buyButton;
        private UIGrid _grid;
        private UIGrid _commodityGrid;
        UIScrollView _uiSv;
        /// <summary>
        /// Pooled cost-row items, reused by position through AddItem: hero requirement slots come
        /// first, then cost entries.
        /// </summary>
        List<ActivityShopCurrencyItem> _itemList;

        UIScrollView _commoditySv;
        /// <summary>
        /// Pooled reward icons from the shared icon cache, reused by position in
        /// RefreshCommodityList.
        /// </summary>
        ListCache<CommonIcon> _commodityList;
        GameObject _addSignParent;
        /// <summary>
        /// Clones of _addSignObj. Clone i is placed midway between cost items i and i + 1.
        /// </summary>
        List<GameObject> _addSignList = new List<GameObject>();
        GameObject _addSignObj;
        #region Tab
        HotfixCurrencyLoopScrollView _tabSv;
        /// <summary>
        /// Replaced in Awake by the tab grid's cell width. RefreshTabList uses it to decide whether
        /// all tabs fit inside the panel.
        /// </summary>
        private int tabWidth = 10;
        /// <summary>
        /// One entry per child definition, in the same order as the tab data. OnClickItem searches
        /// it by subId.
        /// </summary>
        List<ActivityShopItemInfo> infosTemps = new List<ActivityShopItemInfo>();
        GameObject _btnDetail;
        #endregion

        /// <summary>
        /// The entry currently shown. Every refresh method reads it, so it must be set through
        /// OnClickItem or InitCurShopInfo before they run.
        /// </summary>
        ActivityShopItemInfo shopInfo;
        /// <summary>
        /// Caches child widgets by fixed hierarchy paths. The model views and the loop scroll view
        /// are added as components here, not looked up. The plus-sign template is hidden and only
        /// its clones are shown, under a new AddSignParent child.
        /// </summary>
        public override void Awake()
        {
            var prefabMount = gameObject.GetComponent<PrefabMount>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _commodityList = new ListCache<CommonIcon>(null);
            tabPrefab = prefabMount.GetGameObject("ActivityExchangeHeroTab");
            exchangeItemPrefab = prefabMount.GetGameObject("ActivityShopCurrencyItem");
            _itemList = new List<ActivityShopCurrencyItem>();

            _timesLabel = transform.Find("CostShow/TimesLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("CostShow/BuyButton").GetComponent<UISprite>();
            _uiSv = transform.Find("CostShow/ScrollView").GetComponent<UIScrollView>();
            _grid = transform.Find("CostShow/ScrollView/Grid").GetComponent<UIGrid>();
            _commoditySv = transform.Find("CostShow/CommodityScrollView").GetComponent<UIScrollView>();
            _commodityGrid = transform.Find("CostShow/CommodityScrollView/Grid").GetComponent<UIGrid>();
            _heroModel1 = transform.Find("HeroShowGroup/HeroModel1").AddComponent<UIModelView>();
            _heroModel2 = transform.Find("HeroShowGroup/HeroModel2").AddComponent<UIModelView>();
            heroName1 = transform.Find("HeroInfo1/Label").GetComponent<UILabel>();
            heroName2 = transform.Find("HeroInfo2/Label").GetComponent<UILabel>();
            heroCamp1 = transform.Find("HeroInfo1/Icon").GetComponent<UISprite>();
            heroCamp2 = transform.Find("HeroInfo2/Icon").GetComponent<UISprite>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _addSignObj = transform.Find("AddSign").gameObject;
            _addSignObj.SetActive(false);
            _addSignParent = NGUITools.AddChild(this.gameObject, new GameObject("AddSignParent"));
            _btnDetail = this.transform.Find("BtnDetail").gameObject;
            var tabSv = transform.Find("ScrollView");
            var tabSvGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _tabSv = tabSv.AddComponent<HotfixCurrencyLoopScrollView>();
            tabWidth = (int)tabSvGrid.cellWidth;
            _tabSv.ConfigScrollView(tabPrefab, ArrangeDirection.Horizontal, tabSvGrid.cellWidth, tabSvGrid.cellHeight, 0, 1, true);
        }

        /// <summary>
        /// Order matters: RefreshTabList fills infosTemps, and OnClickItem searches it. The first
        /// child's subId is passed with tab index 0, so the activity needs at least one child
        /// definition.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            ResInit();
            RefreshTabList();
            OnClickItem(info.definition.childList[0].subId, 0);
            SecondTick();
        }

        /// <summary>
        /// Sets the current entry and redraws every entry-dependent part of the panel.
        /// </summary>
        public void InitCurShopInfo(ActivityShopItemInfo info)
        {
            this.shopInfo = info;
            ShowTimes();
            RefreshList();
            RefreshCommodityList();
            RefreshModel();
        }
        /// <summary>
        /// The left model shows the first required hero id. The right model shows the unit whose id
        /// is the first entry of getList. A model is cleared when its source list is missing or
        /// empty, and its name and camp widgets are left unchanged in that case.
        /// </summary>
        public void RefreshModel()
        {

            if (shopInfo.activityDef.heroIds != null && shopInfo.activityDef.heroIds.Length > 0)
            {
                this._heroModel1.InitNew(new HeroInfo() { unitId = shopInfo.activityDef.heroIds[0] }, 70f, "idle");
                var definition = UnitDefined.GetInstance().GetUnitDefinition(shopInfo.activityDef.heroIds[0]);
                this.heroCamp1.spriteName = UIUtil.GetCommonIconCamp(definition.camp);
                this.heroName1.text = definition.name;
            }
            else
                _heroModel1.Clear();
            if (shopInfo.activityDef.getList != null && shopInfo.activityDef.getList.list != null && shopInfo.activityDef.getList.list.Count > 0)
            {
                this._heroModel2.InitNew(new HeroInfo() { unitId = shopInfo.activityDef.getList.list[0].id }, 70f, "idle");
                var definition = UnitDefined.GetInstance().GetUnitDefinition(shopInfo.activityDef.getList.list[0].id);
                this.heroCamp2.spriteName = UIUtil.GetCommonIconCamp(definition.camp);
                this.heroName2.text = definition.name;
            }
            else
                _heroModel2.Clear();
        }

        /// <summary>
        /// Fills the cost row. One hero slot is added for each index valid in all five parallel
        /// hero arrays, then one item for each cost entry. For example, 2 hero slots and 1 cost
        /// entry give index 3. With a 100 cell width and a 400-wide panel, 300 &lt; 400, so the row
        /// is centred; otherwise it is left-aligned so it can scroll.
        /// </summary>
        private void RefreshList()
        {
            NGUITools.SetActiveChildren(this._grid.gameObject, false);
            var min = GetMin(shopInfo.activityDef);
            var index = 0;
            for (int i = 0; i < min; i++)
            {
                var tmp = AddItem(index);
                tmp.index = i;
                tmp.Init(shopInfo.activityDef.heroRanks[i], shopInfo.activityDef.heroCamps[i], shopInfo.activityDef.heroIds[i], shopInfo.activityDef.heroPros[i],
                    shopInfo.activityDef.heroNums[i], shopInfo.activityDef);
                index++;
            }
            //消耗列表
            if (shopInfo.activityDef.costList != null)
            {
                var list = shopInfo.activityDef.costList.list;
                for (int i = 0; i < list.Count; i++)
                {
                    var tmp = AddItem(index);
                    tmp.Init(list[i]);
                    index++;
                }
            }
            if (_grid.cellWidth * index < _uiSv.panel.width)
            {
                _grid.pivot = UIWidget.Pivot.Center;
                _uiSv.contentPivot = UIWidget.Pivot.Center;
            }
            else
            {
                _grid.pivot = UIWidget.Pivot.Left;
                _uiSv.contentPivot = UIWidget.Pivot.Left;
            }

            // The grid must reposition before RepositionAddSign runs, because the signs take their
            // positions from the items' laid-out positions.
            _grid.Reposition();
            _uiSv.ResetPosition();
            RepositionAddSign(index);
        }
        private void RefreshCommodityList()
        {
            NGUITools.SetActiveChildren(this._commodityGrid.gameObject, false);
            // If getList is null, every icon stays hidden and the grid is not repositioned.
            if (shopInfo.activityDef.getList != null)
            {
                var index = 0;
                var list = shopInfo.activityDef.getList.list;
                for (int i = 0; i < list.Count; i++)
                {

                    var tmpInfo = list[i];
                    // The icon list grows only when this entry has more rewards than any earlier
                    // one.
                    if (index >= _commodityList.Count)
                    {
                        var tmpIcon = GameObjectPoolManager.iconCache.AddComponent(this._commodityGrid.gameObject);
                        _commodityList.Add(tmpIcon);
                    }
                    var icon = _commodityList[index];
                    // Runs on every refresh, so a reused icon gets the component only once.
                    if (icon.GetComponent<TwoDragScrollView>() == null)
                        icon.AddComponent<TwoDragScrollView>();
                    icon.isTrigger = true;
                    icon.SetSize(90, 90);
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, tmpInfo.id, tmpInfo.type, tmpInfo.count, false, icon.gameObject, TipsTriggerType.LongPress, 2);
                    icon.SetGetNum(tmpInfo.count);
                    index++;
                }

                _commodityGrid.Reposition();
                _commoditySv.ResetPosition();
            }
        }
        #region 兑换列表
        /// <summary>
        /// Builds one loop-scroll record per child definition. The keys "info" and "clickCallback"
        /// are read back by ActivityExchangeHeroTab.Init, so both sides must use the same names.
        /// uid is the entry's subId.
        /// </summary>
        public void RefreshTabList()
        {
            infosTemps.Clear();
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < base.activityInfo.definition.childList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                var def = base.activityInfo.definition.childList[i] as ActivityShopDefinition;
                var shopInfo = new ActivityShopItemInfo();
                shopInfo.activityInfo = base.activityInfo;
                shopInfo.activityDef = def;
                infosTemps.Add(shopInfo);
                info.uid = def.subId;
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = shopInfo;
                System.Action<uint, int> action = OnClickItem;
                info.hotfixExtendedDict["clickCallback"] = action;
                infos.Add(info);
            }
            _tabSv.immediatelyNum = 6;
            _tabSv.isImmediately = true;
            _tabSv.Init(infos, -1, false);
            ClassPrivateTool.CallPrivateMethod(_tabSv, "Validate");
            ClassPrivateTool.CallPrivateMethod(_tabSv, "Validate");
            ClassPrivateTool.CallPrivateMethod(_tabSv, "Validate");
            ClassPrivateTool.CallPrivateMethod(_tabSv, "Validate");
            ClassPrivateTool.CallPrivateMethod(_tabSv, "Validate");

            var uisv = _tabSv.scrollView;
            // Tabs are centred when they all fit. For example, 5 tabs × 120 = 600 < 800 panel
            // width gives Center; otherwise Left.
            if (uisv.panel.width > infos.Count * tabWidth)
            {

                uisv.contentPivot = UIWidget.Pivot.Center;
            }
            else
            {
                uisv.contentPivot = UIWidget.Pivot.Left;
            }
            // ResetPosition runs after a 0.1 s timeout instead of straight away.
            Tick.AddTimeoutInvoke(() =>
            {
                uisv.ResetPosition();
            }, 0.1f);
        }

        #endregion
        /// <summary>
        /// When GetAwardLeftTimes sets the out flag, the remaining count is shown and the buy
        /// button is greyed at zero or below. Otherwise the unlimited-purchase text is shown. The
        /// button is also greyed in both cases when the mutex-group check fails.
        /// </summary>
        private void ShowTimes()
        {
            bool typeInfinity = false;
            var leftTimes = ActivityManager.GetAwardLeftTimes(shopInfo.activityInfo, shopInfo.activityDef, out typeInfinity);
            var mutex = !HotActivityShopHandler.VerifyMutexGroup(shopInfo.activityInfo, shopInfo.activityDef, false);
            if (typeInfinity)
            {
                _timesLabel.text = leftTimes.ToString();
                _buyButton.SetGray(leftTimes <= 0 || mutex);
            }
            else
            {
                _timesLabel.text = LangDefined.GetText("无限购");
                _buyButton.SetGray(mutex);
            }
        }
        /// <summary>
        /// Returns the shortest length among the five parallel hero arrays, or 0 if any of them is
        /// null. For example, lengths 3, 2, 4, 3, 3 give 2, so RefreshList never indexes past any
        /// array.
        /// </summary>
        private int GetMin(ActivityShopDefinition def)
        {
            if (def.heroIds != null
             && def.heroRanks != null
             && def.heroCamps != null
             && def.heroPros != null
             && def.heroNums != null)
            {
                var max = def.heroIds.Length;
                if (max > def.heroRanks.Length)
                    max = def.heroRanks.Length;
                if (max > def.heroCamps.Length)
                    max = def.heroCamps.Length;
                if (max > def.heroPros.Length)
                    max = def.heroPros.Length;
                if (max > def.heroNums.Length)
                    max = def.heroNums.Length;
                return max;
            }
            else
                return 0;
        }
        /// <summary>
        /// Returns the pooled item at this position and re-activates it, or creates one under the
        /// grid when the pool is too short. TwoDragScrollView is added only on creation, so a
        /// reused item never gets a second copy.
        /// </summary>
        private ActivityShopCurrencyItem AddItem(int itemCount)
        {
            if (itemCount >= _itemList.Count)
            {
                var shopGoodItemObj = NGUITools.AddChild(_grid.gameObject, exchangeItemPrefab);
                var level = shopGoodItemObj.GetComponent<ActivityShopCurrencyItem>();
                level.gameObject.AddComponent<TwoDragScrollView>();
                _itemList.Add(level);
                return level;
            }
            else
            {
                var item = _itemList[itemCount];
                item.gameObject.SetActive(true);
                return item;
            }
        }

        /// <summary>
        /// With count items there are count - 1 signs. For example, 3 items give signs at the
        /// midpoints of items 0–1 and 1–2. Any extra clones are hidden. For count 0 or 1, the first
        /// loop does nothing and Math.Max starts the hide loop at 0, so every sign is hidden.
        /// </summary>
        private void RepositionAddSign(int count)
        {
            for (int i = 0; i < count - 1; i++)
            {
                if (i >= _addSignList.Count)
                {
                    var tmp = NGUITools.AddChild(_addSignParent, _addSignObj);
                    _addSignList.Add(tmp);
                }
                _addSignList[i].SetActive(true);
                _addSignList[i].transform.position = (_itemList[i].transform.position + _itemList[i + 1].transform.position) / 2;
            }
            for (int i = Math.Max(0, count - 1); i < _addSignList.Count; i++)
                _addSignList[i].SetActive(false);
        }
        /// <summary>
        /// Shows the resource toolbar only when the activity defines title item ids. The toolbar
        /// widget is registered under a key built from this panel's name.
        /// </summary>
        private void ResInit()
        {
            var tmp = this.transform.Find("ResourcesToolBar");
            if (tmp != null)
            {
                if (base.activityInfo != null && base.activityInfo.definition.titleItemId != null && base.activityInfo.definition.titleItemId.Length > 0)
                {
                    tmp.gameObject.SetActive(true);
                    tmp.transform.localPosition = new Vector3(500, 316);
                    var infolist = ComponentUtil.CreateResourceBar(base.activityInfo.definition.titleItemId);
                    var info = new ResourcesToolBarInfo();
                    info.parent = tmp.gameObject;
                    info.infoList = infolist;
                    var ids = base.activityInfo.definition.relationIds;
                    if (ids != null)
                    {
                        // Relation ids are paired with toolbar entries by position, for only as
                        // many as both lists hold.
                        var count = Math.Min(infolist.Count, ids.Length);
                        for (int i = 0; i < count; i++)
                        {
                            var acinfo = ActivityManager.GetActivityInfo(ids[i]);
                            // Only a related shop activity that has children gets an add-button
                            // callback, which opens the resource exchange panel for that activity.
                            if (acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                            {
                                infolist[i].addButtonBack = (id) =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                                };
                            }

                        }
                    }



                    UIManager.ShowWidget(typeof(ResourcesToolBar).Name, panel.name + typeof(ResourcesToolBar).Name, info, "c", 0, 0);
                }
                else
                    tmp.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Called once from Init and then every second while the panel is enabled. The label keeps
        /// its old text when no description is returned.
        /// </summary>
        public void SecondTick()
        {
            string time;
            if (ActivityManager.GetActivityTimeDes(out time, base.activityInfo, false))
                _timeLabel.text = time;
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

        /// <summary>
        /// Only the local references are dropped here. The pooled icons are handed back through
        /// _commodityList.OnDisable in OnDisable.
        /// </summary>
        public override void OnDestory()
        {
            if (_itemList != null)
            {
                _itemList.Clear();
                _commodityList.Clear();
            }

        }

        public override void Start()
        {
        }

        /// <summary>
        /// Each handler added here is removed in OnDisable. Without the removal, re-enabling the
        /// panel would fire each handler twice.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotActivityShopHandler.OnSelectHeroComplete += OnSelectHeroComplete;
            UIEventListener.Get(_btnDetail).onClick += OnClickHelp;
            Tick.AddSecondsInvoke(SecondTick);
        }

        public override void OnDisable()
        {
            if (_itemList != null)
            {
                _commodityList.OnDisable();
            }
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_btnDetail).onClick -= OnClickHelp;
            HotActivityShopHandler.OnSelectHeroComplete -= OnSelectHeroComplete;
            Tick.RemoveSecondsInvoke(SecondTick);
        }
        /// <summary>
        /// Every award event refreshes the remaining-times display, whatever its arguments.
        /// </summary>
        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            ShowTimes();
        }
        private void OnSelectHeroComplete(int obj)
        {
            RefreshModel();
        }
        #region 领取按钮
        /// <summary>
        /// Scans every cached entry. If two entries shared a subId, each would be applied in turn
        /// and the last one would stay shown. dataIndex only moves the tab highlight.
        /// </summary>
        private void OnClickItem(uint subId, int dataIndex)
        {
            foreach (var info in infosTemps)
            {
                if (info.activityDef.subId == subId)
                {
                    this.shopInfo = info;
                    this.InitCurShopInfo(info);
                    _tabSv.SelectIndex(dataIndex);
                }
            }
        }

        private void OnClickHelp(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { base.activityInfo.definition.name, base.activityInfo.definition.des });
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: definition present, mutex group,
        /// activity still open, exchange count not used up, then hero cost. HeroCost also outputs
        /// the command string sent with the request.
        /// </summary>
        private void OnBuyClick(GameObject go)
        {
            if (shopInfo.activityDef == null) return;
            if (!HotActivityShopHandler.VerifyMutexGroup(shopInfo.activityInfo, shopInfo.activityDef, true)) return;
            if (ActivityManager.GetActivityOpenState(shopInfo.activityInfo) != ActivityOpenState.Begining)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                return;
            }
            if (ActivityManager.IsGetAwardOver(shopInfo.activityInfo, shopInfo.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"), 1);
                return;
            }
            string resetCommand;
            if (!ActivityManager.activityShopHandler.HeroCost(shopInfo.activityDef, out resetCommand)) return;
            var list = shopInfo.activityDef.costList != null ? shopInfo.activityDef.costList.list : null;
            // Only ITEM and EQUIP costs are checked against held counts here. Other cost types
            // pass this loop unchecked.
            for (int i = 0; list != null && i < list.Count; i++)
            {
                var tmp = list[i];
                if (tmp.type == AwardType.ITEM)
                {
                    if (tmp.count > ItemManager.GetItemCount(tmp.id))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                        return;
                    }

                }
                else if (tmp.type == AwardType.EQUIP)
                {
                    var count = EquipManager.GetEquipCount(tmp.id);
                    if (tmp.count > count)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                        return;
                    }
                }
            }
            // A nonzero choose group asks for confirmation before sending. The confirm callback
            // captures resetCommand and the current shopInfo.
            if (HotActivityShopDefinition.GetChoseGroup(shopInfo.activityDef) != 0)
            {
                AlertInfo info = new AlertInfo();
                info.title = LangDefined.GetText("提示");
                info.message = string.Format(LangDefined.GetText("是否确实使用{0}进行兑换，如使用{1}进行兑换，则无法使用其他英雄兑换"), shopInfo.activityDef.des, shopInfo.activityDef.des);
                info.OnConfirm = (o) =>
                {
                    ActivityManager.ReqGetActivityAward(shopInfo.activityDef.id, shopInfo.activityDef.subId, resetCommand);
                };
                UIManager.ShowAlert(typeof(DefaultConfirmAlertPanel).Name, info);
            }
            else
            {
                ActivityManager.ReqGetActivityAward(shopInfo.activityDef.id, shopInfo.activityDef.subId, resetCommand);
            }


        }

        #endregion
    }
}
