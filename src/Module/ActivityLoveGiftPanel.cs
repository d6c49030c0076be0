/*
 * Runs a draw-style activity panel in which the player spends a cost item to draw one or ten
 * rewards from a pool, and can buy the cost and love items, refresh the pool, and browse a related
 * shop activity. Awake finds the child widgets and configures the two scroll views. Init then
 * loads the gift info and fills the shop, the buttons, the buy bars, the timer and the pool lists.
 * OnEnable and OnDisable attach and detach the click handlers and the handler events as a pair. A
 * draw click records the current step, sets _isLock and sends a join request; the handler's award
 * event then shows the reward panel, either at once or after a one-second coroutine, and that
 * clears the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    /// <summary>
    /// Overrides the hot-fix activity panel hooks; activityInfo, panel and transform used below
    /// come from the base type.
    /// </summary>
    public class ActivityLoveGiftPanel : Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Template for the special-grid children; SetItem overwrites it with the prefab from the
        /// mount.
        /// </summary>
        public GameObject ActivityLoveGiftItem;//稀有奖励
        public GameObject ActivityLoveGiftLoopItem;//奖池
        /// <summary>
        /// Related shop activity taken from the first relation id; it stays null when there is
        /// none, and RefreshShop then shows an empty list.
        /// </summary>
        private ActivityInfo _shopInfo;
        private UILabel _timeLabel;
        private UILabel _timesLabel;
        private GameObject _oneButton;
        private UILabel _oneCostLabel;
        private UILabel _oneLabel;
        private ItemIconLoad _oneIcon;
        private ItemIconLoad _costIcon1;
        private GameObject _tenButton;
        private UILabel _tenCostLabel;
        private UILabel _tenLabel;
        private ItemIconLoad _tenIcon;
        private ItemIconLoad _costIcon2;
        private GameObject _helpButton;
        private GameObject _refreshButton;
        private UILabel _refreshLabel;

        /// <summary>
        /// Scroll view holding the ordinary pool cells, rebuilt by RefreshOrdinaryList.
        /// </summary>
        private HotfixCurrencyLoopScrollView _giftSv;

        private UIGrid _specialGrid;
        private UIGrid _activityBar;
        private TweenPosition _effect;
        private GameObject _effect1;
        /// <summary>
        /// Optional toggle that chooses whether the reward panel waits for the one-second animation
        /// delay.
        /// </summary>
        private ToggleButton _stateButton;
        private ActivityBarItem _barItem;
        /// <summary>
        /// Buy descriptors are created on first use and then reused, so that each callback is
        /// subscribed only once.
        /// </summary>
        private ActivityShopBuyInfo _buyInfo;
        private ActivityBarItem _loveItem;
        private ActivityShopBuyInfo _loveInfo;

        /// <summary>
        /// Scroll view for the related shop items, filled by RefreshShop.
        /// </summary>
        protected HotfixCurrencyLoopScrollView _scrollView;
        private ActivityLoveGiftInfo _giftInfo;
        /// <summary>
        /// Step value before the latest draw; ShowGetPanel rewards list positions from this value
        /// up to the current step.
        /// </summary>
        private int _effectStep;

        private List<ActivityLoveGiftItem> _sortList = new List<ActivityLoveGiftItem>();
        /// <summary>
        /// Pool of special-grid items that RefreshSpecialList reuses and hides instead of
        /// destroying.
        /// </summary>
        private List<ActivityLoveGiftItem> _spList = new List<ActivityLoveGiftItem>();

        /// <summary>
        /// Runs when the manager's activity list is reset. It re-initialises only when the manager
        /// now holds a different ActivityInfo object for the same id, and returns early if the new
        /// definition has no children. Unlike Init, it leaves _shopInfo at its previous value when
        /// the new definition has no relation ids.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(activityInfo.id);
                // This is a reference comparison, so a refreshed object with the same id still
                // triggers the rebuild.
                if (info != null && info != activityInfo)
                {
                    if (info.definition.childList.Count <= 0)
                    {
                        return;
                    }

                    if (panel != null)
                    {
                        ((BaseActivityPanel)panel).BaseInit(info);
                    }

                    ActivityLoveGiftInfo temp = HotfixActivityManager.activityLoveGiftHandler.GetInfo(info);
                    // A null result keeps the previous _giftInfo rather than clearing it.
                    if (temp != null)
                    {
                        _giftInfo = temp;
                        _giftInfo.GetInfoList();
                    }

                    if (info.definition.relationIds != null && info.definition.relationIds.Length > 0)
                    {
                        _shopInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Supplies prefabs by name for the scroll cells, the special items and the bar items.
        /// </summary>
        protected Dalnoro.Mount.PrefabMount _prefabMount;

        /// <summary>
        /// Every Find path except StateButton must exist; a missing child makes the following
        /// GetComponent or gameObject access throw.
        /// </summary>
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
            _refreshButton = transform.Find("RefreshButton").gameObject;
            _refreshLabel = transform.Find("Cost/NumLabel").GetComponent<UILabel>();

            _oneButton = transform.Find("OneButton").gameObject;
            _oneCostLabel = _oneButton.transform.Find("NumLabel").GetComponent<UILabel>();
            // The icon loaders are added at runtime and are filled later by RefreshButton with
            // item ids.
            _costIcon1 = _oneButton.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _tenButton = transform.Find("TenButton").gameObject;
            _tenCostLabel = _tenButton.transform.Find("NumLabel").GetComponent<UILabel>();
            _costIcon2 = _tenButton.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _helpButton = transform.Find("HelpButton").gameObject;

            _giftSv = transform.Find("GiftSv").AddComponent<HotfixCurrencyLoopScrollView>();
            _specialGrid = transform.Find("SpecialGrid").GetComponent<UIGrid>();
            _activityBar = transform.Find("ActivityBar").GetComponent<UIGrid>();

            _tenLabel = transform.Find("TenLabel").GetComponent<UILabel>();
            _tenIcon = _tenLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _oneLabel = transform.Find("OneLabel").GetComponent<UILabel>();
            _oneIcon = _oneLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _scrollView = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            _effect = transform.Find("Effect").GetComponent<TweenPosition>();
            _effect1 = transform.Find("Effect1").gameObject;


            // StateButton is optional; every later use either checks it for null or is reachable
            // only when it exists.
            if (transform.Find("StateButton") != null)
            {
                _stateButton = transform.Find("StateButton").GetComponent<ToggleButton>();
            }

            // Must run after _scrollView and _giftSv are assigned, because SetItem configures both
            // of them.
            SetItem();
        }

        /// <summary>
        /// 主界面小条目设置
        /// </summary>
        public virtual void SetItem()
        {
            GameObject items = _prefabMount.GetGameObject("ActivityLoveGiftShopItem");
            _scrollView.ConfigScrollView(items, ArrangeDirection.Vertical, 136, 182, 0f, 2);
            _scrollView.immediatelyNum = 5;
            _scrollView.isImmediately = true;

            // Loads the special-item template here so that RefreshSpecialList can clone it.
            ActivityLoveGiftItem = _prefabMount.GetGameObject("ActivityLoveGiftItem");

            items = _prefabMount.GetGameObject("ActivityLoveGiftLoopItem");
            _giftSv.ConfigScrollView(items, ArrangeDirection.Vertical, 122, 126, 0f, 5);
            _giftSv.immediatelyNum = 10;
            _giftSv.isImmediately = true;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// Runs the steps in a fixed order: RefreshButton sets _def, and RefreshBarItem reads _def,
        /// so it must come after it. The lock is cleared so that a draw left pending from an
        /// earlier activation cannot block input.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            if (_stateButton != null)
            {
                _stateButton.selected = HotfixPlayerPrefsUtil.GetActivityLoveGiftAnim();
            }

            _isLock = false;
            // With no child definitions, _giftInfo and _shopInfo keep their earlier values and
            // nothing is drawn.
            if (info.definition.childList.Count <= 0)
            {
                return;
            }

            _giftInfo = HotfixActivityManager.activityLoveGiftHandler.GetInfo(info);
            // Cleared first so that an activity without relation ids shows no shop left over from
            // a previous one.
            _shopInfo = null;
            if (info.definition.relationIds != null && info.definition.relationIds.Length > 0)
            {
                _shopInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[0]);
            }

            RefreshShop();
            RefreshButton();
            RefreshBarItem();
            RefreshTime();
            // When the pool is empty or used up, RefreshReq sends a reset request instead, and the
            // list is redrawn by the ActivityLoveGiftResetActivity event.
            if (RefreshReq())
            {
                RefreshList();
            }
        }

        /// <summary>
        /// Builds one shop cell per child definition of the related activity. Each cell's
        /// dictionary holds the shared activity under "info" and its own definition under "def".
        /// </summary>
        private void RefreshShop()
        {
            List<HotfixCurrencyLoopBaseInfo> hotfixBaseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            if (_shopInfo != null)
            {
                for (int i = 0; i < _shopInfo.definition.childList.Count; i++)
                {
                    // The as-cast yields null for a child that is not an ActivityShopDefinition,
                    // and the cell is still added with that null def.
                    ActivityShopDefinition itemInfo = _shopInfo.definition.childList[i] as ActivityShopDefinition;
                    HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                    baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    baseInfo.hotfixExtendedDict["info"] = _shopInfo;
                    baseInfo.hotfixExtendedDict["def"] = itemInfo;
                    hotfixBaseInfos.Add(baseInfo);
                }
            }

            _scrollView.Init(hotfixBaseInfos, -1);
        }

        /// <summary>
        /// Rebuilds both pool lists and hides the two effect objects.
        /// </summary>
        private void RefreshList()
        {
            RefreshOrdinaryList();
            RefreshSpecialList();
            _effect1.gameObject.SetActive(false);
            _effect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reuses pooled items by index. For example, with 3 special entries and 5 pooled items,
        /// items 0 to 2 are re-initialised and items 3 and 4 are hidden; with 7 entries, items 5
        /// and 6 are created.
        /// </summary>
        private void RefreshSpecialList()
        {
            ActivityLoveGiftItem temp = null;
            for (int i = 0; i < _giftInfo.sList.Count; i++)
            {
                if (i >= _spList.Count)
                {
                    HotfixItem item = NGUITools.AddChild(_specialGrid.gameObject, ActivityLoveGiftItem).GetComponent<HotfixItem>();
                    // A freshly cloned item gets its hot-fix panel bound by the
                    // ActivityLoveGiftItem class name before it is used.
                    if (item.panel == null)
                    {
                        item.InitWithHotfixName(typeof(ActivityLoveGiftItem).Name);
                    }

                    temp = item.panel as ActivityLoveGiftItem;
                    _spList.Add(temp);
                }
                else
                {
                    temp = _spList[i];
                    temp.gameObject.SetActive(true);
                }

                temp.Init(activityInfo, _giftInfo, _giftInfo.sList[i]);
            }

            for (int i = _giftInfo.sList.Count; i < _spList.Count; i++)
            {
                _spList[i].gameObject.SetActive(false);
            }

            _specialGrid.Reposition();
        }

        /// <summary>
        /// Sorts a copy, so the list returned by GetInfoList keeps its order. ShowGetPanel indexes
        /// that list by step position.
        /// </summary>
        private void RefreshOrdinaryList()
        {
            List<ActivityLoveGiftSubInfo> list = _giftInfo.GetInfoList();
            List<ActivityLoveGiftSubInfo> sortList = new List<ActivityLoveGiftSubInfo>();
            sortList.AddRange(list);
            // Syncing _effectStep with step means that a later ShowGetPanel without a new draw
            // reports no pool items.
            _effectStep = _giftInfo.step;//当前步数

            sortList.Sort(ActivityLoveGiftHandler.onCustomSort);

            List<HotfixCurrencyLoopBaseInfo> hotfixBaseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < sortList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["giftInfo"] = _giftInfo;
                baseInfo.hotfixExtendedDict["subInfo"] = sortList[i];
                hotfixBaseInfos.Add(baseInfo);
            }

            _giftSv.Init(hotfixBaseInfos, -1);
        }

        /// <summary>
        /// Redraws the existing ordinary cells from their current data without rebuilding the list,
        /// then rebuilds the special list.
        /// </summary>
        private void RefreshListOlny()
        {
            _giftSv.UpdateAllItem();

            RefreshSpecialList();
        }

        /// <summary>
        /// Removing before adding keeps repeated Init calls from registering the per-second
        /// callback twice. The direct call fills the label before the first tick.
        /// </summary>
        private void RefreshTime()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            SecondsInvoke();
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// Called every second while the panel is enabled and writes the activity's time
        /// description into the time label.
        /// </summary>
        private void SecondsInvoke()
        {
            string temp = string.Empty;
            ActivityManager.GetActivityTimeDes(out temp, activityInfo, true);
            _timeLabel.text = temp;
        }

        /// <summary>
        /// First child definition of the activity, or null when there are no children; most
        /// handlers below read it.
        /// </summary>
        private ActivityLoveGiftDefinition _def;

        /// <summary>
        /// Derives all button labels from _def. For example, with loveNum 5 and costNum 2, the
        /// one-draw button shows 2 and gives 5, and the ten-draw button shows 2 × Ten and gives 5 ×
        /// Ten.
        /// </summary>
        private void RefreshButton()
        {
            _def = null;
            if (activityInfo != null && activityInfo.definition.childList.Count > 0)
            {
                _def = activityInfo.definition.childList[0] as ActivityLoveGiftDefinition;
                _refreshLabel.text = _def.refreshDiamond.ToString();

                var state = IsRefreshButton();
                // A refreshDiamond of 0 shows the refresh button without a cost label.
                _refreshLabel.gameObject.SetActive(state && _def.refreshDiamond != 0);//状态且刷新钻石>0显示Cost
                _refreshButton.gameObject.SetActive(state);

                //兑换消耗图标
                _costIcon1.Init(_def.costId);
                _costIcon2.Init(_def.costId);

                //兑换爱心
                _oneLabel.text = _def.loveNum.ToString();
                _tenLabel.text = (_def.loveNum * ActivityLoveGiftHandler.Ten).ToString();

                _oneIcon.Init(_def.loveId);
                _tenIcon.Init(_def.loveId);

                //兑换消耗数量
                _oneCostLabel.text = _def.costNum.ToString();
                _tenCostLabel.text = (_def.costNum * ActivityLoveGiftHandler.Ten).ToString();
            }
            // Runs even when _def is null; RefreshStep checks for that itself.
            RefreshStep();
        }

        /// <summary>
        /// With refreshType 1, refreshing is allowed only once step is greater than every special
        /// entry's sort. For example, with sorts 3 and 8, step 5 gives false and step 9 gives true.
        /// Any other refreshType always gives true.
        /// </summary>
        private bool IsRefreshButton()
        {
            if (_def == null)
            {
                return false;
            }

            if (_def.refreshType == 1)
            {
                _giftInfo.GetInfoList();
                for (int i = 0; i < _giftInfo.sList.Count; i++)
                {
                    if (_giftInfo.step <= _giftInfo.sList[i].sort)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates each buy bar the first time its cost is positive, and afterwards only shows or
        /// hides it. The grid is repositioned so that a hidden bar leaves no gap.
        /// </summary>
        private void RefreshBarItem()
        {
            if (_def.costDiamond > 0)
            {
                if (_barItem == null)
                {
                    _barItem = NGUITools.AddChild(_activityBar.gameObject, _prefabMount.GetGameObject("ActivityBarItem")).GetComponent<ActivityBarItem>();
                }
                else
                {
                    _barItem.gameObject.SetActive(true);
                }

                // Re-initialised on every refresh so that the bar tracks the current costId.
                _barItem.Init((byte)AwardType.ITEM, _def.costId, OnCallBack);
            }
            else if (_barItem != null)
            {
                _barItem.gameObject.SetActive(false);
            }

            if (_def.loveDiamond > 0)
            {
                if (_loveItem == null)
                {
                    _loveItem = NGUITools.AddChild(_activityBar.gameObject, _prefabMount.GetGameObject("ActivityBarItem")).GetComponent<ActivityBarItem>();
                }
                else
                {
                    _loveItem.gameObject.SetActive(true);
                }

                _loveItem.Init((byte)AwardType.ITEM, _def.loveId, OnLoveCallBack);
            }
            else if (_loveItem != null)
            {
                _loveItem.gameObject.SetActive(false);
            }

            _activityBar.Reposition();
        }

        /// <summary>
        /// With no purchase limit (limitBuy2 of 0 or less), it opens the get-way panel for the love
        /// item instead of the exchange panel. Otherwise the remaining limit is limitBuy2 minus
        /// buyLoveTimes, floored at 0. For example, a limit of 5 with 3 bought leaves 2, and with 6
        /// bought leaves 0.
        /// </summary>
        private void OnLoveCallBack(ActivityBarItem obj)
        {
            if (_def.loveDiamond > 0)
            {
                if (_def.limitBuy2 <= 0)
                {
                    UIManager.ShowModule("GetWayPanel", _def.loveId, true, false);
                    return;
                }

                // The callback is attached only when the descriptor is first created; later calls
                // refresh only the id and the count, so repeated clicks do not stack handlers.
                if (_loveInfo == null)
                {
                    _loveInfo = new ActivityShopBuyInfo();
                    _loveInfo.get = new AwardInfoDefinition();
                    _loveInfo.get.type = (byte)AwardType.ITEM;
                    _loveInfo.get.id = _def.loveId;
                    _loveInfo.cost = new AwardInfoDefinition();
                    _loveInfo.cost.type = (byte)AwardType.ITEM;
                    _loveInfo.cost.id = 2;
                    _loveInfo.cost.count = (int)_def.loveDiamond;
                    _loveInfo.onCallBack += OnBuyLoveCallBack;
                }
                else
                {
                    _loveInfo.get.id = _def.loveId;
                    _loveInfo.cost.count = (int)_def.loveDiamond;
                }

                if (_def.limitBuy2 > _giftInfo.buyLoveTimes)
                {
                    _loveInfo.limit = (int)(_def.limitBuy2 - _giftInfo.buyLoveTimes);
                }
                else
                {
                    _loveInfo.limit = 0;
                }

                UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, _loveInfo);
            }
        }

        /// <summary>
        /// Receives the quantity picked in the exchange panel. A quantity of 0 sends nothing, and a
        /// closed activity shows a tip instead of sending a request.
        /// </summary>
        private void OnBuyLoveCallBack(int num, object p)
        {
            if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.OPEN)
            {
                if (num > 0)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)ActivityLoveGiftHandler.BuyLove, num, true);
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
            }
        }

        /// <summary>
        /// Mirrors OnLoveCallBack for the cost item, using costDiamond, limitBuy1 and buyTimes.
        /// </summary>
        private void OnCallBack(ActivityBarItem obj)
        {
            if (_def.costDiamond > 0)
            {
                if (_def.limitBuy1 <= 0)
                {
                    UIManager.ShowModule("GetWayPanel", _def.costId, true, false);
                    return;
                }

                if (_buyInfo == null)
                {
                    _buyInfo = new ActivityShopBuyInfo();
                    _buyInfo.get = new AwardInfoDefinition();
                    _buyInfo.get.type = (byte)AwardType.ITEM;
                    _buyInfo.get.id = _def.costId;
                    _buyInfo.cost = new AwardInfoDefinition();
                    _buyInfo.cost.type = (byte)AwardType.ITEM;
                    _buyInfo.cost.id = 2;
                    _buyInfo.cost.count = (int)_def.costDiamond;
                    _buyInfo.onCallBack += OnBuyCallBack;
                }
                else
                {
                    _buyInfo.get.id = _def.costId;
                    _buyInfo.cost.count = (int)_def.costDiamond;
                }

                // For example, limitBuy1 of 10 with buyTimes 4 passes a limit of 6 to the exchange
                // panel.
                if (_def.limitBuy1 > _giftInfo.buyTimes)
                {
                    _buyInfo.limit = (int)(_def.limitBuy1 - _giftInfo.buyTimes);
                }
                else
                {
                    _buyInfo.limit = 0;
                }

                UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, _buyInfo);
            }
        }

        /// <summary>
        /// Sends the BuyCost join request with the chosen quantity; the rules match
        /// OnBuyLoveCallBack.
        /// </summary>
        private void OnBuyCallBack(int num, object p)
        {
            if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.OPEN)
            {
                if (num > 0)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)ActivityLoveGiftHandler.BuyCost, num, true);
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
            }
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Stops a pending reward coroutine so that ShowGetPanel does not run on a disabled panel.
        /// It clears the lock and removes exactly the subscriptions OnEnable adds, so the two lists
        /// must stay paired.
        /// </summary>
        public override void OnDisable()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }

            _isLock = false;

            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_oneButton).onClick -= OnOneClick;
            UIEventListener.Get(_tenButton).onClick -= OnTenClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_refreshButton).onClick -= OnRefreshClick;
            if (_stateButton != null)
            {
                UIEventListener.Get(_stateButton.gameObject).onClick -= OnStateClick;
            }

            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftResetActivity -= ActivityLoveGiftResetActivity;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftResetCost -= ActivityLoveGiftResetCost;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftGetAward -= ActivityLoveGiftGetAward;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftBuyCost -= ActivityLoveGiftBuyCost;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftBuyLove -= ActivityLoveGiftBuyLove;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinActivityError;
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable; adding one without the other
        /// would double-fire handlers after the panel is re-enabled.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_oneButton).onClick += OnOneClick;
            UIEventListener.Get(_tenButton).onClick += OnTenClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_refreshButton).onClick += OnRefreshClick;
            if (_stateButton != null)
            {
                UIEventListener.Get(_stateButton.gameObject).onClick += OnStateClick;
            }

            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftResetActivity += ActivityLoveGiftResetActivity;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftResetCost += ActivityLoveGiftResetCost;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftGetAward += ActivityLoveGiftGetAward;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftBuyCost += ActivityLoveGiftBuyCost;
            HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftBuyLove += ActivityLoveGiftBuyLove;
            ActivityManager.OnJionActivityErrorEvent += OnJoinActivityError;
        }

        /// <summary>
        /// Releases the draw lock when a join request for this activity fails, so the buttons do
        /// not stay blocked.
        /// </summary>
        private void OnJoinActivityError(uint id)
        {
            if (activityInfo != null && activityInfo.id == id)
            {
                _isLock = false;
            }
        }

        /// <summary>
        /// Flips the toggle and saves it; Init and ActivityLoveGiftGetAward read the saved value.
        /// </summary>
        private void OnStateClick(GameObject go)
        {
            _stateButton.selected = !_stateButton.selected;
            HotfixPlayerPrefsUtil.SetActivityLoveGiftAnim(_stateButton.selected);
        }

        private void ActivityLoveGiftBuyLove(uint obj)
        {
        }

        private void ActivityLoveGiftBuyCost(uint obj)
        {
        }

        /// <summary>
        /// Shows the rewards at once when the saved setting is on, or when no visible toggle
        /// exists. Otherwise it restarts a one-second coroutine, stopping any pending one so that
        /// only one reward panel opens.
        /// </summary>
        private void ActivityLoveGiftGetAward(uint obj)
        {
            if (HotfixPlayerPrefsUtil.GetActivityLoveGiftAnim() ||
                _stateButton == null ||
                _stateButton.gameObject.activeSelf == false)
            {
                //显示
                ShowGetPanel();
            }
            else
            {
                if (_coroutine != null)
                {
                    Tick.StopCoroutineInvoke(_coroutine);
                }

                _coroutine = Tick.StartCoroutineInvoke(TweenPlay());
            }
        }

        /// <summary>
        /// Collects the first award of each pool entry from position _effectStep up to the current
        /// step, plus the love items earned. For example, a ten-draw from step 4 to step 14 with
        /// loveNum 2 lists entries 4 to 13 and 20 love items. The list is built before
        /// GetAwardOver, which may reset _effectStep.
        /// </summary>
        private void ShowGetPanel()
        {
            // The lock is cleared here, where the draw result is finally shown.
            _isLock = false;
            List<ItemGetInfo> getItemInfos = new List<ItemGetInfo>();
            List<ActivityLoveGiftSubInfo> list = _giftInfo.GetInfoList();
            // Capping at the list length keeps the loop inside the list when step exceeds it.
            int count = Math.Min(list.Count, _giftInfo.step);
            for (int i = _effectStep; i < count; i++)
            {
                ActivityLoveGiftSubInfo info = list[i];
                // Entries with an empty award list add nothing to the panel.
                if (info.def.getList.list.Count > 0)
                {
                    AwardInfoDefinition temp = info.def.getList.list[0];
                    ItemGetInfo getInfo = new ItemGetInfo();
                    getInfo.type = temp.type;
                    getInfo.id = temp.id;
                    getInfo.count = temp.count;
                    getItemInfos.Add(getInfo);
                }
            }

            // The love reward is added only when both the amount and the item id are set.
            if (_def.loveNum > 0 && _def.loveId != 0)
            {
                ItemGetInfo getInfo = new ItemGetInfo();
                getInfo.type = (byte)AwardType.ITEM;
                getInfo.id = _def.loveId;
                getInfo.count = (_giftInfo.step - _effectStep) * (int)_def.loveNum;
                getItemInfos.Add(getInfo);
            }

            GetAwardOver();
            RefreshListOlny();
            UIManager.ShowModule("ItemGetPanel", LangDefined.GetText("获得物品"), getItemInfos, (byte)ItemShowType.Normal);
        }


        //协程模拟动画播完回调
        private IEnumerator TweenPlay()
        {
            // Waits one second before showing the reward panel.
            yield return new WaitForSeconds((float)1);
            ShowGetPanel();
        }

        /// <summary>
        /// If the pool is now used up, RefreshReq sends a reset request instead of redrawing the
        /// list; the buttons and step label are refreshed in both cases.
        /// </summary>
        private void GetAwardOver()
        {
            if (RefreshReq())
            {
                RefreshList();
            }

            RefreshButton();
        }

        /// <summary>
        /// Shows the draws remaining out of the total, floored at 0. For example, total 30 with
        /// step 12 shows 18/30, and step 30 or more shows 0/30.
        /// </summary>
        private void RefreshStep()
        {
            if (_def != null)
            {
                if (_giftInfo.step < _def.total)
                {
                    _timesLabel.text = string.Format(LangDefined.GetText("{0}/{1}"), _def.total - _giftInfo.step, _def.total);
                }
                else
                {
                    _timesLabel.text = string.Format(LangDefined.GetText("{0}/{1}"), 0, _def.total);
                }
            }
        }

        /// <summary>
        /// Returns true while draws remain. For an empty or used-up pool it sends a reset request
        /// when the activity is open and returns false. For example, a list of 20 with step 20
        /// sends the reset, so a draw click on a used-up pool triggers a reset instead of a draw.
        /// </summary>
        private bool RefreshReq()
        {
            if (_giftInfo.list.Count == 0 ||
                _giftInfo.list.Count <= _giftInfo.step)
            {
                if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.OPEN)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)ActivityLoveGiftHandler.ResetActivity, null, false);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// A paid refresh rebuilds both lists and all button states.
        /// </summary>
        private void ActivityLoveGiftResetCost(uint obj)
        {
            RefreshList();
            RefreshButton();
        }

        /// <summary>
        /// The reset requested by RefreshReq lands here and fills in the list that Init or
        /// GetAwardOver skipped.
        /// </summary>
        private void ActivityLoveGiftResetActivity(uint obj)
        {
            RefreshList();
            RefreshButton();
        }

        /// <summary>
        /// Set when a draw request is sent; cleared by ShowGetPanel, OnJoinActivityError, OnDisable
        /// and Init. The draw and refresh clicks refuse to run while it is set.
        /// </summary>
        private bool _isLock = false;
        /// <summary>
        /// Handle to the pending reward delay, so that it can be stopped before restarting or on
        /// disable.
        /// </summary>
        private Coroutine _coroutine;

        /// <summary>
        /// Applies the same refreshType rule as IsRefreshButton and returns silently when it fails.
        /// When VerifyBlueDiamond returns false, nothing further happens here.
        /// </summary>
        private void OnRefreshClick(GameObject go)
        {
            if (_isLock)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请稍后"), 1);
            }
            else
            {
                if (RefreshReq())
                {
                    if (_def.refreshType == 1)
                    {
                        for (int i = 0; i < _giftInfo.sList.Count; i++)
                        {
                            if (_giftInfo.step <= _giftInfo.sList[i].sort)
                            {
                                return;
                            }
                        }
                    }

                    if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.OPEN)
                    {
                        if (CostManager.VerifyBlueDiamond(_def.refreshDiamond))
                        {
                            // The confirmation is skipped if the player chose "don't remind today"
                            // for this click type today; both paths send the same ResetCost
                            // request.
                            if (TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)ClickType.ACTIVITY_LOVE_GIFT_CLICK_CANCEL, 0)) == false)
                            {
                                string message = string.Empty;
                                if (_def.refreshDiamond <= 0)
                                {
                                    message = LangDefined.GetText("是否刷新奖池?\n刷新奖池时抽取进度将会重置");
                                }
                                else
                                {
                                    message = string.Format(LangDefined.GetText("是否消耗：{0}勾玉刷新奖池?\n刷新奖池时抽取进度将会重置"), _def.refreshDiamond);
                                }

                                AlertInfo info = new AlertInfo();
                                info.title = LangDefined.GetText("提示");
                                // Passes the opt-out text and the click type, which the alert
                                // panel uses to record the no-alert time checked above.
                                info.extraData = new object[]
                                {
                                    LangDefined.GetText("今日不再提示"), (byte)ClickType.ACTIVITY_LOVE_GIFT_CLICK_CANCEL
                                };
                                info.message = message;
                                info.OnConfirm = p =>
                                {
                                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)ActivityLoveGiftHandler.ResetCost, null, false);
                                };
                                UIManager.ShowAlert("CanSetStateAlertPanel", info);
                            }
                            else
                            {
                                ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)ActivityLoveGiftHandler.ResetCost, null, false);
                            }
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                    }
                }
            }
        }

        /// <summary>
        /// Opens ActivityGoldenEggsAwardPanel with this activity.
        /// </summary>
        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityGoldenEggsAwardPanel, activityInfo);
        }

        /// <summary>
        /// Checks in order: the lock, remaining pool, open state, that step + Ten stays within Max,
        /// and that at least Ten × costNum cost items are held. For example, with costNum 2, it
        /// needs 2 × Ten items in stock.
        /// </summary>
        private void OnTenClick(GameObject go)
        {
            if (_isLock)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请稍后"), 1);
            }
            else
            {
                if (RefreshReq())
                {
                    if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.OPEN)
                    {
                        if (_giftInfo.step + ActivityLoveGiftHandler.Ten <= ActivityLoveGiftHandler.Max)
                        {
                            if (ItemManager.GetItemCount(_def.costId) >= ActivityLoveGiftHandler.Ten * _def.costNum)
                            {
                                // The step is recorded before the request so that ShowGetPanel can
                                // list exactly the entries this draw consumed.
                                _effectStep = _giftInfo.step;
                                _isLock = true;
                                ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)ActivityLoveGiftHandler.GetAward, (int)ActivityLoveGiftHandler.Ten, false);
                            }
                            else
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                            }
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("奖池数量不足,无法进行十抽"), 1);
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                    }
                }
            }
        }

        /// <summary>
        /// The same checks as OnTenClick without the Max check; RefreshReq already ensures at least
        /// one entry remains.
        /// </summary>
        private void OnOneClick(GameObject go)
        {
            if (_isLock)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请稍后"), 1);
            }
            else
            {
                if (RefreshReq())
                {
                    if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.OPEN)
                    {
                        // One × costNum items are required, so with costNum 2 the player needs One
                        // × 2 in stock.
                        if (ItemManager.GetItemCount(_def.costId) >= ActivityLoveGiftHandler.One * _def.costNum)
                        {
                            _effectStep = _giftInfo.step;
                            _isLock = true;
                            ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)ActivityLoveGiftHandler.GetAward, (int)ActivityLoveGiftHandler.One, false);
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                    }
                }
            }
        }

        /// <summary>
        /// Left empty; setup happens in Awake and Init.
        /// </summary>
        public override void Start()
        {
        }
    }
}
