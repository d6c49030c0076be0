/*
 * Drives the daily-shop activity page: a free daily gift button, a grid of purchasable items, a
 * buy-everything bundle button and an optional pile-award button. Awake caches the UI pieces and
 * wraps existing grid children as ActivityDayShopItem hotfix items. Init must follow; it reads the
 * "dayShop" activity's child definitions, routes each by type to one of those roles, fills the
 * grid and loads the title texture. While the page is enabled, activity, item and award events
 * re-run RefreshDayAward and RefreshAllButton. Buying the bundle goes from the click to a join
 * request, then to OnJoinActivity, which opens payment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.Mount;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.Channel;

namespace Dalnoro.Module
{
    public class DayPayGroup : IGameHotFixItemInterface
    {
        private GameObject _freeAwardBtn;

        private GameObject _freeAwardBtnGet;

        private GameObject _freeAwardBtnRecevived;

        private UILabel _freeAwardBtnLabel;

        private UIScrollView _sv;

        private UIGrid _grid;

        private PrefabMount _mount;

        private UILabel _discountLabel;

        private GameObject _allBuyBtn;

        private ActivityDailyShopNotifxItem _pileBtn;

        private UILabel _allBuyPriceLabel;

        private UILabel _allBuyPrePriceLabel;

        private GameObject _CanBuyAllSprite;

        private GameObject _CantBuyAllSprite;

        private GameObject _shopItem;

        /// <summary>
        /// Pool of grid cells reused across Init calls. Entries are only ever added, and cells
        /// beyond the current item count stay hidden.
        /// </summary>
        private List<HotfixItem> _itemList;

        /// <summary>
        /// This and _allBuyAwardDef are set by Init only when a matching child definition exists;
        /// Init does not clear them first.
        /// </summary>
        ActivityDailyShopDefinition _freeAwardDef;

        ActivityDailyShopDefinition _allBuyAwardDef;

        /// <summary>
        /// The normal items shown in the grid. Both the buy-all check and the buy-all button state
        /// walk this list.
        /// </summary>
        List<ActivityDailyShopDefinition> _shopsDef = new List<ActivityDailyShopDefinition>();

        PayDefinition _allPayDef;

        /// <summary>
        /// Payment tracking for the bundle, fetched in Init and replaced by each SetPaySend call.
        /// </summary>
        ActivityPayInfo _allPayInfo;
        ActivityInfo activityInfo;

        private float _alltime;

        public override void Awake()
        {
            _freeAwardBtn = transform.Find("DayBtn").gameObject;
            _freeAwardBtnGet = _freeAwardBtn.transform.Find("Get").gameObject;
            _freeAwardBtnRecevived = _freeAwardBtn.transform.Find("Received").gameObject;
            _freeAwardBtnLabel = _freeAwardBtn.transform.Find("Label").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _mount = transform.GetComponent<PrefabMount>();
            _discountLabel = transform.Find("DiscontLabel").GetComponent<UILabel>();

            _allBuyBtn = transform.Find("BeforeSVPanel/AllBtn").gameObject;
            _allBuyPriceLabel = _allBuyBtn.transform.Find("priceLabel").GetComponent<UILabel>();
            _allBuyPrePriceLabel = _allBuyBtn.transform.Find("prePriceLabel").GetComponent<UILabel>();
            _CanBuyAllSprite = _allBuyBtn.transform.Find("CanBuySpiret").gameObject;
            _CantBuyAllSprite = _allBuyBtn.transform.Find("CantBuySpiret").gameObject;

            _shopItem = _mount.GetGameObject("ActivityDayShopItem");

            _itemList = new List<HotfixItem>();
            // Children that already carry a HotfixItem are taken as they are; only newly added
            // components get the ActivityDayShopItem name.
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
            var  _pileBtnitem = transform.Find("PileBtn").AddComponent<HotfixItem>();
            _pileBtnitem.InitWithHotfixName(typeof(ActivityDailyShopNotifxItem).Name);
            _pileBtn = _pileBtnitem.panel as ActivityDailyShopNotifxItem;

        }

        public void Init()
        {
            // Cleared up front so a repeated Init does not feed duplicate entries to the buy-all
            // checks.
            _shopsDef.Clear();

            var act = ActivityManager.GetActivityInfoByteTypeAndSubType(HotfixActivityType.DailyShop, "dayShop");
            activityInfo=act;
            // activityInfo is stored before this check, so a missing activity also makes
            // OnJoinActivity ignore later joins.
            if (act == null)
            {
                return;
            }

            var childs = act.definition.childList;
            if (childs == null || childs.Count <= 0)
            {
                return;
            }

            // All cells are hidden first and only those used below are shown again, so surplus
            // pooled cells disappear.
            NGUITools.SetActiveChildren(_grid.gameObject, false);

            // index counts normal items only and is each item's slot in _itemList.
            int index = 0;
            var pileBool = false;
            for (int i = 0; i < childs.Count; i++)
            {
                var def = childs[i] as ActivityDailyShopDefinition;
                if (def.type == ActivityDailyShopHandler.NomalShopItem)
                {
                    HotfixItem item = null;
                    // When the pool is short, a cell is cloned from the mounted prefab and
                    // appended. For example, with 4 pooled cells the fifth normal item clones one,
                    // the list grows to 5, and the read below picks _itemList[4].
                    if (index >= _itemList.Count)
                    {
                        var go = NGUITools.AddChild(_grid.gameObject, _shopItem);
                        item = go.GetComponent<HotfixItem>();
                        if (item == null)
                        {
                            item = go.AddComponent<HotfixItem>();
                        }
                        item.InitWithHotfixName(typeof(ActivityDayShopItem).Name);
                        _itemList.Add(item);
                    }
                    item = _itemList[index];
                    item.gameObject.SetActive(true);
                    (item.panel as ActivityDayShopItem).Init(def, act, 87, 87);

                    index++;

                    _shopsDef.Add(def);
                }
                else if (def.type == ActivityDailyShopHandler.DayFreeAward)
                {
                    _freeAwardDef = def;
                }
                else if (def.type == ActivityDailyShopHandler.BuyAll)
                {
                    _allBuyAwardDef = def;
                    // The bundle's payment state is looked up once per Init from its id and subId.
                    _allPayInfo = ActivityPayInfoList.GetInfo(_allBuyAwardDef.id, _allBuyAwardDef.subId);
                }
                else if(def.type == ActivityDailyShopHandler.PileAward)
                {
                    pileBool = true;
                }
            }

            // The pile button is shown only if some child is a PileAward entry.
            if (pileBool)
            {
                _pileBtn.gameObject.SetActive(true);
                _pileBtn.Init(act);

            } else
            {
                _pileBtn.gameObject.SetActive(false);

            }

            // Both refreshes run after the loop because they depend on the definitions it
            // collected.
            RefreshDayAward();

            RefreshAllButton();

            // Reposition lays out the cells just toggled, then ResetPosition returns the scroll
            // view to its start.
            _grid.Reposition();
            _sv.ResetPosition();

            var tex = transform.Find("TitleTexture").GetComponent<UITexture>();
            if (tex != null)
            {
                // Any load still pending under OnTextureComplete is cancelled before a new one
                // starts, and the old texture is cleared in the meantime.
                AssetManager.PreviewCancelLoad(OnTextureComplete);
                tex.mainTexture = null;
                AssetManager.PreviewLoad("Preview/Activity",33013,OnTextureComplete,null,LangManager.systemLang);
            }
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            // Each subscription made in OnEnable is removed here, and a pending title texture load
            // is cancelled.
            UIEventListener.Get(_freeAwardBtn).onClick -= OnFreeClick;
            UIEventListener.Get(_allBuyBtn).onClick -= OnBuyAllClick;

            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;


            ItemManager.OnCountChange -= OnCountChange;

            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;

            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;

            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            AssetManager.PreviewCancelLoad(OnTextureComplete);

            UIEventListener.Get(_pileBtn.gameObject).onClick -= OnPileClick;
        }
        public override void OnEnable()
        {
            // Subscriptions follow the enable state, not Init, and rely on the fields Awake found.
            UIEventListener.Get(_freeAwardBtn).onClick += OnFreeClick;
            UIEventListener.Get(_allBuyBtn).onClick += OnBuyAllClick;

            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;


            ItemManager.OnCountChange += OnCountChange;

            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;

            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;

            AwardManager.OnAwardValueChanged += OnAwardValueChanged;

            UIEventListener.Get(_pileBtn.gameObject).onClick += OnPileClick;
        }


        private void OnPileClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityDailyShopPilePanel, activityInfo);
        }

        /// <summary>
        /// Hides the free gift button when Init found no DayFreeAward entry. Otherwise the received
        /// state is shown only when GetAwardLeftTimes reports hasExchangeAll with under one time
        /// left. For example, hasExchangeAll true with 0 left gives the received label, while
        /// hasExchangeAll false shows the claimable state whatever the count.
        /// </summary>
        public void RefreshDayAward()
        {
            if (_freeAwardDef == null)
            {
                _freeAwardBtn.gameObject.SetActive(false);
                return;
            }
            _freeAwardBtn.gameObject.SetActive(true);

            bool hasExchangeAll = false;
            var leftTimes = ActivityManager.GetAwardLeftTimes(_freeAwardDef, out hasExchangeAll);
            if (hasExchangeAll)
            {
                if (leftTimes >= 1)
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
        /// Uses the same exhausted test as RefreshDayAward. The outcome of the request comes back
        /// through OnJoinActivity or OnJoinError, and both refresh the button.
        /// </summary>
        private void OnFreeClick(GameObject go)
        {
            bool hasExchangeAll = false;
            var leftTimes = ActivityManager.GetAwardLeftTimes(_freeAwardDef, out hasExchangeAll);
            if (leftTimes <= 0 && hasExchangeAll)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("领取次数已达上限"), 1);
                return;
            }

            ActivityManager.ReqJoinActivity(_freeAwardDef.id, _freeAwardDef.subId, null, null, true);
        }

        /// <summary>
        /// Refuses the whole bundle if any single item is used up, the same rule that greys the
        /// button. A join request is sent only for a positive awardId that maps to a pay
        /// definition; payment itself starts in OnJoinActivity.
        /// </summary>
        private void OnBuyAllClick(GameObject go)
        {
            for (int i = 0; i < _shopsDef.Count; i++)
            {
                bool hasExchangeAll = false;
                var leftTimes = ActivityManager.GetAwardLeftTimes(_shopsDef[i], out hasExchangeAll);
                if (leftTimes <= 0 && hasExchangeAll)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法购买"), 1);
                    return;
                }
            }

            if (_allBuyAwardDef.awardId > 0)
            {
                var payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_allBuyAwardDef.awardId);
                if (payDef != null)
                {
                    ActivityManager.ReqJoinActivity(_allBuyAwardDef.id, _allBuyAwardDef.subId);
                }
            }
        }

        /// <summary>
        /// This handler, like the push, join-error, item-count and award handlers, ignores its
        /// arguments and redraws both buttons.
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
        /// Only joins of this page's activity are handled. After redrawing, a join of the bundle
        /// entry starts payment. On the two listed platforms, a confirm alert shows the country's
        /// pay cue and OnCost runs on confirm with the awardId; elsewhere OnCost runs at once.
        /// </summary>
        private void OnJoinActivity(uint id, uint subId, string arg3, int? arg4)
        {
            if (activityInfo!=null &&activityInfo.id == id)
            {

                RefreshDayAward();
                RefreshAllButton();

                PayDefinition payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_allBuyAwardDef.awardId);
                if (id == _allBuyAwardDef.id && _allBuyAwardDef.subId == subId &&payDef != null)
                {
                    if (OperatePlatform.GetCurrent() == "qin" || OperatePlatform.GetCurrent() == "qin_review")
                    {
                        string payCue = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), payDef);
                        // TryPay runs here before the alert and again inside OnCost, so the
                        // confirm path updates _allPayInfo twice.
                        SetPaySend();
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", payCue, OnCost, null, payDef.awardId);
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
        private void OnTextureComplete(Texture2D tex)
        {
            // The title texture is looked up again by path rather than kept from Init.
            var titleTexture = transform.Find("TitleTexture").GetComponent<UITexture>();
            titleTexture.mainTexture = tex;
        }
        public override void Start()
        {
        }

        private void OnCost(object obj)
        {
            // obj is the boxed awardId, and the unboxing cast needs it boxed as uint. An id of 0
            // skips the pay request but still records _alltime.
            uint id = (uint)obj;
            if (id != 0)
            {
                SetPaySend();
                ChannelManager.PaySend(id);
            }
            _alltime = Time.time;
        }

        private void SetPaySend()
        {
            // TryPay's result replaces the stored pay info, so the next call passes the updated
            // state.
            _allPayInfo = ActivityPayInfoList.TryPay(_allPayInfo, _allBuyAwardDef.id, _allBuyAwardDef.subId);
        }
        /// <summary>
        /// Greys out the buy-all button when any single item is used up and writes both prices;
        /// without a BuyAll entry the prices are left as they are.
        /// </summary>
        private void RefreshAllButton()
        {
            // canBuy starts true, so an empty item list leaves the bundle shown as buyable; one
            // exhausted item is enough to flip it.
            bool canBuy = true;

            for (int i = 0; i < _shopsDef.Count; i++)
            {
                bool hasExchangeAll = false;
                var leftTimes = ActivityManager.GetAwardLeftTimes(_shopsDef[i], out hasExchangeAll);
                if (leftTimes <= 0 && hasExchangeAll)
                {
                    canBuy = false;
                }
            }

            _CanBuyAllSprite.SetActive(canBuy);
            _CantBuyAllSprite.SetActive(!canBuy);

            AwardDefinition awardDef = _allBuyAwardDef == null ? null : AwardDefined.GetInstance().GetAwardDefinition(_allBuyAwardDef.awardId);
            PayDefinition payDef = _allBuyAwardDef == null ? null : PayDefined.GetInstance().GetPayDefinitionByAwardId(_allBuyAwardDef.awardId);


            // The original price goes through the Android conversion, while the current price uses
            // the pay definition's display for the player's country code.
            if (payDef != null && awardDef.cost.Count > 0)
            {
                _allBuyPrePriceLabel.text = string.Format(LangDefined.GetText("原价：{0}"), HotFuncSpecialDefined.TransferPayNumToRealMoney(awardDef.prePrice / 100, (int)LocalDefined.PlatformType.Android));
                _allBuyPriceLabel.text = string.Format(LangDefined.GetText("现价：{0}"), PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef));
            }
        }
    }
}
