/*
 * Shows one daily-shop activity entry: its name, award text, a scrollable grid of reward icons, a
 * price or buy button and a purchase-limit label. Init stores the definition and activity info,
 * then calls SetInfo, RefreshButton and RefreshItemList; SetInfo must run first because it loads
 * _awardDef, which the item list and the pay click read. A click takes one of two paths. If the
 * award has a pay definition, a join request is sent and the OnJoinActivityEvent reply starts a
 * channel payment. Otherwise item and equipment costs are checked and the award is requested.
 * Activity events and pay-timer changes all lead back to RefreshButton, which ends in
 * RefreshLimit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Mount;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Scene;
using Dalnoro.App.Property;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.Channel;
using Dalnoro.App.User;
using Dalnoro.App.Version;

namespace Dalnoro.Module
{
    public class ActivityDayShopItem : IGameHotFixItemInterface
    {
        UIWidget _payButton;
        UILabel _moneyLabel;
        UILabel _nameLabel;
        UIGrid _grid;
        UIScrollView _sv;
        UILabel _limitLabel;
        private uint _subId;
        /// <summary>
        /// Icons are reused across refreshes; entries past the current reward count are hidden, not
        /// removed, so this list only grows.
        /// </summary>
        private ListCache<CommonIcon> _itemList = new ListCache<CommonIcon>(null);
        ActivityInfo _activityInfo;
        AwardDefinition _awardDef;
        PayDefinition _payDef;
        ActivityDailyShopDefinition _activityDef;
        /// <summary>
        /// Pay state from ActivityPayInfoList; SetPaySend replaces it with whatever TryPay returns.
        /// </summary>
        ActivityPayInfo _payInfo;
        UILabel _awardDesLabel;
        private int x;
        private int y;

        public override void Awake()
        {
            _itemList = new ListCache<CommonIcon>(null);
            // Every Find path is a fixed child name; if a child is missing, GetComponent is called
            // on a null Transform and throws.
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _sv = gameObject.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = gameObject.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _payButton = gameObject.transform.Find("PayBtn").GetComponent<UIWidget>();
            _moneyLabel = gameObject.transform.Find("MoneyLabel").GetComponent<UILabel>();
            _awardDesLabel = gameObject.transform.Find("awardDesLabel").GetComponent<UILabel>();
            _limitLabel = gameObject.transform.Find("LimitLabel").GetComponent<UILabel>();
        }

        public void Init(ActivityDailyShopDefinition activityDefinition, ActivityInfo activityInfo, int x, int y)
        {
            this.x = x;
            this.y = y;

            // This runs before the null check, so the scroll view's panel order changes even when
            // Init returns early.
            UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 1);

            // On early return the fields keep their earlier values (null on first use) and nothing
            // is refreshed.
            if (activityDefinition == null || activityInfo == null)
            {
                return;
            }

            _activityDef = activityDefinition;
            _activityInfo = activityInfo;

            // The price label starts hidden; SetInfo, RefreshButton or setBtnBuy turn it back on
            // where they apply.
            _moneyLabel.gameObject.SetActive(false);
            _payInfo = ActivityPayInfoList.GetInfo(_activityDef.id, _activityDef.subId);
            _subId = _activityDef.subId;

            SetInfo();
            RefreshButton();
            RefreshItemList();
        }

        void SetInfo()
        {
            _nameLabel.text = LangDefined.GetText(_activityDef.des);
            _awardDesLabel.text = LangDefined.GetText(_activityDef.awardDes);

            // An awardId of 0 leaves the button, the price and _awardDef untouched, so on a first
            // Init the reward grid stays empty.
            if (_activityDef.awardId != 0)
            {
                _awardDef = AwardDefined.GetInstance().GetAwardDefinition(_activityDef.awardId);
                if (_awardDef != null)
                {
                    // An award with cost entries is an exchange: the button and price are hidden
                    // and the pay lookup is skipped, so _payDef is not updated here. RefreshButton
                    // may show both again if a pay definition also exists.
                    if (_awardDef.cost.Count > 0)
                    {
                        _payButton.gameObject.SetActive(false);
                        _moneyLabel.gameObject.SetActive(false);
                        return;
                    }
                }

                _payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_activityDef.awardId);
                if (_payDef != null)
                {
                    _payButton.gameObject.SetActive(true);
                    _moneyLabel.gameObject.SetActive(true);
                    _moneyLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), _payDef);
                }
            }
        }

        void RefreshLimit()
        {
            // Un-grey first on every refresh, so a button greyed at an earlier limit becomes
            // usable again once purchases are left.
            _payButton.GetComponent<UIWidget>().SetGray(false);

            bool isLimit = false;
            // isLimit reports whether a cap applies and awardCount how many buys remain. Example:
            // cap 3 with 3 bought gives 0, so setBtnBuy(true) greys the button and shows the
            // purchased text.
            var awardCount = ActivityManager.GetAwardLeftTimes(_activityInfo, _activityDef, out isLimit);
            if (isLimit)
            {
                _limitLabel.text = string.Format(LangDefined.GetText("限购:{0}"), awardCount.ToString());

                setBtnBuy(awardCount <= 0);

            }
            else
            {
                _limitLabel.text = string.Empty;
            }

        }

        /// <summary>
        /// Acts only when true. It forces the button and price visible even if SetInfo hid them,
        /// then greys the button and replaces the price with the purchased text. When false,
        /// visibility and text are left as they were.
        /// </summary>
        void setBtnBuy(bool atLimit)
        {
            if (atLimit)
            {
                _moneyLabel.gameObject.SetActive(true);
                _payButton.gameObject.SetActive(true);

                _payButton.GetComponent<UIWidget>().SetGray(true);
                _moneyLabel.text = LangDefined.GetText("已购买");
            }
        }

        void RefreshItemList()
        {
            // index is declared outside the loop, so the hide loop below starts at the first
            // unused icon. Example: 3 rewards and 5 cached icons leaves icons 3 and 4 hidden.
            int index = 0;
            if (_awardDef != null)
            {
                for (; index < _awardDef.reward.Count; index++)
                {
                    AwardInfoDefinition rewardAwardInfo = _awardDef.reward[index];
                    CommonIcon icon = null;
                    // A new pooled icon is attached under the grid only when the cache is shorter
                    // than the reward list.
                    if (index >= _itemList.Count)
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _itemList.Add(icon);
                    }
                    else
                    {
                        icon = _itemList[index];
                        icon.gameObject.SetActive(true);
                    }
                    icon.isTrigger = true;
                    icon.SetSize(87, 87, false);
                    icon.AddComponent<TwoDragScrollView>();
                    UIUtil.UpdateIconShow(icon, rewardAwardInfo.id, rewardAwardInfo.type, rewardAwardInfo.count, false, icon.gameObject, TipsTriggerType.Press, 2);
                }
            }

            for (int i = index; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            // Reposition the grid after changing which children are active, then reset the scroll
            // view to its start.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        private void OnComplete(Texture2D obj)
        {
        }

        public override void OnDestory()
        {
            // Unregisters tips for every icon ever created, hidden ones included.
            for (var i = 0; i < _itemList.Count; i++)
            {
                TipsManager.UnRegister(_itemList[i].gameObject);
            }
        }

        public override void OnDisable()
        {
            for (var i = 0; i < _itemList.Count; i++)
            {
                _itemList.OnDisable();
            }

            // OnJoinActivityEvent and OnTimeChange are removed here although OnEnable does not add
            // them; OnPayClick and RefreshButton add those.
            UIEventListener.Get(_payButton.gameObject).onClick -= OnPayClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityPayInfoList.OnTimeChange -= OnTimeChange;

        }

        public override void OnEnable()
        {
            // OnTimeChange is not subscribed here; that happens at the end of each RefreshButton
            // call.
            UIEventListener.Get(_payButton.gameObject).onClick += OnPayClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Ignores pushes for other activities, and pushes where the activity info has no award
            // record for this subId.
            if (_activityInfo.id != id || !(_activityInfo.getAwardDict.ContainsKey(_subId)))
            {
                return;
            }

            RefreshButton();
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // The same filter as the push handler, plus a match on subId.
            if (subId != _subId || _activityInfo.id != id || !(_activityInfo.getAwardDict.ContainsKey(_subId)))
            {
                return;
            }

            RefreshButton();
        }

        void OnPayClick(GameObject go)
        {
            bool isLimit = false;
            // Blocks only when a cap applies and no buys remain. This overload is not given
            // _activityInfo.
            if (ActivityManager.GetAwardLeftTimes(_activityDef, out isLimit) <= 0 && isLimit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"), 1);
                return;
            }

            // Pay path: the removal before the add keeps a single handler however often the button
            // is clicked, and the payment continues in OnJoinActivityEvent.
            if (_activityDef.awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(_activityDef.awardId) != null)
            {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
                ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
                ActivityManager.ReqJoinActivity(_activityInfo.id, _subId, null, null);
                return;
            }

            // Exchange path: costs are checked in order and the first shortfall stops the click.
            // Type 5 is checked against ItemManager counts and type 6 against EquipManager counts;
            // other types are not checked here.
            List<AwardInfoDefinition> costs = _awardDef.cost;
            for (int i = 0; i < costs.Count; i++)
            {
                AwardInfoDefinition awardInfo = costs[i];
                if (awardInfo.type == 5)
                {
                    if (awardInfo.count > ItemManager.GetItemCount(awardInfo.id))
                    {
                        // The floating tip appears only when ShowGetPanel returns false.
                        if (!CostManager.ShowGetPanel(awardInfo.id))
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                        }
                        return;
                    }
                }
                else if (awardInfo.type == 6)
                {
                    int equipCount = EquipManager.GetEquipCount(awardInfo.id);
                    if (awardInfo.count > equipCount)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                        return;
                    }
                }
            }

            // All checked costs are met; the result comes back through OnGetActivityAwardEvent.
            ActivityManager.ReqGetActivityAward(_activityDef.id, _activityDef.subId, null);
        }

        private void OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {
            // The pay definition is looked up again when the reply arrives, and replies for
            // another activity or subId are ignored.
            _payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_activityDef.awardId);
            if (id != _activityInfo.id || _subId != subId || _payDef == null)
                return;

            string currentPlatform = OperatePlatform.GetCurrent();

            // On these platforms a confirmation alert shows the pay cue, and the awardId is passed
            // as alert data that OnCost receives on confirm. SetPaySend runs before the alert and
            // again inside OnCost.
            if (currentPlatform == "qin" || currentPlatform == "qin_review")
            {
                string str = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), _payDef);

                if (VersionManager.isCloseVip)
                {
                    // When isCloseVip is set, this one award id gets a cue built with an extra
                    // localized text argument.
                    if (_activityDef.awardId == 801)
                    {
                        str = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), _payDef, LangDefined.GetText("礼包"));

                    }
                }
                SetPaySend();
                UIManager.ShowAlert("DefaultConfirmAlertPanel", str,
                     new Action<object>(OnCost), null, _payDef.awardId);
            }
            else
            {
                // Other platforms skip the confirmation and pay at once.
                OnCost(_payDef.awardId);
            }
        }

        private void OnCost(object obj)
        {
            // Unboxing needs the boxed value to be exactly a uint, or the cast throws
            // InvalidCastException.
            uint awardId = (uint)obj;
            // An id of 0 sends no payment and leaves the pay info unchanged.
            if (awardId != 0)
            {
                ChannelManager.PaySend(awardId);
                SetPaySend();
            }
        }

        private void SetPaySend()
        {
            _payInfo = ActivityPayInfoList.TryPay(_payInfo, _activityDef.id, _subId);
            RefreshButton();
        }

        private void OnTimeChange()
        {
            RefreshButton();
        }

        void RefreshButton()
        {
            // Removing the handler first and adding it at the end keeps one subscription across
            // repeated calls. The early return leaves it unsubscribed.
            ActivityPayInfoList.OnTimeChange -= OnTimeChange;
            if (_activityInfo == null || _activityDef == null)
            {
                return;
            }

            if (_activityDef != null) // buy award
            {
                bool isLimit = false;
                var hasLimit = _activityDef.GetLimit();
                ActivityManager.GetAwardLeftTimes(_activityInfo, _activityDef, out isLimit);

                // Both getAwards and a nonzero awardId are required; otherwise only the limit is
                // refreshed.
                if (_activityDef.getAwards != null && _activityDef.awardId != 0)
                {
                    var awardDef = AwardDefined.GetInstance().GetAwardDefinition(_activityDef.awardId);

                    if (awardDef != null)
                    {
                        PayDefinition payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_activityDef.awardId);

                        if (payDef != null)
                        {
                            // If a pay definition and costs both exist, the price is shown and the
                            // button becomes visible, undoing the hide in SetInfo. If there are
                            // costs but no pay definition, both are hidden. Awards with no costs
                            // are left untouched.
                            if (awardDef.cost.Count > 0)
                            {
                                string payCat = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef);
                                _moneyLabel.text = payCat;
                                _payButton.gameObject.SetActive(true);
                                _moneyLabel.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (awardDef.cost.Count > 0)
                            {
                                _payButton.gameObject.SetActive(false);
                                _moneyLabel.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            // The limit check runs last, so its greying and purchased text override the visibility
            // set above.
            RefreshLimit();
            ActivityPayInfoList.OnTimeChange += OnTimeChange;
        }

        /// Use this for initialization
        public override void Start()
        {
        }
    }
}
