/*
 * Drives one entry of a custom activity shop: its name and background variant, price,
 * purchase-limit counter, grid of award slots, and buy flow. Init stores the ActivityShopItemInfo
 * and calls RefreshUI, which runs RefreshPrice, RefreshLimit and RefreshList. The grid reuses
 * pooled ActivityCustomShopAwardItem cells, each given its slot index so player selections stay
 * tied to the right option. A paid entry asks the server to join the activity and sends the
 * payment only when the join event returns; an item-priced entry confirms and then requests the
 * award; a free entry requests it at once. Manager events, subscribed while enabled, refresh the
 * price, limit or wait state when they concern this entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityCustomShopItem : IGameHotFixItemInterface
    {
        private ItemIconLoad _coinIcon;

        private UILabel _priceLabel;
        private UILabel _ownNum;
        private UILabel _limitLabel;

        private UIGrid _iconGrid;
        private UIScrollView _uiSv;
        private List<ActivityCustomShopAwardItem> _iconList;

        private GameObject _payBtn;
        private GameObject _chooseBtn;
        /// <summary>
        /// This is true once every custom slot has a selection, and RefreshPrice then shows the pay
        /// button instead of the choose button.
        /// </summary>
        private bool isAllChoose = true;
        /// <summary>
        /// The field is static, so every entry shares one timestamp. Together with _isWaitPay, it
        /// blocks a second paid click while a join request is pending.
        /// </summary>
        private static DateTime _lastClickTime = DateTime.MinValue;
        /// <summary>
        /// Set when a paid join is requested. It is cleared by OnJoinError, or by
        /// OnAwardValueChanged for this entry's award.
        /// </summary>
        private bool _isWaitPay;
        public ActivityShopItemInfo Info;

        public GameObject _awardPrefab;
        public PrefabMount _prefabMount;
        private UILabel _nameLabel;
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _awardPrefab = _prefabMount.GetGameObject("ActivityCustomShopAwardItem");
            
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _coinIcon = transform.Find("ItemIcon").AddComponent<ItemIconLoad>();
            _priceLabel = transform.Find("ItemIcon/PriceLabel").GetComponent<UILabel>();

            _uiSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _uiSv.transform.Find("Grid").GetComponent<UIGrid>();
            // The scroll view's panel order is adjusted only when this entry sits under an NGUI
            // panel.
            if (NGUITools.FindInParents<UIPanel>(gameObject) != null)
            {
                UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(), 2);
            }
            _iconList = new List<ActivityCustomShopAwardItem>();

            _payBtn = transform.Find("PayBtn").gameObject;
            _chooseBtn = transform.Find("ChooseBtn").gameObject;

            _nameLabel = transform.Find("Name/NameLabel").GetComponent<UILabel>();
        }

        public void Init(object data)
        {
            Info = data as ActivityShopItemInfo;
            
            _isWaitPay = false;
            // Resetting the wait state lets a reused entry accept a new paid click.
            _lastClickTime = DateTime.MinValue;
            // There are exactly two name and background pairs, and only the pair at showIdx is
            // shown and labelled. A showIdx outside 0..1 hides both.
            int showIdx = HotActivityShopDefinition.GetShowGroup(Info.activityDef);
            GameObject[] names = {transform.Find("Name").gameObject, transform.Find("Name2").gameObject};
            GameObject[] bgs = {this.transform.Find("Bg (1)").gameObject, this.transform.Find("Bg2").gameObject};
            for (var i = 0; i < names.Length; i++)
            {
                var item = names[i];
                item.SetActive(i == showIdx); 
                bgs[i].SetActive(i == showIdx);
                if (i == showIdx)
                {
                    item.transform.Find("NameLabel").GetComponent<UILabel>().text = LangDefined.GetText(Info.activityDef.des);
                }
               
            }
            RefreshUI();
        }

        public override void OnDisable()
        {
            // Every subscription made in OnEnable is removed here, so hidden entries stop reacting
            // to manager events.
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_chooseBtn).onClick -= OnClickChoose;
            UIEventListener.Get(_payBtn).onClick -= OnPayClick;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            ActivitySelectGiftManager.OnSelectCustomItem -= OnSelcetCustomItem;
        }

        public override void OnEnable()
        {   
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick += OnPayClick;
            UIEventListener.Get(_chooseBtn).onClick += OnClickChoose;
            ItemManager.OnCountChange += OnCountChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
            ActivitySelectGiftManager.OnSelectCustomItem += OnSelcetCustomItem;
        }
        
        public void RefreshUI()
        {
            // Nothing is drawn until Init has supplied Info.
            if (Info != null)
            {
                RefreshPrice();
                RefreshLimit();
                RefreshList();
            }
        }

        private void RefreshPrice()
        {
            // This is recomputed on every price refresh, so selection changes arriving through
            // OnSelcetCustomItem also switch the buttons.
            isAllChoose = ActivitySelectGiftManager.IsAllSelcet(Info.activityDef);
            _priceLabel.gameObject.SetActive(true);
            // An award definition, when one exists, takes precedence over the cost list, and only
            // its first cost entry is shown.
            AwardDefinition costDef = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
            if (costDef != null)
            {
                AwardInfoDefinition calculConsume = costDef.cost[0];           
                 // Non-charge costs show the currency icon and count, in red when the player holds
                 // less. For example, a cost of 100 while holding 80 turns the count red.
                 if (calculConsume.type != (byte)AwardType.CHRG)
                {
                    _priceLabel.transform.localPosition =new Vector2(50, 0);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.Init(calculConsume.id);
                    if (calculConsume.count > ItemManager.GetItemCount(calculConsume.id))
                    {
                        _priceLabel.text = TextColorUtil.GetRed(calculConsume.count.ShowCostNum());
                    }
                    else
                    {
                        _priceLabel.text = calculConsume.count.ShowCostNum();
                    }
                }
                else
                {
                    // Charge costs show a localized real-money price for the player's country
                    // instead of a count. The label sits at 35 because the icon is cleared.
                    _priceLabel.transform.localPosition =new Vector2(35, 0);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.Clear();
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(),
                        PayDefined.GetInstance().GetPayDefinitionByAwardId(costDef.id));
                }
            }
            else
            {
                _priceLabel.transform.localPosition =new Vector2(50, 0);
                _coinIcon.gameObject.SetActive(true);
                // Without an award definition, the activity's own cost list is used, and only PROP
                // costs are compared with the bag count.
                var awardDefinitions = Info.activityDef.costList.list;
                if (awardDefinitions.Count > 0)
                {
                    AwardInfoDefinition awardInfoDefinition = awardDefinitions[0];
                    _coinIcon.Init(awardInfoDefinition.id);
                    if (awardInfoDefinition.type == (byte)AwardType.PROP)
                    {
                        if (awardInfoDefinition.count > ItemManager.GetItemCount(awardInfoDefinition.id))
                        {
                            _priceLabel.text = TextColorUtil.GetRed(awardInfoDefinition.count.ShowCostNum());
                        }
                        else
                        {
                            _priceLabel.text = awardInfoDefinition.count.ShowCostNum();
                        }
                    }
                    else
                    {
                        _priceLabel.text = awardInfoDefinition.count.ShowCostNum();
                    }
                }
                else
                {
                    // An empty cost list shows the free label.
                    _priceLabel.transform.localPosition =new Vector2(35, 0);
                    _priceLabel.text = LangDefined.GetText("免费");
                }
            }
            if (isAllChoose)
            {
                _chooseBtn.SetActive(false);
                _payBtn.gameObject.SetActive(true);
            }
            else
            {
                _chooseBtn.gameObject.SetActive(true);
                _payBtn.gameObject.SetActive(false);
            }

            // Because RefreshLimit runs here, handlers that call only RefreshPrice, such as the
            // item-count and selection handlers, also update the limit display.
            RefreshLimit();
        }

        private void RefreshLimit()
        {
            bool isLimit = false;
            // isLimit reports whether the entry has a purchase cap at all; when it is false, the
            // counter is hidden.
            int left = ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out isLimit);
            if (isLimit)
            {
                _limitLabel.gameObject.SetActive(true);
                // The total shown is the first value of GetLimit. For example, 2 left of 5 shows
                // 2/5 in the first colour, and 0 left shows 0/5 in the second.
                int totalLimit = Info.activityDef.GetLimit()[0];
                if (left > 0)
                {
                    _limitLabel.text = string.Format(LangDefined.GetText("[afff00]{0}[-]/{1}"), left.ToString(), totalLimit.ToString());
                }
                else
                {
                    _limitLabel.text = string.Format(LangDefined.GetText("[ffaf00]{0}[-]/{1}"), left.ToString(), totalLimit.ToString());
                }
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }
            // The button greys only when a cap exists and none remain. The effect child, when
            // present, depends on left alone.
            _payBtn.GetComponent<UISprite>().SetGray((left <= 0) & isLimit);
            var transform = _payBtn.transform.Find("effect");
            if (transform != null)
            {
                transform.gameObject.SetActive(left > 0 ? true : false);
            }
        }

        private void OnClickChoose(GameObject go)
        {
            // Opens the selection panel for the whole entry, without a slot index.
            UIManager.ShowModule(HotfixUIModuleName.ActivityCustomShopSelectPanel, new object[]
            {
                Info.activityDef,
            });
        }

        private void OnPayClick(GameObject go)
        {
            // The checks run in order and stop at the first failure: missing definition, activity
            // not open, limit reached, VIP level too low.
            if (Info.activityDef == null)
            {
                return;
            }

            var openState = ActivityManager.GetActivityOpenState(Info.activityInfo);
            if (openState != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }

            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"));
                return;
            }

            if (Info.activityDef.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"));
                return;
            }
            
            var awardId = Info.activityDef.awardId;
            // A positive awardId that maps to a pay definition marks a real-money entry. The
            // payment is not sent here but from OnJoinActivity once the join is answered.
            if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
            {
                // A join still unanswered: _lastClickTime is cleared once it is answered.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                {
                    return;
                }
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                // The player's custom selections travel with the join request as a string.
                var selectString = ActivitySelectGiftManager.GetCustomItemSelectString(Info.activityDef.id, Info.activityDef.subId);
                PropertyManager.OpenGet();
                HotfixActivityManager.ReqJoinActivity(Info.activityDef.id, Info.activityDef.subId, null, 1,selectString);
                return;
            }
            // Item-priced and free entries are handled below, and only the first cost entry is
            // checked.
            var costList = Info.activityDef.costList.list;
            if (costList != null && costList.Count > 0)
            {
                AwardInfoDefinition awardInfoDefinition = costList[0];
                if (awardInfoDefinition.count > ItemManager.GetItemCount(awardInfoDefinition.id))
                {
                    // When CostManager.ShowGetPanel does not handle the shortage, the item's
                    // acquisition panel opens instead, provided the item has a definition.
                    if (!CostManager.ShowGetPanel(awardInfoDefinition.id))
                    {
                        ItemDefinition definition =
                            ItemDefined.GetInstance().GetItemDefinition(awardInfoDefinition.id);
                        if (definition != null)
                        {
                            UIManager.ShowModule("GetWayPanel", new object[]
                            {
                                definition,
                                false,
                                false
                            });
                        }
                    }

                    return;
                }

                // A confirmed purchase records the selection with ConfirmPay before requesting the
                // award. The same pair runs directly when nothing is charged.
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"),
                        ItemDefined.GetInstance().GetItemName(awardInfoDefinition.id)), (obj) =>
                    {
                        ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId);
                        ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId, c:0);
                        }
                        );
                
            }
            else
            {
                ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId);
                ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId, c: 0);
            }
        }

        private void RefreshList()
        {
            // All pooled cells are hidden first, and GetItem re-shows the ones used in this pass.
            foreach (var icon in _iconList)
            {
                icon.gameObject.SetActive(false);
            }
            
            // For custom entries, each position in the parallel types, ids and nums arrays is one
            // slot, which may hold several alternatives.
            if (ActivitySelectGiftManager.isCustom(Info.activityDef))
            {
                var types = ActivitySelectGiftManager.GetCustomTypes(Info.activityDef);
                if (types != null)
                {
                    var ids = ActivitySelectGiftManager.GetCustomIds(Info.activityDef);
                    var nums = ActivitySelectGiftManager.GetCustomNums(Info.activityDef);
                    int visualIdx = 0;
                    for (int i = 0; i < types.Length; i++)
                    {
                        var temps = types[i].ToByteArray();
                        // A single-type PROP slot whose item is marked hideGet is skipped. For
                        // example, with slots 0, 1 and 2 and slot 1 hidden, slots 0 and 2 fill
                        // grid cells 0 and 1, while slot 2 keeps index 2 for its selection.
                        if (temps.Length == 1)
                        {
                            if (temps[0] == (byte)AwardType.PROP)
                            {
                                var itemId = ids[i].ToInt32();
                                var item = ItemDefined.GetInstance().GetItemDefinition((uint)itemId);
                                if (item != null )
                                {
                                    if(item.hideGet)
                                        continue;
                                }
                            }
                        }
                        var icon = GetItem(visualIdx);
                        icon.Init(types[i],ids[i],nums[i],Info.activityDef,i);
                        visualIdx++;
                    }
                    // Repositioning the grid and resetting the scroll view after filling closes
                    // the gaps left by skipped slots.
                    _iconGrid.Reposition();
                    _uiSv.ResetPosition();
                }
            }
            else
            {
                List<AwardInfoDefinition> infos;
                // Fixed entries read rewards from the award definition when awardId is positive,
                // otherwise from the activity's get list. The same hideGet filter applies.
                if (Info.activityDef.awardId > 0)
                {
                    infos = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId).reward;
                }
                else
                {
                    infos = Info.activityDef.getList.list;
                }
                NGUITools.SetActiveChildren(_iconGrid.gameObject, false);
                if (infos != null)
                {
                    var idx = 0;
                    for (int i = 0; i < infos.Count; i++)
                    {
                        AwardInfoDefinition info = infos[i];
                        if (info.type == (byte)AwardType.PROP)
                        {
                            var item = ItemDefined.GetInstance().GetItemDefinition(info.id);
                            if (item != null )
                            {
                                if(item.hideGet)
                                    continue;
                            }
                        }
                        ActivityCustomShopAwardItem awardItem = GetItem(idx);
                        awardItem.Init(infos[i]);
                        idx++;
                    }
                    _iconGrid.Reposition();
                    _uiSv.ResetPosition();
                }
            }
            
        }

        /// <summary>
        /// Returns the pooled cell at i, creating one when i equals the pool size. Callers ask for
        /// consecutive indexes from 0, so one new cell per call is enough.
        /// </summary>
        private ActivityCustomShopAwardItem GetItem(int i)
        {
            if (i >= _iconList.Count)
            {
                var cell = NGUITools.AddChild(_iconGrid.gameObject, _awardPrefab);
                var item = cell.GetComponent<HotfixItem>();
                if (item == null)
                {
                    item = cell.AddComponent<HotfixItem>();
                }

                // If the cell's HotfixItem does not already host this class, it is initialised by
                // class name so that panel becomes an ActivityCustomShopAwardItem.
                ActivityCustomShopAwardItem icon = item.panel as ActivityCustomShopAwardItem;
                if (icon == null)
                {
                    item.InitWithHotfixName(typeof(ActivityCustomShopAwardItem).Name);
                    icon = item.panel as ActivityCustomShopAwardItem;
                }
                _iconList.Add(icon);
            }
            var itemTmp = _iconList[i];
            itemTmp.gameObject.SetActive(true);
            return itemTmp;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (Info != null && Info.activityDef.id == id && Info.activityDef.subId == subId)
            {
                RefreshLimit();
            }
        }

        /// <summary>
        /// Any item count change may flip a price between red and normal, so the price is always
        /// redrawn.
        /// </summary>
        private void OnCountChange(uint arg1, long arg2)
        {
            RefreshPrice();
        }

        /// <summary>
        /// This is the second half of the paid flow. On a join answer for this entry, the pending
        /// click time is cleared, and for a positive awardId the selection is confirmed and the
        /// payment sent. _isWaitPay stays set until the award value changes or an error arrives.
        /// </summary>
        private void OnJoinActivity(uint id, uint subid, string type, int? param)
        {
            if (_isWaitPay)
            {
                if (Info.activityDef.id == id && Info.activityDef.subId == subid)
                {
                    var awardId = Info.activityDef.awardId;
                    _lastClickTime = DateTime.MinValue;
                    if (awardId > 0)
                    {
                        ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId);
                        ChannelManager.PaySend(awardId);
                    }
                }
            }
        }

        private void OnJoinError(uint id)
        {
            if (_isWaitPay)
            {
                // Join errors carry only the activity id, so any entry of that activity that is
                // waiting on payment is reset.
                if (Info.activityDef.id == id)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"));
                    _isWaitPay = false;
                    _lastClickTime = DateTime.MinValue;
                }
            }
        }

        private void OnAwardValueChanged(AwardTimesInfo info)
        {
            if (_isWaitPay)
            {
                // A change in this entry's award counter ends the paid wait and refreshes the
                // remaining count.
                if (Info.activityDef.awardId == info.definition.id)
                {
                    RefreshLimit();
                    _isWaitPay = false;
                    _lastClickTime = DateTime.MinValue;
                }
            }
        }

        private void OnActivityPushChange(uint id, bool flag)
        {
            // Server pushes refresh the limit only while a payment is pending.
            if (_isWaitPay && Info.activityDef.id == id)
            {
                RefreshLimit();
            }
        }

        private void OnSelcetCustomItem(uint activityId, uint subId)
        {
            // A selection change in this entry can complete all slots, so the price refresh also
            // switches between the choose and pay buttons.
            if (Info.activityDef.id == activityId && Info.activityDef.subId == subId)
            {
               RefreshPrice();
            }   
        }
    }
}
