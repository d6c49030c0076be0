/*
 * Drives a daily-shop activity panel. Init splits the activity's child definitions by type into
 * ordinary shop rows, a daily free award, a buy-everything bundle and a pile award. It fills one
 * pooled list item per ordinary row, then refreshes the free button, bundle button, special reward
 * icon and countdown. OnEnable and OnDisable pair the click and manager-event subscriptions, and
 * the manager-event handlers just re-run RefreshDayAward and RefreshAllButton so the buttons
 * follow the remaining counts. Buying the bundle takes two steps: OnBuyAllClick asks the activity
 * manager to join, and only the join callback for the bundle's id and subId starts payment through
 * OnCost, sometimes after a confirm alert.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityDailyShopPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Shows the remaining activity time; RefreshTime writes it once and SecondsInvoke then
        /// updates it on each second tick while that subscription lasts.
        /// </summary>
        private UILabel _timeLabel;


        /// <summary>
        /// Daily free award button, hidden when no DayFreeAward definition is known;
        /// RefreshDayAward always sets its Get and Received children to opposite states.
        /// </summary>
        private GameObject _freeAwardBtn;
        private GameObject _freeAwardBtnGet;//获得1次
        private GameObject _freeAwardBtnRecevived;//已领取
        private UILabel _freeAwardBtnLabel;

        private UIScrollView _sv;
        private UIGrid _grid;
        private PrefabMount _mount;
        private GameObject _allBuyBtn;
        private UILabel _allBuyPriceLabel;
        private UILabel _allBuyPriceLabel2;
        private UILabel _allBuyPrePriceLabel;
        private GameObject _CanBuyAllSprite;
        private GameObject _CantBuyAllSprite;
#pragma warning disable 0414
        private GameObject _shopItem;

        /// <summary>
        /// Row views in the grid, reused across Init calls: the first rows up to the current
        /// ordinary-row count are active and the rest stay hidden. In the shown code entries are
        /// only ever appended.
        /// </summary>
        private List<HotfixItem> _itemList;
        /// <summary>
        /// Definitions of the ordinary rows in display order; cleared at the start of every Init
        /// and read by both OnBuyAllClick and RefreshAllButton.
        /// </summary>
        private List<ActivityDailyShopDefinition> _shopsDef = new List<ActivityDailyShopDefinition>();
        /// <summary>
        /// This field and _allBuyAwardDef are only assigned when a matching child definition
        /// appears, and Init does not reset them, so they keep any value from an earlier Init.
        /// </summary>
        private ActivityDailyShopDefinition _freeAwardDef;
        private ActivityDailyShopDefinition _allBuyAwardDef;//豪华礼包
        private PayDefinition _allPayDef;
        /// <summary>
        /// Payment bookkeeping for the bundle, fetched in Init and replaced by the result of
        /// ActivityPayInfoList.TryPay each time SetPaySend runs.
        /// </summary>
        private ActivityPayInfo _allPayInfo;
        private GameObject helpBtn;
        private GameObject specialAward;//额外礼品
        private CommonIcon speclalAwardIcon;
        private ActivityDailyShopNotifxItem _pileBtn;
        private float _alltime = 0;

        public override void ActivityListInfoToReset()
        {
        }

        /// <summary>
        /// Resolves child objects by fixed paths, so the prefab's hierarchy names must match these
        /// strings.
        /// </summary>
        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();


            _freeAwardBtn = transform.Find("DayBtn").gameObject;
            _freeAwardBtnGet = _freeAwardBtn.transform.Find("Get").gameObject;
            _freeAwardBtnRecevived = _freeAwardBtn.transform.Find("Received").gameObject;
            _freeAwardBtnLabel = _freeAwardBtn.transform.Find("Label").GetComponent<UILabel>();

            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _mount = this.transform.GetComponent<PrefabMount>();
            _allBuyBtn = transform.Find("BeforeSVPanel/AllBtn").gameObject;
            _allBuyPriceLabel = _allBuyBtn.transform.Find("priceLabel").GetComponent<UILabel>();
            _allBuyPriceLabel2 = _allBuyBtn.transform.Find("priceLabel2").GetComponent<UILabel>();
            _allBuyPrePriceLabel = _allBuyBtn.transform.Find("prePriceLabel").GetComponent<UILabel>();

            _CanBuyAllSprite = _allBuyBtn.transform.Find("CanBuySpiret").gameObject;
            _CantBuyAllSprite = _allBuyBtn.transform.Find("CantBuySpiret").gameObject;

            _shopItem = _mount.GetGameObject("ActivityDayShopItem");

            _itemList = new List<HotfixItem>();
            // Children already placed in the grid become the first pool entries; a child without a
            // HotfixItem gets one bound to ActivityDayShopItem. A prefab with three grid children
            // starts with a pool of three rows before any is cloned.
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                HotfixItem item = _grid.transform.GetChild(i).GetComponent<HotfixItem>();
                if (item == null)
                {
                    item = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(ActivityDayShopItem).Name);
                }
                _itemList.Add(item);
            }
            helpBtn = transform.Find("HelpButton").gameObject;
            specialAward = transform.Find("SpecialAward").gameObject;
            // PileBtn gets a new HotfixItem here, and _pileBtn is read from its panel; OnEnable
            // and OnDisable rely on _pileBtn for their click handler.
            HotfixItem pile = transform.Find("PileBtn").AddComponent<HotfixItem>();
            pile.InitWithHotfixName(typeof(ActivityDailyShopNotifxItem).Name);
            _pileBtn = pile.panel as ActivityDailyShopNotifxItem;
        }


        /// <summary>
        /// _shopsDef is cleared before the null and empty checks, so the buy-all check sees no
        /// stale rows; those early returns leave the grid, buttons and timer as they were.
        /// </summary>
        public override void Init(ActivityInfo _info)
        {
            _shopsDef.Clear();
            if (_info == null)
            {
                return;
            }

            List<BaseChildActivityDefinition> tempDefinitionList = _info.definition.childList;

            if (tempDefinitionList == null || tempDefinitionList.Count <= 0)
            {
                return;
            }

            // Hides every row before reuse, so rows left over from a longer earlier list
            // disappear.
            NGUITools.SetActiveChildren(_grid.gameObject, false);

            int needShowItemCount = 0;
            bool isCanLasyGetPileAward = false;
            for (int i = 0; i < tempDefinitionList.Count; i++)
            {
                // Each child is cast to ActivityDailyShopDefinition and routed by its type; a type
                // matching none of the four branches is skipped.
                ActivityDailyShopDefinition def = tempDefinitionList[i] as ActivityDailyShopDefinition;
                if (def.type == ActivityDailyShopHandler.NomalShopItem)
                {
                    HotfixItem hotfixItem = null;
                    // When the pool runs short, a row is cloned from the mounted prefab and
                    // appended, so the index read below is in range. With 3 pooled rows and 5
                    // ordinary definitions, the 4th and 5th iterations each clone one row.
                    if (needShowItemCount >= _itemList.Count)
                    {
                        GameObject gobj = NGUITools.AddChild(_grid.gameObject, _shopItem);
                        hotfixItem = gobj.GetComponent<HotfixItem>();
                        if (hotfixItem == null)
                        {
                            hotfixItem = gobj.AddComponent<HotfixItem>();
                        }
                        hotfixItem.InitWithHotfixName(typeof(ActivityDayShopItem).Name);

                        _itemList.Add(hotfixItem);
                    }

                    hotfixItem = _itemList[needShowItemCount];

                    hotfixItem.gameObject.SetActive(true);
                    (hotfixItem.panel as ActivityDayShopItem).Init(def, _info, 100, 100);
                    needShowItemCount++; ;
                    _shopsDef.Add(def);
                }
                else if (def.type == ActivityDailyShopHandler.DayFreeAward)
                {
                    _freeAwardDef = def;
                }
                else if (def.type == ActivityDailyShopHandler.BuyAll)
                {
                    _allBuyAwardDef = def;
                    // The bundle's pay info is fetched by id and subId here and later passed back
                    // into TryPay by SetPaySend.
                    _allPayInfo = ActivityPayInfoList.GetInfo(_allBuyAwardDef.id, _allBuyAwardDef.subId);
                }
                else if (def.type == ActivityDailyShopHandler.PileAward)
                {
                    // A pile-award child only marks that the pile button should be shown; its
                    // definition is not stored.
                    isCanLasyGetPileAward = true;
                    continue;
                }

            }

            // These refreshes run after the loop because they read the free and bundle definitions
            // assigned inside it.
            RefreshSpecialAward();
            RefreshDayAward();
            RefreshAllButton();

            // Repositioning after the rows are settled lays out only the active rows, and the
            // scroll view then returns to its start.
            _grid.Reposition();
            _sv.ResetPosition();
            // The pile button receives the whole activity info, not a single definition.
            if (isCanLasyGetPileAward)
            {
                _pileBtn.gameObject.SetActive(true);
                _pileBtn.Init(_info);
            }
            else
            {

                _pileBtn.gameObject.SetActive(false);
            }
            RefreshTime();
        }
        /// <summary>
        /// Either hides the timer, or shows it, writes the text at once and subscribes to the
        /// per-second tick. Removing before adding keeps a repeated Init from registering
        /// SecondsInvoke twice.
        /// </summary>
        private void RefreshTime()
        {
            if (HotfixDefinitionUtil.IsHideTime(this.activityInfo.definition))
            {
                _timeLabel.gameObject.SetActive(false);
                return;
            }
            _timeLabel.gameObject.SetActive(true);
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes each subscription made in OnEnable, stops the per-second tick started by
        /// RefreshTime, and returns the special reward icon to the pool. Clearing the field makes
        /// RefreshSpecialAward fetch a fresh icon next time.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_freeAwardBtn).onClick -= OnFreeClick;
            UIEventListener.Get(_allBuyBtn).onClick -= OnBuyAllClick;
            UIEventListener.Get(helpBtn).onClick -= OnHelpClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            if (speclalAwardIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(speclalAwardIcon);
                speclalAwardIcon = null;
            }
            UIEventListener.Get(this._pileBtn.gameObject).onClick -= this.OnPileClick;
        }

        /// <summary>
        /// Handlers are attached here rather than in Awake, so a hidden panel does not react to
        /// manager events; the countdown is started by RefreshTime, not here.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_freeAwardBtn).onClick += OnFreeClick;
            UIEventListener.Get(_allBuyBtn).onClick += OnBuyAllClick;
            UIEventListener.Get(helpBtn).onClick += OnHelpClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ItemManager.OnCountChange += OnCountChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
            UIEventListener.Get(this._pileBtn.gameObject).onClick += this.OnPileClick;
        }

        private void OnPileClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityDailyShopPilePanel, this.activityInfo);
        }

        /// <summary>
        /// Asks ActivityManager for the activity's time text and writes it straight into the label.
        /// </summary>
        private void SecondsInvoke()
        {
            string leftTime = "";
            ActivityManager.GetActivityTimeDes(out leftTime, activityInfo, true);
            _timeLabel.text = leftTime;
        }

        /// <summary>
        /// The received look is shown only when the manager reports a limited count (hasTime) and
        /// no claims remain. For example, hasTime true with count 0 shows Received, while hasTime
        /// false shows the claimable look whatever the count.
        /// </summary>
        public void RefreshDayAward()
        {
            if (_freeAwardDef == null)
            {
                _freeAwardBtn.gameObject.SetActive(false);
                return;
            }
            _freeAwardBtn.gameObject.SetActive(true);
            bool hasTime = false;
            int count = ActivityManager.GetAwardLeftTimes(_freeAwardDef, out hasTime);

            if (hasTime)
            {
                if (count >= 1)
                {
                    _freeAwardBtnLabel.text = LangDefined.GetText("免费礼包");
                    _freeAwardBtnGet.SetActive(true);
                    _freeAwardBtnRecevived.SetActive(false);
                }
                else
                {
                    _freeAwardBtnLabel.text = LangDefined.GetText("已领取");
                    _freeAwardBtnGet.SetActive(false);
                    _freeAwardBtnRecevived.SetActive(true);
                }
            }
            else
            {
                _freeAwardBtnLabel.text = LangDefined.GetText("免费礼包");
                _freeAwardBtnGet.SetActive(true);
                _freeAwardBtnRecevived.SetActive(false);
            }
        }

        /// <summary>
        /// The reward id comes from the activity definition's param and is looked up as both an
        /// item and an equipment; the item wins when both exist. An id of zero or below, or one
        /// found in neither table, hides the reward node.
        /// </summary>
        private void RefreshSpecialAward()
        {
            int itemId = this.activityInfo.definition.param;
            ItemDefinition itemDef = null;
            EquipDefinition equipDef = null;
            if (itemId > 0)
            {
                itemDef = ItemDefined.GetInstance().GetItemDefinition((uint)itemId);

                equipDef = EquipDefined.GetInstance().GetEquipDefinition((uint)itemId);
            }
            bool canshow = itemDef != null || equipDef != null;
            this.specialAward.SetActive(canshow);
            if (canshow)
            {
                // Keeps the current pooled icon if there is one, otherwise takes one from the icon
                // cache onto the reward node.
                speclalAwardIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(specialAward, speclalAwardIcon);
                if (itemDef != null)
                {
                    UIUtil.UpdateIcon(speclalAwardIcon, itemDef.id, (byte)PropertyType.Item, 0, true, true, 0, speclalAwardIcon.gameObject, TipsTriggerType.PressDown, 2);
                }
                else if (equipDef != null)
                {
                    UIUtil.UpdateIcon(speclalAwardIcon, equipDef.id, (byte)PropertyType.Equipment, 0, true, true, 0, speclalAwardIcon.gameObject, TipsTriggerType.PressDown, 2);
                }
                speclalAwardIcon.isTrigger = true;
            }
        }

        /// <summary>
        /// Blocks the request only when the claim count is limited and used up, the same case
        /// RefreshDayAward shows as received; otherwise it joins the activity and leaves the redraw
        /// to later manager events.
        /// </summary>
        private void OnFreeClick(GameObject go)
        {
            bool hasTime = false;
            int count = ActivityManager.GetAwardLeftTimes(_freeAwardDef, out hasTime);
            if (count <= 0)
            {
                if (hasTime)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("领取次数已达上限"), 1);
                    return;
                }
            }

            ActivityManager.ReqJoinActivity(_freeAwardDef.id, _freeAwardDef.subId, null, null,true);
        }

        /// <summary>
        /// Opens the description panel with the activity's name and description only when a
        /// non-empty description exists.
        /// </summary>
        private void OnHelpClick(GameObject go)
        {

            if (this.activityInfo != null
                && this.activityInfo.definition != null
                && !string.IsNullOrEmpty(this.activityInfo.definition.des))
            {
                UIManager.ShowModule("DesPanel", new string[] { this.activityInfo.definition.name, this.activityInfo.definition.des });
            }
        }
        
        /// <summary>
        /// The first ordinary row that is limited and used up shows a tip and stops the purchase. A
        /// join request goes out only when the bundle's award id is above zero and maps to a pay
        /// definition; payment itself starts later in OnJoinActivity.
        /// </summary>
        private void OnBuyAllClick(GameObject go)
        {
            for (int i = 0; i < _shopsDef.Count; i++)
            {
                bool hasTime = false;
                int count = ActivityManager.GetAwardLeftTimes(_shopsDef[i], out hasTime);
                if (count <= 0)
                {
                    if (hasTime)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("无法购买"), 1);
                        return;
                    }
                }
            }

            if (_allBuyAwardDef.awardId > 0)
            {
                PayDefinition payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_allBuyAwardDef.awardId);
                if (payDef != null)
                {

                    ActivityManager.ReqJoinActivity(_allBuyAwardDef.id, _allBuyAwardDef.subId, null, null);
                }
            }
        }
        /// <summary>
        /// This and the following event handlers ignore their arguments and redraw both buttons.
        /// </summary>
        private void OnAwardValueChanged(AwardTimesInfo obj)
        {
            RefreshDayAward();
            RefreshAllButton();
        }

        private void OnActivityPushChange(uint arg1, bool arg2)
        {
            RefreshDayAward();
            RefreshAllButton();
        }

        private void OnJoinError(uint obj)
        {
            RefreshDayAward();
            RefreshAllButton();
        }

        /// <summary>
        /// Reacts only to joins for this activity's id; a join that also matches the bundle's id
        /// and subId, with a pay definition found, goes on to payment.
        /// </summary>
        private void OnJoinActivity(uint id, uint subId, string arg3, int? arg4)
        {
            if (this.activityInfo != null && this.activityInfo.id == id)
            {
                RefreshDayAward();
                RefreshAllButton();
                // payDef is looked up before the id check, and stays null when there is no bundle
                // definition.
                PayDefinition payDef = _allBuyAwardDef == null ? null : PayDefined.GetInstance().GetPayDefinitionByAwardId(_allBuyAwardDef.awardId);
                if (_allBuyAwardDef != null && id == _allBuyAwardDef.id && _allBuyAwardDef.subId == subId && payDef != null)
                {
                    // On these two platform names, payment waits for the player to confirm an
                    // alert with the localized pay cue, and the alert passes the award id on to
                    // OnCost. SetPaySend runs before the alert and again in OnCost, so this path
                    // calls TryPay twice. Elsewhere OnCost runs at once.
                    if (OperatePlatform.GetCurrent() == "qin" ||
                        OperatePlatform.GetCurrent() == "qin_review")
                    {
                        string tip = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), payDef);
                        SetPaySend();
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", tip, OnCost, null, payDef.awardId);
                    }
                    else
                    {
                        OnCost(payDef.awardId);
                    }
                }
            }
        }

        private void OnCountChange(uint arg1, long arg2)
        {
            RefreshDayAward();
            RefreshAllButton();
        }

        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            RefreshDayAward();
            RefreshAllButton();
        }

        /// <summary>
        /// The argument is unboxed as uint, so callers must pass a boxed uint award id; zero skips
        /// the payment send, but the time is still stored.
        /// </summary>
        private void OnCost(object obj)
        {
            uint id = (uint)obj;
            if (id != 0)
            {
                SetPaySend();
                ChannelManager.PaySend(id);
            }
            _alltime = UnityEngine.Time.time;
        }

        /// <summary>
        /// Needs _allBuyAwardDef to be set, since its id and subId key the TryPay call.
        /// </summary>
        private void SetPaySend()
        {
            _allPayInfo = ActivityPayInfoList.TryPay(_allPayInfo, _allBuyAwardDef.id, _allBuyAwardDef.subId);
        }

        /// <summary>
        /// Applies the same per-row rule as OnBuyAllClick, so the sprite matches what a click will
        /// allow; with no ordinary rows, canBuyAll stays true. Price labels change only when a pay
        /// definition exists and the award has at least one cost entry.
        /// </summary>
        private void RefreshAllButton()
        {
            bool canBuyAll = true;
            for (int i = 0; i < _shopsDef.Count; i++)
            {
                bool hasTime = false;
                int count = ActivityManager.GetAwardLeftTimes(_shopsDef[i], out hasTime);
                if (count <= 0)
                {
                    if (hasTime)
                    {
                        canBuyAll = false;
                    }
                }
            }
            _CanBuyAllSprite.SetActive(canBuyAll);
            _CantBuyAllSprite.SetActive(!canBuyAll);
            AwardDefinition awardDef = _allBuyAwardDef == null ? null : AwardDefined.GetInstance().GetAwardDefinition(_allBuyAwardDef.awardId);
            PayDefinition payDef = _allBuyAwardDef == null ? null : PayDefined.GetInstance().GetPayDefinitionByAwardId(_allBuyAwardDef.awardId);
            if (payDef != null && awardDef.cost.Count > 0)
            {
                // A zero pre-price shows only the converted pay price in the second label.
                // Otherwise the original and current prices are both shown, and prePrice is
                // divided by 100 before TransferPayNumToRealMoney, so 600 is passed as 6.
                if (awardDef.prePrice == 0)
                {
                    _allBuyPrePriceLabel.gameObject.SetActive(false);
                    _allBuyPriceLabel.gameObject.SetActive(false);
                    _allBuyPriceLabel2.gameObject.SetActive(true);
                    _allBuyPriceLabel2.text = string.Format(LangDefined.GetText("{0}"), PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef));
                }
                else
                {
                    _allBuyPriceLabel2.gameObject.SetActive(false);
                    _allBuyPrePriceLabel.gameObject.SetActive(true);
                    _allBuyPriceLabel.gameObject.SetActive(true);
                    _allBuyPrePriceLabel.text = string.Format(LangDefined.GetText("原价：{0}"), HotFuncSpecialDefined.TransferPayNumToRealMoney(awardDef.prePrice / 100));
                    _allBuyPriceLabel.text = string.Format(LangDefined.GetText("现价：{0}"), PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef));
                }
            }
        }

        public override void Start()
        {
        }
    }
}
