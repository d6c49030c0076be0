/*
 * Displays one purchasable activity shop entry in a looping list: its description, an optional
 * rebate text, a price shown either as a localized money amount or as an item cost, a purchase
 * limit and the reward icons. Init reads an ActivityShopItemInfo from the base info's extended
 * dictionary under "info" and fills price and list. OnEnable and OnDisable add and remove the
 * manager event handlers that keep price and limit current. A click on the pay button runs the
 * activity checks, then starts either a paid purchase or an item-cost exchange. A paid purchase
 * requests a join and sends the payment once the join event arrives, with _isWaitPay and
 * _lastClickTime tracking the pending purchase.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.UI;
using Dalnoro.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.Channel;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Mount;
using Dalnoro.App.Scene;

/// <summary>
/// 回归玩家礼包(2)
/// </summary>
namespace Dalnoro.Module
{
    public class ActivityPlayerReturnValueGiftbag2Item : IGameHotFixLoopItemInterface
    {

        private UILabel _nameLabel;
        private UILabel _itemNameLabel;
        private Transform _refreshFlag;
        private UILabel _limitLabel;
        private UIGrid _iconGrid;
        private UIScrollView _uiSv;
        private ListCache<CommonIcon> _iconList;
        private GameObject _payBtn;
        private GameObject _payBtnMoneyShow;
        private GameObject _payBtnItemShow;
        private UILabel _returnDesLabel;
        public ItemIconLoad _coinIcon;
        private UILabel _priceLabel;
        private UILabel _priceLabel2;
        private GameObject _freeLabel;
        private UIPanel _panel;

        private UIWidget _payBtnWidget;
        public ActivityShopItemInfo Info;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        /// <summary>
        /// Icon-count threshold shared by every instance: up to this many rewards are centered in
        /// one row and forward drags to the outer list, while more switch the inner scroll view to
        /// horizontal scrolling.
        /// </summary>
        private static int ShowItemNum = 4;
        /// <summary>
        /// Set to DateTime.Now when a paid purchase is requested and reset to MinValue by the join,
        /// join-error and award-changed handlers; a click is ignored only while both this and
        /// _isWaitPay mark a pending purchase.
        /// </summary>
        private DateTime _lastClickTime;
        /// <summary>
        /// True from a paid-purchase request until OnJoinError or OnAwardValueChanged;
        /// OnJoinActivity resets only _lastClickTime, so a new click is accepted again after the
        /// join event even while this stays true.
        /// </summary>
        private bool _isWaitPay;
        public override void Awake()
        {
            Transform bg = gameObject.transform;
            _limitLabel = bg.Find("LimitLabel").GetComponent<UILabel>();
            // ItemIconLoad is added at runtime to the cost icon object rather than found on it.
            _coinIcon = bg.Find("PayBtn/ItemIconPayBtn/icon").AddComponent<ItemIconLoad>();
            _priceLabel2 = bg.Find("PayBtn/ItemIconPayBtn/priceLabel").GetComponent<UILabel>();

            _priceLabel = bg.Find("PayBtn/MoneyPayBtn/priceLabel").GetComponent<UILabel>();
            _uiSv = bg.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _uiSv.transform.Find("Grid").GetComponent<UIGrid>();
            // The inner scroll view's panel is drawn one depth above the enclosing panel so the
            // reward icons render over the item's own widgets; with no enclosing panel its depth
            // is left unchanged.
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (panel != null)
            {
                var uiPanel = _uiSv.GetComponent<UIPanel>();
                uiPanel.depth = panel.depth + 1;
                uiPanel.addOrder = 3;
            }
            _iconList = new ListCache<CommonIcon>();
            _payBtn = bg.Find("PayBtn").gameObject;
            _payBtnMoneyShow = bg.Find("PayBtn/MoneyPayBtn").gameObject;
            _payBtnItemShow = bg.Find("PayBtn/ItemIconPayBtn").gameObject;
            _payBtnWidget = bg.Find("PayBtn/_bg").GetComponent<UIWidget>();
            _returnDesLabel = bg.Find("RebateLabel").GetComponent<UILabel>();
            _freeLabel = bg.Find("PayBtn/ItemIconPayBtn/freeLabel").gameObject;
            this._refreshFlag = bg.Find("refreshFlag");
            _nameLabel = bg.Find("NameLabel").GetComponent<UILabel>();
            // Optional label: the null-conditional leaves the field null when the prefab has no
            // such child, and RefreshList checks for that.
            _itemNameLabel = bg.Find("_itemNameLabel")?.GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Loop items are reused for different entries, so the purchase-wait state is cleared
            // before new data is bound.
            _isWaitPay = false;
            _lastClickTime = DateTime.MinValue;
            // If obj is not a HotfixCurrencyLoopBaseInfo, or its dictionary has no "info" entry of
            // the right type, Info stays null and no label or icon is refreshed.
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            this.Info = null;
            if (_baseInfo != null)
            {
                object tempInfo = null;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out tempInfo))
                {
                    Info = tempInfo as ActivityShopItemInfo;
                }
            }
            if (Info != null)
            {
                // The object is renamed to the entry's subId.
                this.gameObject.name = Info.activityDef.subId.ToString();
                _nameLabel.text = Info.activityDef.des;
                this.RefreshPrice();
                this.RefreshList();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors every subscription made in OnEnable; each enable adds the handlers again, so
            // a missing removal here would make a reused item react to the same event more than
            // once.
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick -= OnItemClick;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            // Passes the reward icon cache to ListCache.OnDisable when the item leaves view.
            _iconList.OnDisable();
        }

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

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        private void RefreshPrice()
        {
            string rebateDes;
            // The rebate line is shown only when the activity's passHotData has a non-empty
            // "RebateDes"; otherwise the label is hidden.
            if (Info.activityDef.passHotData.TryGetValue("RebateDes", out rebateDes) && !string.IsNullOrEmpty(rebateDes))
            {
                _returnDesLabel.gameObject.SetActive(true);
                _returnDesLabel.text = rebateDes;
            }
            else
            {
                _returnDesLabel.gameObject.SetActive(false);
            }

            // With an award definition, its first cost entry picks the button style: a non-money
            // cost shows the item icon with its count, a money cost shows the localized price
            // looked up through the pay definition for this award and the channel's country code.
            AwardDefinition ad = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
            if (ad != null)
            {
                // Reads index 0 without checking the length, so an award definition reached here
                // must have at least one cost entry.
                AwardInfoDefinition ai = ad.cost[0];
                if (ai.type != InfoType.MONEY)
                {
                    _payBtnItemShow.SetActive(true);
                    _payBtnMoneyShow.SetActive(false);
                    _freeLabel.gameObject.SetActive(false);
                    _priceLabel2.gameObject.SetActive(true);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.Init(ai.id);
                    // The cost count turns red when the player owns fewer items than it needs,
                    // e.g. cost 50 with 30 owned shows a red 50, and plain text when 50 or more
                    // are owned.
                    if (ai.count > ItemManager.GetItemCount(ai.id))
                    {
                        _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(ai.count));
                    }
                    else
                    {
                        _priceLabel2.text = TextUtil.ShowCostNum(ai.count);
                    }
                }
                else
                {
                    _payBtnItemShow.SetActive(false);
                    _payBtnMoneyShow.SetActive(true);
                    _coinIcon.gameObject.SetActive(false);
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(ad.id));
                }
            }
            else
            {
                // Without an award definition the cost comes from the activity's own cost list:
                // everything is hidden first, the icon is shown for a non-empty list, and the
                // count is filled in only for an ITEM cost.
                _payBtnItemShow.SetActive(true);
                _payBtnMoneyShow.SetActive(false);
                _coinIcon.gameObject.SetActive(false);
                _freeLabel.gameObject.SetActive(false);
                _priceLabel2.gameObject.SetActive(false);
                List<AwardInfoDefinition> costList = Info.activityDef.costList.list;
                if (costList.Count > 0)
                {
                    _coinIcon.gameObject.SetActive(true);
                    AwardInfoDefinition ai = costList[0];
                    if (ai.type == InfoType.ITEM)
                    {
                        _coinIcon.Init(ai.id);
                        _priceLabel2.gameObject.SetActive(true);
                        if (ai.count > ItemManager.GetItemCount(ai.id))
                        {
                            _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(ai.count));
                        }
                        else
                        {
                            _priceLabel2.text = TextUtil.ShowCostNum(ai.count);
                        }
                    }
                }
                else
                {
                    // An empty cost list marks the entry as free.
                    _freeLabel.gameObject.SetActive(true);
                }
            }
            // The limit is refreshed with the price, so the item-count handler also updates the
            // limit text and button gray state.
            this.RefreshLimit();
        }

        private void RefreshList()
        {
            List<AwardInfoDefinition> list = null;
            // Rewards come from the award definition when awardId is set, otherwise from the
            // activity's getList.
            if (Info.activityDef.awardId > 0)
            {
                AwardDefinition definition = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
                list = definition.reward;
            }
            else
            {
                list = Info.activityDef.getList.list;
            }

            if (list != null)
            {
                // The grid goes back to the origin before Reposition so an offset left by a
                // previous entry is not carried over.
                _iconGrid.transform.localPosition = Vector3.zero;
                int idx = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    AwardInfoDefinition defInfo = list[i];
                    if (defInfo.type == InfoType.ITEM)
                    {
                        ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(defInfo.id);
                        // ITEM rewards in the PET_SPECIAIL_ITEM backpack section are skipped; idx
                        // counts only shown icons, so skipped entries leave no gap, e.g. five
                        // rewards with one skipped give idx 4.
                        if (itemDef.section == BackpackSectionType.PET_SPECIAIL_ITEM)
                        {
                            continue;
                        }
                    }

                    CommonIcon icon;

                    // Icons are taken from the pool only when the cache has fewer than needed;
                    // extra cached icons are hidden later by ResetScollViewPosSetting.
                    if (idx >= _iconList.Count)
                    {
                        CommonIcon newIcon = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                        _iconList.Add(newIcon);
                    }
                    icon = _iconList[idx];

                    // The name label follows the first list entry only if that entry was not
                    // skipped.
                    if (i == 0 && _itemNameLabel != null)
                    {
                        _itemNameLabel.text = HotfixUIUtil.GetPropertyName(defInfo.id, defInfo.type);
                    }

                    icon.gameObject.SetActive(true);
                    icon.isTrigger = true;
                    icon.SetSize(100, 100, false);
                    UIUtil.UpdateIconShow(icon, defInfo.id, defInfo.type, defInfo.count, false, icon.gameObject, TipsTriggerType.GetItemLong, 2);
                    icon.SetGetNum(defInfo.count);
                    idx++;
                }
                // idx, the number of icons shown, decides the scroll layout and which cached icons
                // stay visible.
                ResetScollViewPosSetting(idx);
                _iconGrid.Reposition();
                _uiSv.ResetPosition();
            }
            else
            {
                // With no reward list, every cached icon is handed to ListCache.OnDisable.
                _iconList.OnDisable();
            }
        }

        /// <summary>
        /// 处理滚动条设定
        /// </summary>
        private void ResetScollViewPosSetting(int itemCount)
        {
            // Only the small-list branch looks up an outer scroll view, so with more than
            // ShowItemNum icons each icon always uses TwoDragScrollView.
            UIScrollView parentTemp = null;
            if (itemCount <= ShowItemNum)
            {
                // Few icons: they sit in one centered row, and the inner scroll view is set to
                // vertical movement.
                _uiSv.movement = UIScrollView.Movement.Vertical;
                _uiSv.contentPivot = UIWidget.Pivot.Center;
                _iconGrid.pivot = UIWidget.Pivot.Center;
                _iconGrid.arrangement = UIGrid.Arrangement.Horizontal;
                parentTemp = this.gameObject.GetComponentInParent<UIScrollView>();
            }
            else
            {
                // Many icons: a left-pivoted grid scrolled horizontally inside the item.
                _uiSv.movement = UIScrollView.Movement.Horizontal;
                _uiSv.contentPivot = UIWidget.Pivot.Left;
                _iconGrid.pivot = UIWidget.Pivot.Left;
                _iconGrid.arrangement = UIGrid.Arrangement.Vertical;

            }
            var tempList = _iconList.GetList();
            for (int i = 0; i < tempList.Count; i++)
            {
                var tempItem = tempList[i];
                if (tempItem != null)
                {
                    if (i < itemCount)
                    {
                        var tempDrag = tempItem.GetComponent<TwoDragScrollView>();
                        var tempIDrag = tempItem.GetComponent<UIDragScrollView>();
                        // When an outer scroll view exists, the icon's UIDragScrollView is pointed
                        // at it, so dragging an icon scrolls the outer list, and the
                        // TwoDragScrollView is turned off; otherwise the reverse.
                        if (parentTemp != null)
                        {
                            if (tempDrag != null)
                            {
                                tempDrag.enabled = false;
                            }
                            if (tempIDrag == null)
                            {
                                tempIDrag = tempItem.AddComponent<UIDragScrollView>();
                            }
                            tempIDrag.enabled = true;
                            tempIDrag.scrollView = parentTemp;
                        }
                        else
                        {
                            if (tempIDrag != null)
                            {
                                tempIDrag.enabled = false;
                            }
                            if (tempDrag == null)
                            {
                                tempDrag = tempItem.AddComponent<TwoDragScrollView>();
                            }
                            tempDrag.enabled = true;
                        }
                    }
                    else
                    {
                        // Cached icons beyond the shown count are hidden, e.g. six cached and four
                        // shown hide indexes 4 and 5.
                        tempItem.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void RefreshLimit()
        {
            bool isLimit = false;
            // GetAwardLeftTimes returns the purchases left and reports through isLimit whether a
            // limit applies; the label shows left over the first GetLimit value, e.g. 0/3, and the
            // pay button turns gray once nothing is left.
            int leftTime = ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out isLimit);
            if (isLimit)
            {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = String.Format(LangDefined.GetText("限购:[afff00]{0}/{1}[-]"), leftTime.ToString(), Info.activityDef.GetLimit()[0]);
                _payBtnWidget.SetGray(leftTime <= 0);
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
                _payBtnWidget.SetGray(false);
            }

            // The optional refresh marker is shown only when the activity definition's clearType2
            // is 1.
            if (Info.activityInfo.definition.clearType2 == 1)
            {
                _refreshFlag?.gameObject.SetActive(true);
            }
            else
            {
                _refreshFlag?.gameObject.SetActive(false);
            }
        }

        private void OnItemClick(GameObject go)
        {
            // The checks run in a fixed order: activity open, award limit, VIP level; the first
            // failure shows a tip and stops the click.
            if (this.Info.activityDef == null)
            {
                return;
            }
            if (Dalnoro.App.Activity.ActivityManager.GetActivityOpenState(Info.activityInfo) != Dalnoro.App.Activity.ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
                return;
            }

            if (Dalnoro.App.Activity.ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"), 1f);
                return;
            }

            if (Info.activityDef.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"), 1f);
                return;
            }

            uint awardId = Info.activityDef.awardId;
            // A paid purchase needs both an award id and a pay definition for it; the join request
            // here is answered by OnJoinActivity, which sends the payment.
            if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
            {
                // A second click is ignored while a purchase is pending and its click time is
                // still set.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                ActivityManager.ReqJoinActivity(Info.activityDef.id, Info.activityDef.subId, null, 1);
            }
            else
            {
                var costList = this.Info.activityDef.costList.list;
                if (costList != null && costList.Count > 0)
                {
                    var mInfo = costList[0];
                    // Not enough of the first cost item: CostManager.ShowGetPanel is tried first,
                    // and only when it returns false is GetWayPanel opened with the item
                    // definition.
                    if (mInfo.count  > ItemManager.GetItemCount(mInfo.id))
                    {
                        if (!CostManager.ShowGetPanel(mInfo.id))
                        {
                            var mDef = ItemDefined.GetInstance().GetItemDefinition(mInfo.id);
                            if (mDef != null)
                            {
                                UIManager.ShowModule("GetWayPanel", new object[] { mDef, false, false });
                            }
                        }
                        return;
                    }
                    else
                    {
                        // With enough items, batch-buy entries open the exchange panel; others ask
                        // for confirmation and request the award in the alert callback.
                        if (HotActivityShopDefinition.GetBatchBuy(Info.activityDef))
                        {
                            UIManager.ShowModule("ActivityShopExchange2Panel", Info.activityDef);
                        }
                        else
                        {
                            UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(mInfo.id)), (obj) =>
                            {
                                ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
                            });
                        }
                        return;
                    }
                }
                // Reached only when the cost list is null or empty, so the award is requested
                // directly.
                ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
            }
        }
        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Only award events for this entry's activity id and subId refresh the limit.
            if (Info != null && Info.activityDef.id == id && Info.activityDef.subId == subId)
            {
                RefreshLimit();
            }
        }

        private void OnCountChange(uint arg1, long arg2)
        {
            // Any item count change re-runs RefreshPrice whatever item changed, keeping the red
            // cost color and the limit current.
            RefreshPrice();
        }

        private void OnJoinActivity(uint id, uint subId, string type, int? param)
        {
            // After the join for the pending entry succeeds, the click time is cleared and the
            // payment for the award id is sent; _isWaitPay stays set until the award value changes
            // or the join fails.
            if (_isWaitPay && Info.activityDef.id == id && Info.activityDef.subId == subId)
            {
                _lastClickTime = DateTime.MinValue;
                uint awardId = Info.activityDef.awardId;
                if (awardId > 0)
                {
                    ChannelManager.PaySend(awardId);
                }
            }
        }

        private void OnJoinError(uint id)
        {
            // Join errors are matched by activity id only; the pending purchase is cancelled and a
            // tip is shown.
            if (_isWaitPay && Info.activityDef.id == id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"), 1f);
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        private void OnAwardValueChanged(AwardTimesInfo info)
        {
            // The award counter change for this entry's award ends the pending purchase and
            // refreshes the limit.
            if (_isWaitPay && Info.activityDef.awardId == info.definition.id)
            {
                RefreshLimit();
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        private void OnActivityPushChange(uint id, bool flag)
        {
            // Server pushes refresh the limit only while a paid purchase is pending.
            if (_isWaitPay && Info.activityDef.id == id)
            {
                RefreshLimit();
            }
        }
        public override void Start()
        {
        }
    }
}
