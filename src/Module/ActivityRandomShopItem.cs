/*
 * Drives one entry of a random-shop activity list for an ActivityRandomShopDefinition, showing its
 * name, rebate text, price, purchase limit and reward icons. Awake caches the child widgets, and
 * Init must come after it to bind a definition, refresh the price (which also refreshes the limit)
 * and the list, and set the two scale tweens. OnEnable and OnDisable add and remove the same
 * manager event handlers. A buy click either starts a paid purchase or spends an item, or claims
 * for free. For a paid purchase, _isWaitPay stays set until a join, join-error or award-value
 * event for this entry clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityRandomShopItem : IGameHotFixItemInterface
    {
        private const byte AwardTypeItem = 5;
        private const byte AwardTypeMoney = 10;
        private const int HiddenItemSection = 34;
        private const int ActivityOpenStateRunning = 2;

        /// <summary>
        /// Layout threshold for RefreshList: up to this many visible rewards are centred and drag
        /// the parent scroll view, while more switch to a horizontally scrolling list.
        /// </summary>
        private static int ShowItemNum = 4;

        TweenScale _tween1;
        TweenScale _tween2;
        CommonIcon _coinIcon;
        UILabel _priceLabel;
        UILabel _priceLabel2;
        UILabel _limitLabel;
        UIGrid _iconGrid;
        UIScrollView _uiSv;
        ListCache<CommonIcon> _iconList;
        GameObject _payBtn;
        GameObject _payBtnMoneyShow;
        GameObject _payBtnItemShow;
        UILabel _returnDesLabel;
        /// <summary>
        /// Set together with _isWaitPay when a paid join request is sent, and reset to MinValue
        /// when the wait ends with an error or an award change.
        /// </summary>
        DateTime _lastClickTime;
        bool _isWaitPay;
        ActivityRandomShopDefinition _def;
        GameObject _freeLabel;
        GameObject _allBuyed;
        UIPanel _panel;
        UILabel _nameLabel;
        ItemSelector _itemSelector;

        /// <summary>
        /// 重写组件
        /// </summary>
        public override void Awake()
        {
            _tween1 = gameObject.transform.Find("Tween1").GetComponent<TweenScale>();
            _tween1.enabled = false;
            _tween2 = gameObject.transform.Find("Tween2").GetComponent<TweenScale>();
            _tween2.enabled = false;
            _limitLabel = _tween1.transform.Find("LimitLabel").GetComponent<UILabel>();
            _priceLabel2 = _tween1.transform.Find("PayBtn/ItemIconPayBtn/priceLabel").GetComponent<UILabel>();
            _priceLabel = _tween1.transform.Find("PayBtn/MoneyPayBtn/priceLabel").GetComponent<UILabel>();
            _uiSv = _tween1.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _uiSv.transform.Find("Grid").GetComponent<UIGrid>();
            // The reward scroll view's panel is put one depth above the nearest parent panel so
            // its clipped icons draw over it; with no parent panel the prefab values stay.
            UIPanel _parentPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (_parentPanel != null)
            {
                _uiSv.GetComponent<UIPanel>().depth = _parentPanel.depth + 1;
                _uiSv.GetComponent<UIPanel>().addOrder = 3;
            }
            _iconList = new ListCache<CommonIcon>(null);
            _payBtn = _tween1.transform.Find("PayBtn").gameObject;
            _allBuyed = _tween1.transform.Find("Purchased").gameObject;
            _payBtnMoneyShow = _tween1.transform.Find("PayBtn/MoneyPayBtn").gameObject;
            _payBtnItemShow = _tween1.transform.Find("PayBtn/ItemIconPayBtn").gameObject;
            _returnDesLabel = _tween1.transform.Find("RebateLabel").GetComponent<UILabel>();
            _freeLabel = _tween1.transform.Find("PayBtn/ItemIconPayBtn/freeLabel").gameObject;
            // The purchased overlay has its own panel, raised here so it covers the price and
            // reward widgets.
            _panel = _allBuyed.GetComponent<UIPanel>();
            UIUtil.UpdatePanelOrder(_panel, 1);
            _panel.addOrder = 4;
            _panel.depth = _panel.depth + 1;
            _nameLabel = _tween1.transform.Find("NameLabel").GetComponent<UILabel>();
            _itemSelector = _tween2.transform.Find("ItemSelector").AddComponent<ItemSelector>();
            _itemSelector.Init("Item", 0);
        }

        /// <summary>
        /// Passes the number straight to the item selector created in Awake.
        /// </summary>
        public void SetItemSelector(int num)
        {
            _itemSelector.SelectItem(num);
        }

        /// <summary>
        /// 初始化组件数据
        /// </summary>
        public void Init(ActivityRandomShopDefinition def, bool isTween)
        {
            _def = def;
            // The cost icon is created once, on the first Init, and reused when the entry is
            // rebound to another definition.
            if (_coinIcon == null)
            {
                _coinIcon = AssetManager.AddUIComponent<CommonIcon>(_tween1.transform.Find("PayBtn/ItemIconPayBtn").gameObject);
                _coinIcon.SetSize(54, 54, false);
            }
            // A pending paid purchase is forgotten on every rebind, so events for the old
            // definition no longer match a waiting state.
            _isWaitPay = false;
            _lastClickTime = DateTime.MinValue;
            if (_def != null)
            {
                RefreshPrice();
                RefreshList();
                // With isTween both tweens play from their start, and without it they jump to
                // their end state. A null definition skips all refreshing and leaves both at their
                // start.
                if (isTween)
                {
                    _tween1.ResetToStart();
                    _tween2.ResetToStart();
                    _tween1.PlayForward();
                    _tween2.PlayForward();
                    return;
                }
                _tween1.ResetToEnd();
                _tween2.ResetToEnd();
                return;
            }
            _tween1.ResetToStart();
            _tween2.ResetToStart();
        }

        /// <summary>
        /// 摧毁时调用
        /// </summary>
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 屏蔽时调用
        /// </summary>
        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick -= OnItemClick;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            _iconList.OnDisable();
        }

        /// <summary>
        /// 开启时调用
        /// </summary>
        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick += OnItemClick;
            ItemManager.OnCountChange += OnCountChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
        }

        /// <summary>
        /// 刷新价格显示
        /// </summary>
        void RefreshPrice()
        {
            // Also guards event-driven calls made before Init, returning before _coinIcon, which
            // Init creates, is touched.
            if (_def == null)
                return;

            if (!string.IsNullOrEmpty(_def.rebateDes))
            {
                _returnDesLabel.gameObject.SetActive(true);
                _returnDesLabel.text = _def.rebateDes;
            }
            else
            {
                _returnDesLabel.gameObject.SetActive(false);
            }

            // An award definition for awardId takes the price from its first cost entry. Otherwise
            // the definition's own costList is used.
            AwardDefinition _awardDef = AwardDefined.GetInstance().GetAwardDefinition(_def.awardId);
            if (_awardDef != null)
            {
                AwardInfoDefinition _cost = _awardDef.cost[0];
                if (string.IsNullOrEmpty(_def.des))
                    _nameLabel.text = _awardDef.name;
                else
                    _nameLabel.text = _def.des;

                // Any cost type other than money shows the item pay button with the cost icon and
                // amount. The amount turns red when the owned count is lower, e.g. cost 100 with
                // 40 owned.
                if (_cost.type != AwardTypeMoney)
                {
                    _payBtnItemShow.SetActive(true);
                    _freeLabel.SetActive(false);
                    _priceLabel2.gameObject.SetActive(true);
                    _payBtnMoneyShow.SetActive(false);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.SetSize(40, 40, false);
                    UIUtil.UpdateIconShow(_coinIcon, _cost.id, _cost.type, 0L, false, null, TipsTriggerType.Click, 2);
                    _coinIcon.isShowBorder = false;
                    if (_cost.count > ItemManager.GetItemCount(_cost.id))
                        _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(_cost.count));
                    else
                        _priceLabel2.text = TextUtil.ShowCostNum(_cost.count);
                }
                else
                {
                    _payBtnItemShow.SetActive(false);
                    _payBtnMoneyShow.SetActive(true);
                    _coinIcon.gameObject.SetActive(false);
                    // Money prices are shown as the pay definition linked to this award, converted
                    // for the channel's country code.
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(_awardDef.id));
                }
            }
            else
            {
                // Without an award definition the item button is always shown. An empty cost list
                // shows only the free label, and a cost of item type also shows its amount. Other
                // cost types show just the icon.
                _nameLabel.text = _def.des;
                _payBtnItemShow.SetActive(true);
                _payBtnMoneyShow.SetActive(false);
                _coinIcon.gameObject.SetActive(false);
                _freeLabel.SetActive(false);
                _priceLabel2.gameObject.SetActive(false);
                List<AwardInfoDefinition> _costList = _def.costList.list;
                if (_costList.Count > 0)
                {
                    _coinIcon.gameObject.SetActive(true);
                    AwardInfoDefinition _cost = _costList[0];
                    _coinIcon.SetSize(40, 40, false);
                    UIUtil.UpdateIconShow(_coinIcon, _cost.id, _cost.type, 0L, false, null, TipsTriggerType.Click, 2);
                    _coinIcon.isShowBorder = false;
                    if (_cost.type == AwardTypeItem)
                    {
                        _priceLabel2.gameObject.SetActive(true);
                        if (_cost.count > ItemManager.GetItemCount(_cost.id))
                            _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(_cost.count));
                        else
                            _priceLabel2.text = TextUtil.ShowCostNum(_cost.count);
                    }
                }
                else
                {
                    _freeLabel.SetActive(true);
                }
            }
            // The limit depends on the same definition, so it is refreshed whenever the price is.
            RefreshLimit();
        }

        /// <summary>
        /// 刷新限购显示
        /// </summary>
        void RefreshLimit()
        {
            if (_def == null)
                return;

            bool _isLimit = false;
            // The manager fills _isLimit. When no limit applies, both the limit label and the
            // purchased overlay are hidden.
            int _leftTimes = ActivityManager.GetAwardLeftTimes(_def, out _isLimit);
            if (_isLimit)
            {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = string.Format(LangDefined.GetText("限购:[afff00]{0}[-]"), _leftTimes.ToString());
                // The purchased overlay appears once the remaining count reaches zero or less,
                // e.g. "限购" showing 0.
                _allBuyed.SetActive(_leftTimes <= 0);
                return;
            }
            _limitLabel.gameObject.SetActive(false);
            _allBuyed.SetActive(false);
        }

        /// <summary>
        /// 点击购买
        /// </summary>
        void OnItemClick(GameObject go)
        {
            if (_def == null)
                return;

            // Checks run in a fixed order, each showing a float tip and stopping: the activity
            // must be in the running state, the award must not be used up, and the VIP level must
            // meet vipLimit.
            ActivityInfo _activityInfo = ActivityManager.GetActivityInfo(_def.id);
            if (_activityInfo == null || (int)ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenStateRunning)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
                return;
            }
            if (ActivityManager.IsGetAwardOver(_def))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"), 1f);
                return;
            }
            if (_def.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"), 1f);
                return;
            }

            uint _awardId = _def.awardId;
            // Only an award with a pay definition takes the paid path. An awardId without one
            // falls through to the item-cost handling below.
            if (_awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(_awardId) != null)
            {
                // While a join request is pending, repeated clicks are ignored. The flag is
                // cleared by OnJoinActivity, OnJoinError or OnAwardValueChanged.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                // The payment itself is not started here, because OnJoinActivity calls
                // ChannelManager.PaySend only after this join is confirmed for the same id and
                // subId.
                ActivityManager.ReqJoinActivity(_def.id, _def.subId, null, 1, false, null);
                return;
            }

            List<AwardInfoDefinition> _costList = _def.costList.list;
            if (_costList != null && _costList.Count > 0)
            {
                AwardInfoDefinition _cost = _costList[0];
                // If the player has too few of the cost item, CostManager is asked to show its get
                // panel. When it does not, the GetWayPanel is opened for the item if its
                // definition exists, and nothing is bought.
                if (_cost.count > ItemManager.GetItemCount(_cost.id))
                {
                    if (!CostManager.ShowGetPanel(_cost.id))
                    {
                        ItemDefinition _itemDef = ItemDefined.GetInstance().GetItemDefinition(_cost.id);
                        if (_itemDef != null)
                            UIManager.ShowModule("GetWayPanel", new object[] { _itemDef, false, false });
                    }
                    return;
                }
                // With enough items, the award is requested only after the player accepts the
                // confirm alert that names the cost item.
                UIManager.ShowAlert("DefaultConfirmAlertPanel",
                    string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(_cost.id)),
                    obj => ActivityManager.ReqGetActivityAward(_def.id, _def.subId, null, 0),
                    null, null, null, null, null, null);
                return;
            }
            // No cost entries means a free claim, requested without confirmation.
            ActivityManager.ReqGetActivityAward(_def.id, _def.subId, null, 0);
        }

        /// <summary>
        /// Only an award event for this entry's id and subId updates the remaining-times display.
        /// </summary>
        void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (_def != null && _def.id == id && _def.subId == subId)
                RefreshLimit();
        }

        /// <summary>
        /// Any item count change redraws the whole price, so owned-versus-cost colouring stays
        /// current whichever item changed.
        /// </summary>
        void OnCountChange(uint arg1, long arg2)
        {
            RefreshPrice();
        }

        /// <summary>
        /// 刷新奖励列表
        /// </summary>
        void RefreshList()
        {
            if (_def == null)
                return;

            List<AwardInfoDefinition> _rewardList;
            // Rewards come from the award definition when awardId is set, otherwise from the
            // definition's getList.
            if (_def.awardId > 0)
                _rewardList = AwardDefined.GetInstance().GetAwardDefinition(_def.awardId).reward;
            else
                _rewardList = _def.getList.list;

            if (_rewardList == null)
            {
                _iconList.OnDisable();
                return;
            }

            // Scroll position, clip offset and clip centre are reset before refilling so a scroll
            // offset from the previous definition does not carry over.
            _uiSv.transform.localPosition = new Vector3(0f, 20f, 0f);
            UIPanel _svPanel = _uiSv.GetComponent<UIPanel>();
            _svPanel.clipOffset = Vector2.zero;
            Vector4 _clip = _svPanel.baseClipRegion;
            _clip.x = 0f;
            _clip.y = 0f;
            _svPanel.baseClipRegion = _clip;
            _iconGrid.transform.localPosition = Vector3.zero;

            int _showCount = 0;
            for (int i = 0; i < _rewardList.Count; i++)
            {
                AwardInfoDefinition _reward = _rewardList[i];
                // Item rewards whose item definition is in HiddenItemSection are skipped and do
                // not count toward _showCount.
                if (_reward.type == AwardTypeItem && (int)ItemDefined.GetInstance().GetItemDefinition(_reward.id).section == HiddenItemSection)
                    continue;

                // Icons are reused by index and only added when more are needed than exist, so the
                // cache holds as many icons as the largest list shown so far.
                if (_showCount >= _iconList.Count)
                {
                    CommonIcon _newIcon = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                    _iconList.Add(_newIcon);
                }
                CommonIcon _icon = _iconList[_showCount];
                _icon.gameObject.SetActive(true);
                _icon.isTrigger = true;
                _icon.SetSize(60, 60, false);
                UIUtil.UpdateIconShow(_icon, _reward.id, _reward.type, _reward.count, false, _icon.gameObject, TipsTriggerType.Click, 2);
                _icon.SetGetNum(_reward.count);
                _showCount++;
            }

            UIScrollView _parentSv = null;
            // Example: 6 rewards with one hidden gives _showCount 5, above ShowItemNum 4, so the
            // list becomes a left-pivoted horizontal scroller. With 4 or fewer, the icons are
            // centred and a parent scroll view is looked up.
            if (_showCount <= ShowItemNum)
            {
                _uiSv.contentPivot = UIWidget.Pivot.Center;
                _uiSv.movement = UIScrollView.Movement.Vertical;
                _iconGrid.pivot = UIWidget.Pivot.Center;
                _iconGrid.arrangement = UIGrid.Arrangement.Horizontal;
                _parentSv = gameObject.GetComponentInParent<UIScrollView>();
            }
            else
            {
                _uiSv.movement = UIScrollView.Movement.Horizontal;
                _uiSv.contentPivot = UIWidget.Pivot.Left;
                _iconGrid.pivot = UIWidget.Pivot.Left;
                _iconGrid.arrangement = UIGrid.Arrangement.Vertical;
            }

            List<CommonIcon> _icons = _iconList.GetList();
            for (int i = 0; i < _icons.Count; i++)
            {
                CommonIcon _icon = _icons[i];
                if (_icon == null)
                    continue;

                // Visible icons forward drags to the parent scroll view when one was found, and
                // otherwise use TwoDragScrollView. Each time, the unused drag component is
                // disabled, since icons are reused across layouts. Icons past _showCount are
                // hidden.
                if (i < _showCount)
                {
                    TwoDragScrollView _twoDrag = _icon.GetComponent<TwoDragScrollView>();
                    UIDragScrollView _drag = _icon.GetComponent<UIDragScrollView>();
                    if (_parentSv != null)
                    {
                        if (_twoDrag != null)
                            _twoDrag.enabled = false;
                        if (_drag == null)
                            _drag = _icon.AddComponent<UIDragScrollView>();
                        _drag.enabled = true;
                        _drag.scrollView = _parentSv;
                    }
                    else
                    {
                        if (_drag != null)
                            _drag.enabled = false;
                        if (_twoDrag == null)
                            _twoDrag = _icon.AddComponent<TwoDragScrollView>();
                        _twoDrag.enabled = true;
                    }
                }
                else
                {
                    _icon.gameObject.SetActive(false);
                }
            }
            // The grid is laid out before the scroll view resets so the reset uses the new content
            // bounds.
            _iconGrid.Reposition();
            _uiSv.ResetPosition();
        }

        void OnJoinActivity(uint id, uint subId, string type, int? param)
        {
            if (_def == null)
                return;

            // Only a pending paid purchase for this exact id and subId continues to payment. The
            // flag is cleared first, so the payment is sent once per confirmed join.
            if (_isWaitPay && _def.id == id && _def.subId == subId)
            {
                _isWaitPay = false;
                uint _awardId = _def.awardId;
                if (_awardId > 0)
                    ChannelManager.PaySend(_awardId);
            }
        }

        void OnJoinError(uint id)
        {
            if (_def == null)
                return;

            // Matches on activity id only. Clearing both wait fields lets the player click buy
            // again.
            if (_isWaitPay && _def.id == id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"), 1f);
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        void OnAwardValueChanged(AwardTimesInfo info)
        {
            // A change to this entry's award counts as the end of the paid purchase, so the limit
            // is redrawn and the click guard released.
            if (_isWaitPay && _def != null && _def.awardId == info.definition.id)
            {
                RefreshLimit();
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        void OnActivityPushChange(uint id, bool flag)
        {
            if (_def == null)
                return;

            // A server push for this activity while waiting only redraws the limit and leaves the
            // wait state set.
            if (_isWaitPay && _def.id == id)
                RefreshLimit();
        }

        public override void Start() { }
    }
}
