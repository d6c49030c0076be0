/*
 * A reusable loop-list item for one activity gift-bag or shop entry. Init pulls an
 * ActivityShopItemInfo out of the base info's extended dictionary, then runs RefreshPrice (which
 * ends in RefreshLimit) and RefreshList. OnEnable and OnDisable pair up subscriptions to manager
 * events and the pay button. A click passes several gates, then takes one of two paths. A
 * real-money purchase sends a join request and tracks it with _isWaitPay and _lastClickTime;
 * OnJoinActivity starts the channel payment, and OnJoinError or OnAwardValueChanged clears the
 * pending state. An item exchange or free claim goes through confirm panels instead. Count, award
 * and push events re-run the refreshes.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using System.Linq;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.Mount;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.Effect;
using Dalnoro.App.User;
using Dalnoro.App.Scene;
using Dalnoro.App.Loader;
using Dalnoro.Utils;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Enums;
using Dalnoro;
using Dalnoro.App.Quest;
using Dalnoro.App.Activity;
using Dalnoro.App.Chat;
using Dalnoro.App.Award;
using Dalnoro.App.Notify;

namespace Dalnoro.Module {
    public class ActivityValueGiftbagItem : IGameHotFixLoopItemInterface {
#region Inspector

				private App.UI.CommonIcon _coinIcon;
				private UILabel _priceLabel;
				private UILabel _priceLabel2;
				private UILabel _ownNum;
				private UILabel _limitLabel;
				private UIGrid _iconGrid;
				private UIScrollView _uiSv;
				private ListCache<App.UI.CommonIcon> _iconList;
				/// <summary>
				/// Layout threshold for RefreshList: up to this many visible rewards are centred
				/// and dragged through the outer list, and more switch to the inner horizontal
				/// scroll. It is static and writable, so every instance shares it.
				/// </summary>
				private static int ShowItemNum = 4;
				private GameObject _payBtn;
				private GameObject _payBtnMoneyShow;
				private GameObject _payBtnItemShow;
				private UILabel _returnDesLabel;
				/// <summary>
				/// Works with _isWaitPay as a guard against repeated clicks; MinValue means no
				/// click is outstanding.
				/// </summary>
				private DateTime _lastClickTime = System.DateTime.MinValue;
				/// <summary>
				/// True from the join request until an error or an award-times update; the payment
				/// handlers ignore events while it is false.
				/// </summary>
				private bool _isWaitPay;
				/// <summary>
				/// Stays null when Init receives no usable info; Init calls the refresh methods
				/// only when it is set.
				/// </summary>
				public ActivityShopItemInfo Info;
				private HotfixCurrencyLoopBaseInfo _baseInfo;
				private GameObject _freeLabel;
				private GameObject _allBuyed;
				private UIPanel _panel;
				private UILabel _nameLabel;
				#endregion

        public override void Awake() {
            var trs = gameObject.transform;
            _limitLabel = trs.Find("LimitLabel").GetComponent<UILabel>();
            // The currency icon is added as a component onto the pay button's item-icon child.
            _coinIcon = App.Loader.AssetManager.AddUIComponent<App.UI.CommonIcon>(trs.Find("PayBtn/ItemIconPayBtn").gameObject);
            _priceLabel2 = trs.Find("PayBtn/ItemIconPayBtn/priceLabel").GetComponent<UILabel>();
            _priceLabel = trs.Find("PayBtn/MoneyPayBtn/priceLabel").GetComponent<UILabel>();
            _coinIcon.SetSize(54, 54);
            _uiSv = trs.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _uiSv.transform.Find("Grid").GetComponent<UIGrid>();
            // The inner scroll view's panel goes one depth above the enclosing panel, so its
            // clipped icons draw over the item body.
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (panel != null) {
                _uiSv.GetComponent<UIPanel>().depth = panel.depth + 1;
                _uiSv.GetComponent<UIPanel>().addOrder = 3;
            }
            _iconList = new ListCache<App.UI.CommonIcon>();
            _payBtn = trs.Find("PayBtn").gameObject;
            _allBuyed = trs.Find("Purchased").gameObject;
            _payBtnMoneyShow = trs.Find("PayBtn/MoneyPayBtn").gameObject;
            _payBtnItemShow = trs.Find("PayBtn/ItemIconPayBtn").gameObject;
            _returnDesLabel = trs.Find("RebateLabel").GetComponent<UILabel>();
            _freeLabel = trs.Find("PayBtn/ItemIconPayBtn/freeLabel").gameObject;
            // The Purchased overlay's panel also moves up one depth, with addOrder 4 against the
            // scroll view's 3, placing it after the reward icons.
            _panel = _allBuyed.GetComponent<UIPanel>();
            UIUtil.UpdatePanelOrder(_panel,1);
            _panel.addOrder = 4;
            _panel.depth = _panel.depth + 1;
            _nameLabel = trs.Find("NameLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj) {
            // Loop items are reused for different entries, so the pending-pay state and Info are
            // reset before the new data is read; otherwise a stale flag could block clicks.
            _isWaitPay = false;
            _lastClickTime = DateTime.MinValue;
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            Info = null;
            if (_baseInfo != null) {
                object o;
                // The entry is read from the "info" key. A missing key or a different type leaves
                // Info null and the visuals from the previous entry untouched.
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out o)) {
                    Info = o as ActivityShopItemInfo;
                }
            }
            if (Info != null) {
                // Names the object by subId, which gives each reused item the identifier of its
                // current entry.
                gameObject.name = Info.activityDef.subId.ToString();
                _nameLabel.text = Info.activityDef.des;
                RefreshPrice();
                RefreshList();
               
            }
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {
            // Every += in OnEnable has a matching -= here, so re-enabling a pooled item does not
            // stack duplicate handlers.
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick -= OnItemClick;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            // Lets the icon cache handle its pooled icons when the item is disabled.
            _iconList.OnDisable();
        }

        /// <summary>
        /// Subscriptions only; nothing is refreshed here, since Init does that when data is
        /// assigned.
        /// </summary>
        public override void OnEnable() {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick += OnItemClick;
            ItemManager.OnCountChange += OnCountChange;
            Dalnoro.App.Activity.ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            Dalnoro.App.Activity.ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            Dalnoro.App.Activity.ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
        }

        public override void OnItemSelected(bool flag) {

        }

        public override void PlayStartTween(float delay, float time) {

        }

        public override void RefreshUI() {

        }

        //刷新价格显示
        private void RefreshPrice()
        {
            // Rebate text comes from passHotData under "RebateDes"; a missing or empty value hides
            // the label.
            string desString;
            if (Info.activityDef.passHotData.TryGetValue("RebateDes", out desString)&&!string.IsNullOrEmpty(desString))
            {
                _returnDesLabel.gameObject.SetActive(true);
                _returnDesLabel.text= desString;
            }
            else
            {
                _returnDesLabel.gameObject.SetActive(false);
            }
            // Two pricing sources. If awardId resolves to an AwardDefinition, only its first cost
            // entry is shown. Otherwise the activity's own costList is used.
            AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
            if (def != null) {
                var awardInfoDef = def.cost[0];
                // A non-REAL cost shows the item icon and amount, coloured red when the player
                // owns fewer. For example, a cost of 100 with 60 owned shows a red "100".
                if (awardInfoDef.type != (byte) AwardType.REAL) {
                    _payBtnItemShow.SetActive(true);
                    _payBtnMoneyShow.SetActive(false);
                    _freeLabel.gameObject.SetActive(false);
                    _priceLabel2.gameObject.SetActive(true);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.SetSize(40, 40);
                    UIUtil.UpdateIconShow(_coinIcon, awardInfoDef.id, awardInfoDef.type, 0, false,null, TipsTriggerType.CLICK, 2);
                    _coinIcon.isShowBorder = false;
                    if (awardInfoDef.count > ItemManager.GetItemCount(awardInfoDef.id)) {
                        _priceLabel2.text = ((long)awardInfoDef.count).ShowCostNum().GetRed();
                    }
                    else {
                        _priceLabel2.text = ((long)awardInfoDef.count).ShowCostNum();
                    }
                }
                else {
                    // A REAL cost shows the money button, with the price converted for the
                    // channel's country code through the matching pay definition.
                    _payBtnItemShow.SetActive(false);
                    _payBtnMoneyShow.SetActive(true);
                    _coinIcon.gameObject.SetActive(false);
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.id));
                }
            }
            else
            {
                // Without an award definition, everything is hidden first and then re-enabled by
                // case: an icon for the first costList entry, a count label only for ITEM costs,
                // or the free label when costList is empty.
                _payBtnItemShow.SetActive(true);
                _payBtnMoneyShow.SetActive(false);
                _coinIcon.gameObject.SetActive(false);
                _freeLabel.gameObject.SetActive(false);
                _priceLabel2.gameObject.SetActive(false);
                var costList = Info.activityDef.costList.list;
                if (costList.Count > 0)
                {
                    _coinIcon.gameObject.SetActive(true);
                    var awardInfoDef = costList[0];
                    _coinIcon.SetSize(40, 40);
                    UIUtil.UpdateIconShow(_coinIcon, awardInfoDef.id, awardInfoDef.type, 0, false, null, TipsTriggerType.CLICK, 2);
                    _coinIcon.isShowBorder = false;
                    if (awardInfoDef.type == (byte)AwardType.ITEM)
                    {
                        _priceLabel2.gameObject.SetActive(true);
                        if (awardInfoDef.count > ItemManager.GetItemCount(awardInfoDef.id))
                        {
                            _priceLabel2.text = ((long)awardInfoDef.count).ShowCostNum().GetRed();
                        }
                        else
                        {
                            _priceLabel2.text = ((long)awardInfoDef.count).ShowCostNum();
                        }
                    }
                }
                else
                {
                    _freeLabel.gameObject.SetActive(true);
                }
            }
            // Ends every price refresh with the limit refresh, so the limit label and Purchased
            // overlay follow item-count changes too.
            RefreshLimit();
        }

        //刷新获得
        private void RefreshCommodity() {
            List<AwardInfoDefinition> list = Info.activityDef.getList.list;
            if (list.Count > 0) {
                AwardInfoDefinition reawardInfoDefinitionward = list[0];
                SetOwnCount(reawardInfoDefinitionward);
            }
        }

        private void SetOwnCount(AwardInfoDefinition rewardDef) {
            switch (rewardDef.type) {
                case (byte) AwardType.ITEM:
                    ItemManager.GetItemCount(rewardDef.id);
                    break;
                case (byte) AwardType.EQUIP:
                    EquipManager.GetEquipCount(rewardDef.id);
                    break;
            }
        }

        //刷新限购数量
        private void RefreshLimit() {
            bool isLimit = false;
            // GetAwardLeftTimes returns the remaining purchases and reports through isLimit
            // whether a cap applies. With a cap and 0 left, the label shows 0 and the Purchased
            // overlay appears. Without a cap, both are hidden.
            var value = Dalnoro.App.Activity.ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out isLimit);
            if (isLimit) {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = string.Format(LangDefined.GetText("限购:[afff00]{0}[-]"), value.ToString());
                _allBuyed.SetActive(value <= 0);
            }
            else {
                _limitLabel.gameObject.SetActive(false);
                _allBuyed.SetActive(false);
            }
        }


        void SetOwnAndShowInfoContainerActive(uint section) {
            switch (section) {
                case ItemSection.Equip:
                    break;
                case ItemSection.Hero:
                    break;
            }
        }

        /// <summary>
        /// Gates are checked in order: activity open, purchases left, VIP level, then related
        /// pile-prize tasks. The first one that fails shows a float tip and returns.
        /// </summary>
        private void OnItemClick(GameObject go) {
            if (Info.activityDef == null) {
                return;
            }
            if (App.Activity.ActivityManager.GetActivityOpenState(Info.activityInfo)!=Dalnoro.App.Activity.ActivityOpenState.Open) {
                App.UI.UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"),1);
                return;
            }
            if (App.Activity.ActivityManager.IsGetAwardOver(Info.activityInfo,Info.activityDef)) {
                App.UI.UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"), 1);
                return;
            }
            if (Info.activityDef.vipLimit > App.User.UserManager.vipLevel) {
                App.UI.UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"),1);
                return;
            }
            // For each related activity of type "pilePrize", the first entry of its need-process
            // list must be complete. A missing or empty list blocks the purchase. The first
            // completed entry breaks out of the loop, so later relation ids are not checked.
            if (Info.activityInfo.definition.relationIds!=null) {
                var len = Info.activityInfo.definition.relationIds.Length;
                for (int i = 0; i < len; i++) {
                    var relationInfo = App.Activity.ActivityManager.GetActivityInfo(Info.activityInfo.definition.relationIds[i]);
                    if (relationInfo != null && relationInfo.definition.type == "pilePrize") {
                        var pList = App.Activity.ActivityManager.activityPilePrizeHandler.GetNeedProcessList(relationInfo.id);
                        if (pList!=null&&pList.Count>0) {
                            if (pList[0].IsStepComplete) {
                                break;
                            }
                            else {
                                App.UI.UIManager.ShowFloatTips(LangDefined.GetText("未满足任务条件"),1);
                                return;
                            }
                            
                        }
                        else {
                            App.UI.UIManager.ShowFloatTips(LangDefined.GetText("未满足任务条件"),1);
                            return;
                        }
                       
                    }
                }
            }
            // A non-zero awardId with a pay definition means real-money purchase; anything else is
            // an exchange or free claim.
            uint id = Info.activityDef.awardId;
            if (id>0&&PayDefined.GetInstance().GetPayDefinitionByAwardId(id)!=null) {
                // Clicks are ignored while a request is pending. OnJoinActivity clears
                // _lastClickTime but leaves _isWaitPay set, so after the join is acknowledged a
                // further click can send a new request.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                // Requests joining with a count of 1; the payment itself starts in OnJoinActivity
                // once the server answers.
                App.Activity.ActivityManager.ReqJoinActivity(Info.activityDef.id, Info.activityDef.subId,
                    null, 1);
            }
            else {
                // Only the first cost entry is checked. If the player owns too little,
                // CostManager's get panel opens, or GetWayPanel opens for the item when
                // ShowGetPanel returns false.
                var awardList = Info.activityDef.costList.list;
                if (awardList != null && awardList.Count > 0) {
                    AwardInfoDefinition award = awardList[0];
                    if (award.count > App.Property.ItemManager.GetItemCount(award.id)) {
                        //兑换不足跳转获取途径
                        if (!App.User.CostManager.ShowGetPanel(award.id)) {
                            ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(award.id);
                            if (itemDef != null) {
                                App.UI.UIManager.ShowModule("GetWayPanel", new object[] { itemDef, false, false });
                            }
                        }
                    }
                    else {
                        // Batch-buy entries open the exchange panel with the definition. Others
                        // ask for confirmation and send the award request from the alert callback.
                        if (HotActivityShopDefinition.GetBatchBuy(Info.activityDef)) {
                            App.UI.UIManager.ShowModule("ActivityShopExchange2Panel", Info.activityDef);
                        }
                        else {
                            App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel",
                                string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(award.id)),
                                (obj) => { App.Activity.ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId, null); });
                        }
                    }
                }
                else {
                    // An empty or null cost list claims the award directly, with no confirmation.
                    App.Activity.ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId, null);
                }
            }
        }


        //兑换活动奖励回调
        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3) {
            // Every list item receives this event, so it is filtered by both id and subId.
            if (Info != null && Info.activityDef.id == id && Info.activityDef.subId == subId) {
                RefreshLimit();
            }
        }

        /// <summary>
        /// Any item count change re-runs the price refresh, because the red or normal cost
        /// colouring depends on owned counts.
        /// </summary>
        private void OnCountChange(uint arg1, long arg2) {
            RefreshPrice();
        }


        //刷新格子列表
        private void RefreshList() {
            // Rewards come from the award definition when awardId is set, otherwise from the
            // activity's getList.
            List<AwardInfoDefinition> awardList;
            if (Info.activityDef.awardId > 0) {
                awardList = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId).reward;
            }
            else {
                awardList = Info.activityDef.getList.list;
            }
            if (awardList != null) {
                // Resets the scroll position, clip offset and clip-region origin, so a reused item
                // starts unscrolled.
                var tr = _uiSv.transform;
                tr.localPosition = new Vector3(0, 20, 0);
                var panel = _uiSv.GetComponent<UIPanel>();
                panel.clipOffset = Vector2.zero;
                var range = panel.baseClipRegion;
                range.x = 0;
                range.y = 0;
                panel.baseClipRegion = range;
                _iconGrid.transform.localPosition = Vector3.zero;
                var iconCount = 0;
                for (int i = 0; i < awardList.Count; i++) {
                    var info = awardList[i];
                    // ITEM rewards in the Currency2 section are skipped and do not count toward
                    // iconCount.
                    if (info.type == (byte) AwardType.ITEM && ItemDefined.GetInstance().GetItemDefinition(info.id).section==ItemSection.Currency2) {
                        continue;
                    }
                    App.UI.CommonIcon icon;
                    // Pooled icons are created only when more are needed and reused afterwards;
                    // extras beyond iconCount are hidden below.
                    if (iconCount >= _iconList.Count) {
                        App.UI.CommonIcon temp = App.Cache.GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                        _iconList.Add(temp);
                    }
                    icon = _iconList[iconCount];
                    icon.gameObject.SetActive(true);
                    icon.isTrigger = true;
                    icon.SetSize(60, 60);
                    UIUtil.UpdateIconShow(icon, info.id, info.type, info.count, false, icon.gameObject, TipsTriggerType.CLICK, 2);
                    icon.SetGetNum(info.count);
                    iconCount++;
                }
                UIScrollView sv = null;
                // With 3 visible rewards, the icons sit in a centred row and sv is the ancestor
                // scroll view, so dragging an icon scrolls the outer list. With 6, the content is
                // left-pivoted and scrolls horizontally inside this item.
                if (iconCount <= ShowItemNum) {
                    _uiSv.contentPivot = UIWidget.Pivot.Center;
                    _uiSv.movement = UIScrollView.Movement.Vertical;
                    _iconGrid.pivot = UIWidget.Pivot.Center;
                    _iconGrid.arrangement = UIGrid.Arrangement.Horizontal;
                    sv = gameObject.GetComponentInParent<UIScrollView>();
                }
                else {
                    _uiSv.movement = UIScrollView.Movement.Horizontal;
                    _uiSv.contentPivot = UIWidget.Pivot.Left;
                    _iconGrid.pivot = UIWidget.Pivot.Left;
                    _iconGrid.arrangement = UIGrid.Arrangement.Vertical;
                }
                // Walks every pooled icon, not just the ones used. The first iconCount icons get a
                // drag component; the rest are hidden.
                var tempList = _iconList.GetList();
                for (int i = 0; i < tempList.Count; i++) {
                    var temp = tempList[i];
                    if (temp != null) {
                        if (i < iconCount) {
                            var twoDragScrollView = temp.GetComponent<TwoDragScrollView>();
                            var dragScrollView = temp.GetComponent<UIDragScrollView>();
                            // Only one drag component stays enabled per icon: UIDragScrollView
                            // targeting the outer list in the small layout, or TwoDragScrollView
                            // otherwise. Missing components are added on demand.
                            if (sv != null) {
                                if (twoDragScrollView != null) {
                                    twoDragScrollView.enabled = false;
                                }
                                if (dragScrollView == null) {
                                    dragScrollView = temp.AddComponent<UIDragScrollView>();
                                }
                                dragScrollView.enabled = true;
                                dragScrollView.scrollView = sv;
                            }
                            else {
                                if (dragScrollView != null) {
                                    dragScrollView.enabled = false;
                                }
                                if (twoDragScrollView == null) {
                                    twoDragScrollView = temp.AddComponent<TwoDragScrollView>();
                                }
                                twoDragScrollView.enabled = true;
                            }
                        }
                        else {
                            temp.gameObject.SetActive(false);
                        }
                    }
                }
                // Repositions the grid after the layout settings change, then resets the scroll
                // view to fit the new content.
                _iconGrid.Reposition();
                _uiSv.ResetPosition();
            }
            else {
                // A null reward list leaves no icons built here; the cache's OnDisable is called
                // instead.
                _iconList.OnDisable();
            }
        }

        private void OnJoinActivity(uint id, uint subId, string type, int? param) {
            // Acts only while a purchase is pending for this exact id and subId. It clears the
            // click time and hands awardId to the channel payment; _isWaitPay stays set until the
            // award-times update or an error arrives.
            if (_isWaitPay && Info.activityDef.id == id && Info.activityDef.subId == subId) {
                _lastClickTime = DateTime.MinValue;
                uint awardId = Info.activityDef.awardId;
                if (awardId > 0) {
                    ChannelManager.PaySend(awardId);
                }
            }

        }

        private void OnJoinError(uint id) {
            // Matches on activity id only, so an error for any sub-entry of the same activity
            // clears this item's pending state.
            if (_isWaitPay && Info.activityDef.id == id) {
                UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"), 1);
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        private void OnAwardValueChanged(AwardTimesInfo info) {
            // An award-times change for this item's awardId while pending is taken as the purchase
            // landing: the limit display refreshes and the pending state clears.
            if (_isWaitPay && Info.activityDef.awardId == info.definition.id)
            {
                RefreshLimit();
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
            
        }

        private void OnActivityPushChange(uint id, bool flag) {
            // Refreshes the limit while a purchase is pending, but keeps the pending state.
            if (_isWaitPay && Info.activityDef.id == id) {
                RefreshLimit();
            }
        }

        public override void Start() {

        }
    }
}
