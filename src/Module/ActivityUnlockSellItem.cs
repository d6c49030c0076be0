/*
 * Drives one entry of a looping activity shop list. Init takes an ActivityShopItemInfo from the
 * loop base info's extended dictionary under "info", then fills the name, price button, purchase
 * limit and reward icon strip. OnEnable and OnDisable add and remove the same pay-button and
 * manager event handlers, so the entry reacts only while enabled. A click runs a chain of checks,
 * then either sends a join request for a paid award or spends items to claim the reward.
 * _isWaitPay and _lastClickTime tie that click to the later join, join-error, push and award-value
 * events, which act on or clear the pending purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityUnlockSellItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _coinIcon;
        private UILabel _priceLabel;
        private UILabel _priceLabel2;
        private UILabel _ownNum;
        private UILabel _limitLabel;
        private UIGrid _iconGrid;
        private UIScrollView _uiSv;
        private ListCache<CommonIcon> _iconList;
        private GameObject _payBtn;
        private GameObject _payBtnMoneyShow;
        private GameObject _payBtnItemShow;
        private UILabel _returnDesLabel;
        /// <summary>
        /// Reset to DateTime.MinValue whenever a pending purchase is answered. OnItemClick ignores
        /// clicks only while _isWaitPay is set and this is not MinValue.
        /// </summary>
        private DateTime _lastClickTime;
        private bool _isWaitPay = false;
        public  ActivityShopItemInfo Info;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        /// <summary>
        /// Static, so shared by every entry. RefreshList centers the icon strip when it shows this
        /// many icons or fewer, and switches to a left-pivoted horizontal strip when it shows more.
        /// </summary>
        private static int ShowItemNum = 4;
        private GameObject _freeLabel;
        private GameObject _allBuyed;
        private UIPanel _panel;
        private UILabel _nameLabel;

        public override void Awake()
        {
            var rootTrans = gameObject.transform;
            _limitLabel = rootTrans.Find("LimitLabel").GetComponent<UILabel>();
            _coinIcon = Dalnoro.App.Loader.AssetManager.AddUIComponent<CommonIcon>(rootTrans.Find("PayBtn/ItemIconPayBtn").gameObject);
            _priceLabel2 = rootTrans.Find("PayBtn/ItemIconPayBtn/priceLabel").GetComponent<UILabel>();
            _priceLabel = rootTrans.Find("PayBtn/MoneyPayBtn/priceLabel").GetComponent<UILabel>();
            _coinIcon.SetSize(54, 54);

            _uiSv = rootTrans.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _uiSv.transform.Find("Grid").GetComponent<UIGrid>();
            // Puts the inner scroll view's panel one depth above the enclosing panel, with
            // addOrder 3. This is skipped when no parent panel is found.
            var panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (panel != null)
            {
                _uiSv.GetComponent<UIPanel>().depth = panel.depth + 1;
                _uiSv.GetComponent<UIPanel>().addOrder =3;
            }
            // Starts empty; RefreshList grows it from the icon pool as more rewards need showing.
            _iconList = new ListCache<CommonIcon>(null);

            _payBtn = rootTrans.Find("PayBtn").gameObject;
            _allBuyed = rootTrans.Find("Purchased").gameObject;
            _payBtnMoneyShow = rootTrans.Find("PayBtn/MoneyPayBtn").gameObject;
            _payBtnItemShow = rootTrans.Find("PayBtn/ItemIconPayBtn").gameObject;
            _returnDesLabel = rootTrans.Find("RebateLabel").GetComponent<UILabel>();
            _freeLabel = rootTrans.Find("PayBtn/ItemIconPayBtn/freeLabel").gameObject;
            // The purchased overlay gets addOrder 4, one above the icon scroll view's 3, and its
            // depth is raised by one after UpdatePanelOrder.
            _panel = _allBuyed.GetComponent<UIPanel>();
            UIUtil.UpdatePanelOrder(_panel, 1);
            _panel.addOrder =4;
            _panel.depth += 1;
            _nameLabel = rootTrans.Find("NameLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Entries are reused by the loop list, so pending-purchase state and Info are reset
            // first. If obj is not a HotfixCurrencyLoopBaseInfo or has no "info" entry, Info stays
            // null and nothing is refreshed.
            _isWaitPay = false;
            _lastClickTime = DateTime.MinValue;
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            Info = null;
            if (_baseInfo != null)
            {
                object tempObj;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out tempObj))
                {
                    Info = tempObj as ActivityShopItemInfo;
                }
            }

            if (Info != null)
            {
                // Names the GameObject after the activity subId, for example "3" for subId 3.
                gameObject.name = Info.activityDef.subId.ToString();
                _nameLabel.text = Info.activityDef.des;
                RefreshPrice();
                RefreshList();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the handlers added in OnEnable, then lets the icon cache release its
            // icons.
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick -= OnItemClick;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -=OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick += OnItemClick;
            ItemManager.OnCountChange += OnCountChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange +=OnActivityPushChange;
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

        public override void Start()
        {
        }

        private void RefreshPrice()
        {
            // The rebate label appears only when passHotData holds a non-empty "RebateDes" value.
            if (Info.activityDef.passHotData.TryGetValue("RebateDes",out var desText) && !string.IsNullOrEmpty(desText))
            {
                _returnDesLabel.gameObject.SetActive(true);
                _returnDesLabel.text = desText;
            }
            else
            {
                _returnDesLabel.gameObject.SetActive(false);
            }

            // With an award definition, its first cost entry decides the button. Any type other
            // than 10 shows an item icon with a count, which turns red when the owned count is
            // lower; for example, a cost of 50 with 30 owned renders in red. Type 10 shows the
            // money button with a price converted for the channel's country code.
            var rewardDef = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
            if (rewardDef != null)
            {
                var costDef = rewardDef.cost[0];
                if (costDef.type != 10)
                {
                    _freeLabel.gameObject.SetActive(false);
                    _priceLabel2.gameObject.SetActive(true);
                    _payBtnItemShow.SetActive(true);
                    _payBtnMoneyShow.SetActive(false);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.SetSize(40, 40);
                    UIUtil.UpdateIconShow(_coinIcon, costDef.id, costDef.type, 0, false, null, TipsTriggerType.PRESS);
                    _coinIcon.isShowBorder = false;
                    if (costDef.count > ItemManager.GetItemCount(costDef.id))
                    {
                        _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(costDef.count	));
                    }
                    else
                    {
                        _priceLabel2.text = TextUtil.ShowCostNum(costDef.count);
                    }
                }
                else
                {
                    _payBtnItemShow.SetActive(false);
                    _payBtnMoneyShow.SetActive(true);
                    _coinIcon.gameObject.SetActive(false);
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(Channel.ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(rewardDef.id));
                }
            }
            else
            {
                // Without an award definition, the activity's own costList is used. An empty list
                // shows only the free label. Otherwise the first entry's icon is shown, and its
                // count appears only for type 5.
                _payBtnItemShow.SetActive(true);
                _payBtnMoneyShow.SetActive(false);
                _coinIcon.gameObject.SetActive(false);
                _freeLabel.gameObject.SetActive(false);
                _priceLabel2.gameObject.SetActive(false);
                var costList = Info.activityDef.costList.list;
                if (costList.Count > 0)
                {
                    _coinIcon.gameObject.SetActive(true);
                    var costDef = costList[0];
                    _coinIcon.SetSize(40, 40);
                    UIUtil.UpdateIconShow(_coinIcon, costDef.id, costDef.type, 0, false, null, TipsTriggerType.PRESS);
                    _coinIcon.isShowBorder = false;
                    if (costDef.type == 5)
                    {
                        _priceLabel2.gameObject.SetActive(true);
                        if (costDef.count > ItemManager.GetItemCount(costDef.id))
                        {
                            _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(costDef.count));
                        }
                        else
                        {
                            _priceLabel2.text = TextUtil.ShowCostNum(costDef.count);
                        }
                    }
                }
                else
                {
                    _freeLabel.gameObject.SetActive(true);
                }
            }

            // Runs after every price refresh, so the limit label and purchased overlay track each
            // count change too.
            RefreshLimit();
        }

        private void RefreshCommodity()
        {
            var getList = Info.activityDef.getList.list;
            if (getList.Count>0)
            {
                var tempItemUnit = getList[0];
                SetOwnCount(tempItemUnit);
            }
        }

        private void SetOwnCount(AwardInfoDefinition rewardDef)
        {
            switch (rewardDef.type)
            {
                case 5:
                    ItemManager.GetItemCount(rewardDef.id);
                    break;
                case 6:
                    EquipManager.GetEquipCount(rewardDef.id);
                    break;
            }
        }

        private void RefreshLimit()
        {
            bool isshow = false;
            // The call returns the remaining count and reports through isshow whether to display
            // it. The purchased overlay depends only on leftTimes: 0 or less turns it on even when
            // the label is hidden.
            int leftTimes = ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out isshow);
            if (isshow)
            {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = string.Format(LangDefined.GetText("限购:[afff00]{0}[-]"), leftTimes.ToString());
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }

            _allBuyed.SetActive(leftTimes<=0);
        }

        private void SetOwnAndShowInfoContainerActive(uint section)
        {
            int num = (int)section;
        }

        private void OnItemClick(GameObject go)
        {
            if (Info.activityDef == null)    
            {
                return;
            }

            // The checks run in order, and each failure shows a float tip and returns: open state,
            // award limit, VIP level, then group unlock. For example, a vipLimit of 5 against
            // vipLevel 4 stops at the VIP check.
            if (ActivityManager.GetActivityOpenState(Info.activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
                return;
            }

            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"), 1f);
                return;
            }

            if (Info.activityDef.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"), 1f);
                return;
            }

            if (!ActivityUnlockSellPanel.VerifyGroupLockSub(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("此层未解锁"), 1f);
                return;
            }
            // This is the paid path: it needs a positive awardId with a pay definition. Only the
            // join request is sent here; the payment itself is sent from OnJoinActivity once the
            // join succeeds.
            if (Info.activityDef.awardId > 0U && PayDefined.GetInstance().GetPayDefinitionByAwardId(Info.activityDef.awardId) != null)
            {
                // Blocks repeat clicks while a join request is in flight and no reply has cleared
                // the click time.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                ActivityManager.ReqJoinActivity(Info.activityDef.id, Info.activityDef.subId, null, 1);
            }
            else
            {
                // This is the item path, using only the first cost entry. When stock is short,
                // CostManager.ShowGetPanel is tried first, and GetWayPanel opens only if it
                // returns false and the item definition exists.
                var costList = Info.activityDef.costList.list;
                if (costList != null && costList.Count > 0)
                {
                    var item = costList[0];
                    if (item.count > ItemManager.GetItemCount((uint) item.id))
                    {
                        if (!CostManager.ShowGetPanel((uint) item.id))
                        {
                            var itemDefinition = ItemDefined.GetInstance().GetItemDefinition((uint) item.id);
                            if (itemDefinition != null)
                            {
                                UIManager.ShowModule("GetWayPanel", new object[] {itemDefinition, false, false});
                            }
                        }

                        return;
                    }

                    // Batch-buy activities open the exchange panel instead of the single
                    // confirmation.
                    if (HotActivityShopDefinition.GetBatchBuy(Info.activityDef))
                    {
                        UIManager.ShowModule("ActivityShopExchange2Panel", Info.activityDef);
                        return;
                    }

                    var tempItem = item;
                    // The award request is sent only from the confirm callback, after the player
                    // accepts the alert.
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(tempItem.id)), (obj) =>
                    {
                        ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
                    });
                }
                else
                {
                    // With no cost entries, the award is requested directly without confirmation.
                    ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
                }
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Award events for other activities or sub entries are ignored; only the limit is
            // refreshed, not the price.
            if(Info!=null&&Info.activityDef.id==id&&Info.activityDef.subId==subId)
            {
                RefreshLimit();
            }
        }

        /// <summary>
        /// Any item count change re-renders the price, because the red cost text depends on the
        /// owned count.
        /// </summary>
        private void OnCountChange(uint arg1, long arg2)
        {
            if (Info == null)
            {
                return;
            }
            RefreshPrice();
        }

        private void RefreshList()
        {
            List<AwardInfoDefinition> reward;
            // Rewards come from the award definition when awardId is positive, otherwise from the
            // activity's getList.
            if (Info.activityDef.awardId>0)
            {
                reward=AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId).reward;
            }
            else
            {
                reward=Info.activityDef.getList.list;
            }

            if (reward!=null)
            {
                // Resets the scroll view, clip region and grid to the origin, so a reused entry
                // does not keep the previous scroll offset.
                _uiSv.transform.localPosition=new Vector3(0,20,0);
                var panel=_uiSv.GetComponent<UIPanel>();
                panel.clipOffset=Vector2.zero;
                var temp= panel.baseClipRegion;
                temp.x = 0;
                temp.y = 0;
                panel.baseClipRegion = temp;
                _iconGrid.transform.localPosition=Vector3.zero;
                int itemCount = 0;
                for (int i = 0; i < reward.Count; i++)
                {
                    var awardValue =reward[i];
                    // Type 5 rewards whose item section is VehicleChip are skipped. itemCount
                    // counts only shown icons, so for rewards [chip, A, B], A uses icon 0 and B
                    // uses icon 1.
                    if(awardValue.type==5&&ItemDefined.GetInstance().GetItemDefinition(awardValue.id).section==ItemSection.VehicleChip)continue;
                    // The cache grows only when more icons are needed than it already holds;
                    // existing icons are reused.
                    if (itemCount >= _iconList.Count)
                    {
                        var item = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                        _iconList.Add(item);
                    }

                    var awardItem =  _iconList[itemCount];
                    awardItem.gameObject.SetActive(true);
                    awardItem.isTrigger = true;
                    awardItem.SetSize(60, 60);
                    UIUtil.UpdateIconShow(awardItem, awardValue.id, awardValue.type, awardValue.count, false, awardItem.gameObject, TipsTriggerType.PRESS);
                    awardItem.SetGetNum(awardValue.count);
                    itemCount++;
                }

                UIScrollView temUiScrollView = null;
                
                if (itemCount <= ShowItemNum)
                {
                    _uiSv.contentPivot = UIWidget.Pivot.Center;
                    _uiSv.movement = UIScrollView.Movement.Vertical;
                    _iconGrid.pivot = UIWidget.Pivot.Center;
                    _iconGrid.arrangement = UIGrid.Arrangement.FixedCount;
                    // A parent scroll view is looked up only in the centered case. In the
                    // horizontal case it stays null, so icons get TwoDragScrollView below.
                    temUiScrollView =gameObject.GetComponentInParent<UIScrollView>();
                }
                else
                {
                    _uiSv.movement = UIScrollView.Movement.Horizontal;
                    _uiSv.contentPivot = UIWidget.Pivot.Left;
                    _iconGrid.pivot = UIWidget.Pivot.Left;
                    _iconGrid.arrangement = UIGrid.Arrangement.Horizontal;
                }

                List<CommonIcon> list = _iconList.GetList();
                for (int j = 0; j < list.Count; j++)
                {
                    var commonIcon = list[j];
                    if (commonIcon!=null)
                    {
                        if (j < itemCount)
                        {
                            // Icons in use get one drag handler enabled and the other disabled.
                            // With a parent scroll view, drags go through UIDragScrollView to that
                            // parent; otherwise TwoDragScrollView handles them. Icons past
                            // itemCount are hidden instead.
                            var twoDragScrollView =commonIcon.GetComponent<TwoDragScrollView>();
                            var uiDragScrollView =commonIcon.GetComponent<UIDragScrollView>();
                            if (temUiScrollView!=null)
                            {
                                if (twoDragScrollView!=null)
                                    twoDragScrollView.enabled = false;
                                if (uiDragScrollView==null)
                                    uiDragScrollView = commonIcon.AddComponent<UIDragScrollView>();
                                uiDragScrollView.enabled = true;
                                uiDragScrollView.scrollView = temUiScrollView;
                            }
                            else
                            {
                                if (uiDragScrollView!=null)
                                    uiDragScrollView.enabled = false;
                                if (twoDragScrollView==null)
                                    twoDragScrollView = commonIcon.AddComponent<TwoDragScrollView>();
                                twoDragScrollView.enabled = true;
                            }
                        }
                        else
                        {
                            commonIcon.gameObject.SetActive(false);
                        }
                    }
                }

                // Repositions after the icons' active states change, then snaps the scroll view
                // back to its start.
                _iconGrid.Reposition();
                _uiSv.ResetPosition();
            }
            else
            {
                // With no reward list, all cached icons are released.
                _iconList.OnDisable();
            }
        }

        private void OnJoinActivity(uint id, uint subId, string type, int? param)
        {
            // Clearing the click time lets OnItemClick accept another click even though _isWaitPay
            // stays set. The payment is then sent for the award id.
            if (_isWaitPay && Info.activityDef.id == id && Info.activityDef.subId == subId)
            {
                _lastClickTime = DateTime.MinValue;
                var awardId = Info.activityDef.awardId;
                if (awardId > 0)
                {
                    Channel.ChannelManager.PaySend(awardId);
                }
            }
        }

        private void OnJoinError(uint id)
        {
            // Matches on activity id only, so an error for any sub entry of the same activity
            // cancels this entry's pending purchase.
            if (_isWaitPay && Info.activityDef.id == id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"), 1f);
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        private void OnAwardValueChanged(AwardTimesInfo info)
        {
            // A change to this entry's award times ends the pending purchase and refreshes the
            // limit and purchased overlay.
            if (_isWaitPay && Info.activityDef.awardId == info.definition.id)
            {
                RefreshLimit();
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        private void OnActivityPushChange(uint id, bool flag)
        {
            // Pushes that arrive without a pending purchase are ignored here.
            if (_isWaitPay && Info.activityDef.id==id)//check service push ,that this activity id has been change
            {
                RefreshLimit();
            }
        }
    }
}
