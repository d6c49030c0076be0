/*
 * Drives one entry of the activity shop: it shows the entry's price, its purchase limit and its
 * first reward, and runs the purchase when the pay button is clicked. Init takes an
 * ActivityShopItemInfo and calls RefreshUI, which fans out to RefreshPrice, RefreshLimit and
 * RefreshList. OnEnable subscribes to the button and to activity, item, award and gift-selection
 * events, and OnDisable removes the same handlers; each handler refreshes part of the entry when
 * its ids match. A real-money purchase takes two steps: OnPayClick sends a join request and sets
 * _isWaitPay, then OnJoinActivity starts the payment, and an award change or a join error clears
 * the wait.
 */
using System;
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Random = UnityEngine.Random;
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
using LanguageDefined = Dalnoro.Defined.LangDefined;

namespace Dalnoro.Module
{
    public class ActivityLittleShopItem : IGameHotFixItemInterface
    {
        private Dalnoro.UI.ItemIconLoad _coinIcon;
        private UILabel _priceLabel;
        private UILabel _limitLabel;
        private UIGrid _iconGrid;
        private UIScrollView _uiSv;
        /// <summary>
        /// Pool of reward icons. GetItem(int) grows it one slot at a time, and RefreshList hides
        /// the whole pool before reusing slots from index 0.
        /// </summary>
        private List<ActivityCustomShopAwardItem> _iconList;

        private GameObject _payBtn;
        /// <summary>
        /// Static, so every entry shares one value. Any entry's Init or pay events reset it to
        /// DateTime.MinValue, which the pay click treats as no pending click.
        /// </summary>
        private static DateTime _lastClickTime;

        /// <summary>
        /// True while a real-money purchase has been requested and its result has not arrived;
        /// several event handlers act only while it is set.
        /// </summary>
        private bool _isWaitPay;
        public ActivityShopItemInfo Info;

        public GameObject _awardPrefab;
        public Dalnoro.Mount.PrefabMount _prefabMount;


        private UILabel _nameLabel;

        private Transform perLineShow;
        private bool _first;
        
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            _awardPrefab = _prefabMount.GetGameObject("ActivityCustomShopAwardItem");
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _coinIcon = transform.Find("ItemIcon").AddComponent<Dalnoro.UI.ItemIconLoad>();
            _priceLabel = transform.Find("ItemIcon/PriceLabel").GetComponent<UILabel>();
            _uiSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _uiSv.transform.Find("Grid").GetComponent<UIGrid>();
            // When NGUITools finds a UIPanel in this object's hierarchy, the scroll view's own
            // panel is passed with 2 to UIUtil.UpdatePanelOrder.
            if (NGUITools.FindInParents<UIPanel>(gameObject) != null)
            {
                Dalnoro.App.UI.UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(),
                    2);
            }

            _iconList = new List<ActivityCustomShopAwardItem>();
            _payBtn = transform.Find("PayBtn").gameObject;
            _nameLabel = transform.Find("Name/NameLabel").GetComponent<UILabel>();
            // May be absent from the prefab; RefreshUI checks it for null before toggling it.
            perLineShow = transform.Find("PerLine");
        }

        public void Init(object data,bool first = false)
        {
            // data must be an ActivityShopItemInfo with a non-null activityDef, because the name
            // label reads it right away. Init also clears the pending-payment state and resets the
            // shared click time.
            Info = data as ActivityShopItemInfo;
            _isWaitPay = false;
            _lastClickTime = DateTime.MinValue;
            _nameLabel.text = Info.activityDef.des;
            _first = first;
            RefreshUI();
        }

        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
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
            ItemManager.OnCountChange += OnCountChange;
            
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
            ActivitySelectGiftManager.OnSelectCustomItem += OnSelcetCustomItem;
        }

        public void RefreshUI()
        {
            // Without Info only the row marker is updated, and that marker follows the first flag
            // passed to Init.
            if (Info != null)
            {
                RefreshPrice();
                RefreshLimit();
                RefreshList();
            }
            if(perLineShow!=null)
                perLineShow.gameObject.SetActive(_first);
        }

        private void RefreshPrice()
        {
            _priceLabel.gameObject.SetActive(true);

            // There are three price cases. With an award definition whose first cost is not
            // Diamond, that item's icon and count are shown. With a Diamond first cost, the icon
            // is cleared and a real-money price is looked up through PayDefined for the channel's
            // country code. With no award definition, the first entry of costList is used, or a
            // localized label when that list is empty.
            AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
            if (awardDef != null)
            {
                var price = awardDef.cost[0];
                if (price.type != (byte) ItemMaterialType.Diamond)
                {
                    // The label sits at x 50 beside an item icon and at x 35 when no item icon is
                    // shown.
                    _priceLabel.transform.localPosition = new Vector2(50, 0);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.Init(price.id);
                    // Shown in red when the owned count is below the price, e.g. a cost of 100
                    // with 80 owned; equal counts keep the normal color.
                    if (price.count > ItemManager.GetItemCount(price.id))
                    {
                        _priceLabel.text = Dalnoro.Utils.TextColorUtil.GetRed(price.count.ShowCostNum());
                    }
                    else
                    {
                        _priceLabel.text = price.count.ShowCostNum();
                    }
                }
                else
                {
                    _priceLabel.transform.localPosition = new Vector2(35, 0);
                    _coinIcon.gameObject.SetActive(true);
                    _coinIcon.Clear();
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(),PayDefined.GetInstance().GetPayDefinitionByAwardId(awardDef.id));
                }
            }
            else
            {
                _priceLabel.transform.localPosition = new Vector2(50, 0);
                _coinIcon.gameObject.SetActive(true);
                List<AwardInfoDefinition> costs = Info.activityDef.costList.list;
                if (costs.Count>0)
                {
                    AwardInfoDefinition priceO = costs[0];
                    _coinIcon.Init(priceO.id);
                
                    // Only Props costs set the text here; for other cost types the label keeps its
                    // previous text.
                    if(priceO.type== (int)ItemMaterialType.Props)
                    {
                        if (priceO.count > ItemManager.GetItemCount(priceO.id))
                        {
                            _priceLabel.text = Dalnoro.Utils.TextColorUtil.GetRed(priceO.count.ShowCostNum());
                        }
                        else
                        {
                            _priceLabel.text =  priceO.count.ShowCostNum();
                        }
                    }
                }
                else
                {
                    _priceLabel.transform.localPosition = new Vector2(35, 0);
                    _priceLabel.text = LanguageDefined.GetText("免费");
                }
            }

            // The limit display is refreshed here too, so item-count and selection events that
            // call only RefreshPrice also update the limit label and button state.
            RefreshLimit();
        }

        private void RefreshLimit()
        {
            bool haveLimit = false;
            // rest is the count of claims left as reported by ActivityManager, and haveLimit says
            // whether a limit applies. GetLimit()[0] supplies the total, so rest 2 with a limit of
            // 3 shows 2/3.
            int rest = ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out haveLimit);
            if (haveLimit)
            {
                _limitLabel.gameObject.SetActive(true);
                var totalNum = Info.activityDef.GetLimit()[0];
                // The remaining count gets one color while claims remain and another at zero.
                if (rest > 0)
                {
                    _limitLabel.text = string.Format(LangDefined.GetText("[afff00]{0}[-]/{1}"), rest.ToString(), totalNum.ToString());
                }
                else
                {
                    _limitLabel.text = string.Format(LangDefined.GetText("[ffaf00]{0}[-]/{1}"), rest.ToString(), totalNum.ToString());
                }
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }

            // The button is grayed and its optional effect hidden whenever rest is zero or less,
            // whether or not the limit label is shown.
            _payBtn.GetComponent<UISprite>().SetGray(rest <= 0);
            var fx = _payBtn.transform.Find("effect");
            if (fx != null)
            {
                fx.gameObject.SetActive(rest > 0);
            }
        }

        private void OnPayClick(GameObject go)
        {
            // Guards run in order: missing definition, activity not open, claims used up, VIP
            // level too low. Each one stops the click, and all but the first show a localized tip.
            if (Info.activityDef == null)
            {
                return;
            }
            
            if ((byte) ActivityManager.GetActivityOpenState(Info.activityInfo) !=
                (byte) ActivityStatus.Open)
            {
                UIManager.ShowFloatTips(LanguageDefined.GetText("活动已结束"), 1);
                return;
            }
            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LanguageDefined.GetText("兑换次数已上限"), 1);
                return;
            }
            if (Info.activityDef.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LanguageDefined.GetText("Vip等级不足,无法购买"), 1);
                return;
            }
            //免费 付费 消耗物品
            var  awardId = Info.activityDef.awardId;
            // Real-money route, taken only when the award id has a pay definition. A second click
            // is ignored while a request is pending and the shared click time is set. The join
            // request carries the current custom-gift selection string, and OnJoinActivity sends
            // the payment later.
            if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
            {
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                var select = ActivitySelectGiftManager.GetCustomItemSelectString(Info.activityDef.id, Info.activityDef.subId);
                PropertyManager.OpenGet();
                HotfixActivityManager.ReqJoinActivity(Info.activityDef.id,Info.activityDef.subId, null, 1, select,false);
                return;
            }
            
            var costList = Info.activityDef.costList.list;
            // Item-cost route, which checks only the first cost entry. When the player owns too
            // few, CostManager is asked to show a source panel, and GetWayPanel opens for the item
            // when that call reports failure.
            if (costList != null && costList.Count>0)
            {
                var cost = costList[0];
                if (cost.count > ItemManager.GetItemCount(cost.id))
                {
                    var isSuccess = CostManager.ShowGetPanel(cost.id);
                    if(!isSuccess)
                    {
                        var item = ItemDefined.GetInstance().GetItemDefinition(cost.id);
                        if(item!=null)
                        {
                            Dalnoro.App.UI.UIManager.ShowModule("GetWayPanel", new object[] { item, false, false });
                        }
                    }

                    return;
                }

                bool res = false;
                int rest = ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out res);
                // GetLimit()[0] is read even when there is no limit, so the definition must supply
                // at least one value. With no limit, or a limit of 5 or more, the exchange panel
                // opens. A limit below 5, such as 3, asks for confirmation and then claims the
                // award.
                int totalNum = Info.activityDef.GetLimit()[0];

                if (!res || totalNum >= 5)
                {
                    UIManager.ShowModule("ActivityShopExchangePanel", Info.activityDef);
                }
                else
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel",
                        string.Format(LanguageDefined.GetText("是否消耗{0}，购买该物品"),ItemDefined.GetInstance().GetItemName(cost.id)),
                        (obj) =>
                        {
                            ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId, true);
                            ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
                        });
                }
            }
            else
            {
                ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId, true);
                ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
            }
        }

        private void RefreshList()
        {
            foreach (var v in _iconList)
            {
                v.gameObject.SetActive(false);
            }
            List<AwardInfoDefinition> rewardsInfoNorm;
            // Rewards come from the award definition when awardId is set, and otherwise from the
            // activity definition's get list.
            if (Info.activityDef.awardId > 0)
            {
                rewardsInfoNorm = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId).reward;
            }
            else
            {
                rewardsInfoNorm = Info.activityDef.getList.list;
            }

            NGUITools.SetActiveChildren(_iconGrid.gameObject, false);
            if (rewardsInfoNorm != null)
            {
                int index = 0;
                // At most the first reward is shown. If it is a Props item flagged hideGet it is
                // skipped and no icon appears. index counts only shown rewards, so pool slots stay
                // contiguous from 0.
                for (int i = 0; i < Mathf.Min(rewardsInfoNorm.Count,1); i++)
                {
                    var item = rewardsInfoNorm[i];
                    if (item.type == (int)ItemMaterialType.Props)
                    {
                        var cfg = ItemDefined.GetInstance().GetItemDefinition(item.id);
                        if(cfg!=null && cfg.hideGet)
                        {
                            continue;
                        }
                    }
                    
                    GetItem(index).Init(rewardsInfoNorm[i]);
                    index++;
                }
                _iconGrid.Reposition();
                _uiSv.ResetPosition();
            }
        }

        private ActivityCustomShopAwardItem GetItem(int i)
        {
            // Grows the pool by one when i equals its size, so callers must ask for consecutive
            // indexes starting at 0. A new child gets a HotfixItem if it has none, and is
            // initialized by type name when its panel is not yet an ActivityCustomShopAwardItem.
            if (i >= _iconList.Count)
            {
                GameObject go = NGUITools.AddChild(_iconGrid.gameObject, _awardPrefab);
                HotfixItem mg = go.GetComponent<HotfixItem>();
                if (mg == null)
                {
                    mg = go.AddComponent<HotfixItem>();
                }

                ActivityCustomShopAwardItem item = mg.panel as ActivityCustomShopAwardItem;
                if (item == null)
                {
                    mg.InitWithHotfixName(typeof(ActivityCustomShopAwardItem).Name);
                    item = mg.panel as ActivityCustomShopAwardItem;
                }
                _iconList.Add(item);
            }

            var icon = _iconList[i];
            
            icon.gameObject.SetActive(true);
            
            return icon;
        }

        public override void Start()
        {
            
        }

        public override void OnDestory()
        {
        
        }
        
        private void OnGetActivityAwardEvent(uint id,uint subId, string arg3)
        {
            // Only a matching id and subId pair refreshes the limit after an award is claimed.
            if(Info!=null && Info.activityDef.id == id && Info.activityDef.subId == subId)
                RefreshLimit();
        }

        private void OnCountChange(uint arg1, long arg2)
        {
            // Any item count change refreshes the price, so the red shortage color stays current.
            RefreshPrice();
        }

        private void OnJoinActivity(uint id, uint subid, string type,int? param)
        {
            // Second step of a real-money purchase. Once a join arrives for this entry's id and
            // subId pair and it has an award id, the click time is cleared, the selection is
            // confirmed and the payment is sent for awardId. _isWaitPay stays set until
            // OnAwardValueChanged or OnJoinError.
            if (_isWaitPay)
            {
                var awardId = Info.activityDef.awardId;
                if (Info.activityDef.id == id && Info.activityDef.subId == subid && awardId > 0)
                {
                    _lastClickTime = DateTime.MinValue;
                    ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId, true);
                    ChannelManager.PaySend(awardId);
                } 
            }
        }

        private void OnJoinError(uint id)
        {
            // Matches on the activity id only, so a join error for any sub id of the same activity
            // ends the wait.
            if (_isWaitPay && Info.activityDef.id == id)
            {
                UIManager.ShowFloatTips(LanguageDefined.GetText("无法继续购买"), 1);
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        private void OnAwardValueChanged(AwardTimesInfo info)
        {
            // A counter change for this entry's award id ends the purchase wait and refreshes the
            // limit.
            if (_isWaitPay && Info.activityDef.awardId == info.definition.id)
            {
                RefreshLimit();
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        private void OnActivityPushChange(uint id, bool flag)
        {
            // Pushed activity changes refresh the limit only while a purchase is pending.
            if (_isWaitPay && Info.activityDef.id == id)
            {
                RefreshLimit();
            }
        }

        private void OnSelcetCustomItem(uint activityId, uint subId)
        {
            // A changed custom selection for this entry refreshes the price.
            if (Info.activityDef.id == activityId && Info.activityDef.subId == subId)
            {
                RefreshPrice();
            }
        }
    }
}
