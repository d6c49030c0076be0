/*
 * One purchasable bag in a luxury goody-bag list. Awake caches widgets, and RefreshUI fills the
 * price, reward cells and remaining purchases from the info bound as Info. Buy shows only once
 * every customizable slot has a choice; until then Choose opens the selection panel, and
 * OnSelcetCustomItem refreshes the price when a choice returns. Bags whose award has a pay
 * definition join the activity, then start payment when the join event arrives; item-cost bags
 * confirm and claim directly. _isWaitPay and _lastClickTime hold the pending-payment state between
 * the click and the manager events that clear it.
 */
using UnityEngine;
using System.Collections.Generic;
using Qingame.Utils;
using System;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
    // 高级精品派发礼包的界面
    class ActivityCustomLuxuryGoodyBagItem : IGameHotFixListItemInterface
    {
        #region Cached Components

        private GameObject buyBtn;
        private GameObject orgGo;
        private UILabel orgPriceLabel;
        private UILabel curPriceLabel;
        private UILabel costItemLabel;
        private UILabel chooseBtnLabel;
        private CommonIcon curPriceIcon;
        private UILabel _limitLabel;
        private UIGrid grid;
        /// <summary>
        /// Reset to DateTime.MinValue when no request is pending; the buy guard only checks that it
        /// differs from MinValue, and never measures elapsed time.
        /// </summary>
        private DateTime _lastClickTime;
        private PrefabMount _prefabMount;
        /// <summary>
        /// Pool of reward cells, grown by GetItem and reused across refreshes; cells beyond the
        /// current bag's count are hidden, not destroyed.
        /// </summary>
        private List<ActivityCustomShopAwardItem> rewardIconList = new List<ActivityCustomShopAwardItem>();
        /// <summary>
        /// True from a paid buy click until the award value changes, the join fails, or RefreshUI
        /// runs. Every item in the list hears the same manager events, and this flag makes only the
        /// item that started the payment react to most of them.
        /// </summary>
        private bool _isWaitPay;
        private GameObject _awardPrefab;
        private GameObject _chooseBtn;      // 选择礼包的按钮
        private bool isAllChoose = true;    // 是否都已经选择了
        #endregion

        /// <summary>
        /// The refresh and click methods dereference this cast without a check, so the bound info
        /// must be of this type.
        /// </summary>
        public ActivityLuxuryGoodyBagRewardItemInfo Info
        {
            get
            {
                return this.info as ActivityLuxuryGoodyBagRewardItemInfo;
            }
        }

        #region Life Cycle

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _awardPrefab = _prefabMount.GetGameObject("ActivityCustomShopAwardItem");
            orgGo = transform.Find("OriginalPrice").gameObject;
            orgPriceLabel = transform.Find("OriginalPrice/Label").GetComponent<UILabel>();
            curPriceLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            curPriceIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("costItemLabel/Icon"));
            costItemLabel = transform.Find("costItemLabel").GetComponent<UILabel>();
            
            transform.Find("ScrollView").GetComponent<UIPanel>().addOrder = 3;
            grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();

            buyBtn = transform.Find("BuyButton").gameObject;
            _chooseBtn = transform.Find("ChooseButton").gameObject;
            _limitLabel = transform.Find("Limit/LimitLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Clearing _isWaitPay here means rebinding the item drops any pending payment, so a fresh
        /// buy click is accepted.
        /// </summary>
        public override void RefreshUI()
        {
            _isWaitPay = false;
            RefreshPrice();
            RefreshAward();
            RefreshLimit();
        }

        #endregion

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Each subscription made in OnEnable is removed here; otherwise the static manager events
        /// would keep calling a disabled item.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(buyBtn).onClick -= OnClickBuytBtn;
            UIEventListener.Get(_chooseBtn).onClick -= OnClickChoose;
            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent -= ActivityManager_OnJionActivityErrorEvent;
            ActivityManager.OnGetActivityAwardEvent -= ActivityManager_OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= ActivityManager_OnServicePushActivityChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            ActivitySelectGiftManager.OnSelectCustomItem -= OnSelcetCustomItem;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(buyBtn).onClick += OnClickBuytBtn;
            UIEventListener.Get(_chooseBtn).onClick += OnClickChoose;
            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent += ActivityManager_OnJionActivityErrorEvent;
            ActivityManager.OnGetActivityAwardEvent += ActivityManager_OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += ActivityManager_OnServicePushActivityChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
            ActivitySelectGiftManager.OnSelectCustomItem += OnSelcetCustomItem;
        }

        /// <summary>
        /// Only the bag whose activity id and subId both match reacts. The price refresh also
        /// decides again whether Buy or Choose is shown.
        /// </summary>
        private void OnSelcetCustomItem(uint activityId, uint subId)
        {
            if (this.Info.definion.id == activityId && this.Info.definion.subId == subId)
            {
                RefreshPrice();
            }
        }

        // 点击选择礼包
        private void OnClickChoose(GameObject go)
        {
            // Passes the shop definition so the selection panel knows which bag to customize.
            UIManager.ShowModule(HotfixUIModuleName.ActivityCustomShopSelectPanel, new object[] { Info.definion });
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Returns the i-th reward cell, creating a new grid child when i reaches the pool size.
        /// The loops here request indices in order from 0, so each new cell's list index equals i.
        /// </summary>
        ActivityCustomShopAwardItem GetItem(int i)
        {
            ActivityCustomShopAwardItem result = null;
            if (i < rewardIconList.Count)
            {
                result = rewardIconList[i];
            }
            else
            {
                var go = NGUITools.AddChild(grid.gameObject, _awardPrefab);
                var item = go.GetComponent<HotfixItem>();
                if (item == null)
                {
                    item = go.AddComponent<HotfixItem>();
                }
                // If the prefab's HotfixItem has no panel of this type yet, initializing it by
                // type name creates one.
                result = item.panel as ActivityCustomShopAwardItem;
                if(result == null)
                {
                    item.InitWithHotfixName(typeof(ActivityCustomShopAwardItem).Name);
                    result = item.panel as ActivityCustomShopAwardItem;
                }
                rewardIconList.Add(result);
            }
            return result;
        }

        private void RefreshPrice()
        {
            // Computed first because it decides, at the end, which of the Choose and Buy buttons
            // is visible.
            isAllChoose = ActivitySelectGiftManager.IsAllSelcet(Info.definion);
            orgPriceLabel.gameObject.SetActive(false);
            orgGo.gameObject.SetActive(false);
            curPriceIcon.gameObject.SetActive(false);
            ActivityShopDefinition def = Info.definion;
            // A positive awardId takes the price from an award definition; otherwise the first
            // entry of costList is the price.
            if (def.awardId > 0)
            {
                AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
                // Only the first cost entry is read, and its type picks real-money display over
                // item-cost display.
                AwardInfoDefinition costInfo = awardDef.cost[0];
                if (costInfo.type == (byte)PlayerRewardType.Currency)
                {
                   PayDefinition payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(def.awardId);
                    // The original price appears only when prePrice is positive; prePrice 0 leaves
                    // both original-price objects hidden by the reset above.
                    if (awardDef.prePrice > 0)
                    {
                        orgGo.gameObject.SetActive(true);
                        orgPriceLabel.gameObject.SetActive(true);
                        orgPriceLabel.text = PayDefined.GetInstance().GetPriceDesByNum((int)awardDef.prePrice, true);
                    }
                    curPriceLabel.gameObject.SetActive(true);
                    costItemLabel.gameObject.SetActive(false);
                    // The price text depends on the channel's country code and on the pay
                    // definition matched to the award.
                    curPriceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef);
                }
                else{
                    curPriceLabel.gameObject.SetActive(false);
                    costItemLabel.gameObject.SetActive(true);
                    curPriceIcon.gameObject.SetActive(true);
                    UIUtil.UpdateIcon(curPriceIcon, costInfo.id, costInfo.type, costInfo.count, true, true, 0, curPriceIcon.gameObject, TipsTriggerType.OnClick, 2);
                    costItemLabel.text = TextUtil.ShowCostNum(costInfo.count);
                }
            }else{
                curPriceLabel.gameObject.SetActive(false);
                costItemLabel.gameObject.SetActive(true);
                AwardInfoDefinition costInfo = def.costList.list[0];
                curPriceIcon.gameObject.SetActive(true);
                UIUtil.UpdateIcon(curPriceIcon, costInfo.id, costInfo.type, costInfo.count, true, true, 0, curPriceIcon.gameObject, TipsTriggerType.OnClick, 2);
                // On this path the icon's own count and border are cleared, since the label beside
                // it shows the count.
                curPriceIcon.numLabel = "";
                curPriceIcon.isShowBorder = false;
                costItemLabel.text = TextUtil.ShowCostNum(costInfo.count);
            }

            if (isAllChoose){
                _chooseBtn.SetActive(false);
                buyBtn.SetActive(true);
            }
            else
            {
                _chooseBtn.SetActive(true);
                buyBtn.SetActive(false);
            }
        }

        private void RefreshAward()
        {
            

            // Custom bags read three parallel string arrays (types, ids and counts) from the
            // selection manager; index i in each one describes reward cell i.
            if (ActivitySelectGiftManager.isCustom(this.Info.definion))
            {
                string [] types = ActivitySelectGiftManager.GetCustomTypes(this.Info.definion);
                if(types != null)
                {
                    string [] ids  = ActivitySelectGiftManager.GetCustomIds(this.Info.definion);
                    string [] nums = ActivitySelectGiftManager.GetCustomNums(this.Info.definion);
                    int maxIdx = 0;
                    for (int i = 0; i < types.Length; i++)
                    {
                        ActivityCustomShopAwardItem item = GetItem(i);
                        // Each types entry is a comma-separated byte list; only an entry that is a
                        // single Item type is tested for hiding.
                        byte[] type = types[i].ToByteArray(',');
                        item.gameObject.SetActive(true);

                        // 隐藏在打开时才获得的时装
                        if (type.Length == 1 && type[0] == (byte)PlayerRewardType.Item)
                        {
                            int itemid = ids[i].ToInt32();
                            ItemDefinition _itemDef = ItemDefined.GetInstance().GetItemDefinition((uint)itemid);
                            if (_itemDef != null && _itemDef.hideGet){
                                // Hidden rewards switch the cell off and do not advance maxIdx.
                                item.gameObject.SetActive(false);
                                continue;
                            }
                        }
                       
                        item.Init(types[i], ids[i], nums[i], this.Info.definion, i);
                        // maxIdx ends one past the last shown cell. For example, three rewards
                        // with index 2 hidden give maxIdx 2, so the trailing loop starts hiding at
                        // index 2.
                        maxIdx = i + 1;
                    }

                    // Hides cells left over from a bag with more rewards, starting right after
                    // the last shown cell.
                    for (int i  = maxIdx; i < rewardIconList.Count; i++)
                    {
                        rewardIconList[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                RefreshAwardOld();
            }
            // The grid is repositioned after cells are shown or hidden, so it lays out the new
            // set.
            grid.Reposition();
        }

        /// <summary>
        /// Non-custom bags take their rewards from the award definition when awardId is positive,
        /// and otherwise from the shop definition's getList.
        /// </summary>
        private void RefreshAwardOld()
        {

            ActivityShopDefinition def = Info.definion;
            List<AwardInfoDefinition> awardInfoDefs = null;
            if (def.awardId > 0)
            {
                awardInfoDefs = Dalnoro.Defined.AwardDefined.GetInstance().GetAwardDefinition(def.awardId).reward;
            }
            else
            {
                awardInfoDefs = def.getList.list;
            }
            int maxIdx = 0;
            if (awardInfoDefs != null)
            {
                // Here maxIdx is the last used index, not a count, so the hide loop starts at
                // maxIdx + 1. With 4 rewards, maxIdx is 3 and cells from index 4 on are hidden.
                maxIdx = awardInfoDefs.Count - 1;
                for (int i = 0; i < awardInfoDefs.Count; i++)
                {
                    ActivityCustomShopAwardItem item = GetItem(i);
                    item.gameObject.SetActive(true);
                    // Rewards with this id are drawn through SpInit instead of Init.
                    if (awardInfoDefs[i].id == 505)
                    {
                        item.SpInit(awardInfoDefs[i]);
                    }
                    else
                    {
                        item.Init(awardInfoDefs[i]);
                    }
                }
            }
            for (int i = maxIdx + 1; i < rewardIconList.Count; i++)
            {
                rewardIconList[i].gameObject.SetActive(false);
            }
        }

        void RefreshLimit()
        {
            bool hasLimit = false;
            ActivityShopDefinition def = Info.definion;
            // hasLimit says whether the bag has a purchase cap at all; leftTimes is only used when
            // it is true.
            int leftTimes = ActivityManager.GetAwardLeftTimes(Info.activityInfo, def, out hasLimit);
            if (hasLimit)
            {
                // The total is the first value of the definition's limit list. For example, 2 left
                // of a limit of 5 shows 2/5 in the first colour.
                int total = def.GetLimit()[0];
                _limitLabel.gameObject.SetActive(true);
                // When no purchases remain, the second colour tag is used.
                if (leftTimes > 0)
                {
                    _limitLabel.text = string.Format(LangDefined.GetText("[afff00]{0}[-]/{1}"), leftTimes.ToString(), total.ToString());
                }
                else
                {
                    _limitLabel.text = string.Format(LangDefined.GetText("[ffaf00]{0}[-]/{1}"), leftTimes.ToString(), total.ToString());
                }
            }
            else
            {
                // Bags without a limit hide the counter.
                _limitLabel.gameObject.SetActive(false);
            }
            // 通过设置灰色覆盖原本绿色的颜色
            buyBtn.GetComponent<UISprite>().SetGray(hasLimit && leftTimes <= 0);
        }

        /// <summary>
        /// Checks run in order: missing definition, activity not open, purchase limit reached, VIP
        /// level too low. Each one stops the click with a tip, except the first, which returns
        /// silently.
        /// </summary>
        private void OnClickBuytBtn(GameObject go)
        {
            var def = Info.definion;
            if (def == null)
            {
                return;
            }
            if (ActivityManager.GetActivityOpenState(def.id) != ActivityOpenState.IN)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            if (ActivityManager.IsGetAwardOver(Info.activityInfo, def))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"));
                return;
            }
            if(def.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"));
                return;
            }
            var awardId = def.awardId;
             
            // The payment route is taken only when the award has a pay definition. Every other
            // bag, including one with a positive awardId but no pay definition, goes to the
            // item-cost route.
            if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
            {
                // Rejects repeat clicks while a payment request is still waiting for its join
                // reply.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;

                // 选择好的物品ID
                string customItemParam = ActivitySelectGiftManager.GetCustomItemSelectString(Info.definion.id, Info.definion.subId);
                PropertyManager.OpenGet();
                // The payment itself starts later, in ActivityManager_OnJoinActivityEvent, once
                // the join succeeds.
                HotfixActivityManager.ReqJoinActivity(def.id, def.subId, null, 1, customItemParam, false, null);
            }
            else
            {
                List<AwardInfoDefinition> costInfoDefs = def.costList.list;
                if (costInfoDefs != null && costInfoDefs.Count > 0)
                {
                    AwardInfoDefinition costDef = costInfoDefs[0];
                    // If the player lacks the cost item, the cost manager's own acquisition panel
                    // is tried first; only when it shows nothing does the generic GetWayPanel open
                    // for that item.
                    if (costDef.count > ItemManager.GetItemCount(costDef.id))
                    {
                        if (!CostManager.ShowGetPanel(costDef.id))
                        {
                            ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(costDef.id);
                            if (itemDef != null)
                            {
                                UIManager.ShowModule("GetWayPanel", new object[] { itemDef, false, false });
                            }
                        }
                        return;
                    }
                    // The selection is committed and the award claimed only after the player
                    // confirms; cancelling does nothing.
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(costDef.id)), (obj) =>
                    {
                        ActivitySelectGiftManager.ConfirmPay(Info.definion.id, Info.definion.subId);
                        ActivityManager.ReqGetActivityAward(def.id, def.subId);
                    }, null);
                }
            }
        }

        /// <summary>
        /// Ends a paid purchase: when the matching award's count changes, the limit is refreshed
        /// and the pending state cleared.
        /// </summary>
        void OnAwardValueChanged(AwardTimesInfo info)
        {
            if (_isWaitPay && Info.definion.awardId == info.definition.id)
            {
                RefreshLimit();
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Server pushes for this activity refresh the limit only while a payment is pending, and
        /// _isWaitPay stays set.
        /// </summary>
        void ActivityManager_OnServicePushActivityChange(uint id, bool flag)
        {
            if (_isWaitPay && Info.activityInfo.id == id)
            {
                RefreshLimit();
            }
        }
        /// <summary>
        /// 领取奖励时直接刷新（非强拉）
        /// </summary>
        private void ActivityManager_OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            // Compared against this item's own subId, so a claim refreshes the bag that was claimed.
            if (Info.activityInfo != null && Info.activityInfo.id == id &&
                    Info.definion.subId == subId)
            {
                RefreshLimit();
            }
        }

        /// <summary>
        /// A failed join clears the pending state, so the player can press Buy again.
        /// </summary>
        void ActivityManager_OnJionActivityErrorEvent(uint id)
        {
            if (_isWaitPay && Info.activityInfo.id == id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"));
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// On a successful join for this activity, commits the selection and hands the award id to
        /// the channel payment. _lastClickTime is reset here, which lifts the click guard, while
        /// _isWaitPay stays true until OnAwardValueChanged.
        /// </summary>
        void ActivityManager_OnJoinActivityEvent(uint activityId, uint subid, string type, int? param)
        {
            if (_isWaitPay && Info.activityInfo != null && Info.activityInfo.id == activityId)
            {
                _lastClickTime = DateTime.MinValue;
                uint awardId = Info.definion.awardId;
                if (awardId > 0)
                {
                    ActivitySelectGiftManager.ConfirmPay(Info.definion.id, Info.definion.subId);
                    ChannelManager.PaySend(awardId);
                }
            }
        }
    }
}
