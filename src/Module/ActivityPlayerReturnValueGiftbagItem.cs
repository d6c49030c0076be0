/*
 * One row of a shop list. Init takes an ActivityShopItemInfo from the "info" entry of a
 * HotfixCurrencyLoopBaseInfo, and RefreshUI draws the title, price button, reward icons and
 * purchase limit from it. OnEnable subscribes to the pay button and to manager events, and
 * OnDisable removes the same handlers. A click checks open state, sold-out state and VIP level. It
 * then either sends a join request whose success handler starts payment, tracked by _isWaitPay and
 * _lastClickTime, or runs an item-cost exchange through a get-way panel, a batch panel or a
 * confirm alert. Award and push events for this row refresh the limit and end the waiting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Qingame;
using Dalnoro;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.UI;
using Dalnoro.Mount;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.Cache;
using Dalnoro.App.User;
using Dalnoro.Utils;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.App.Misc;
using Dalnoro.Channel;
using Dalnoro.App.Award;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnValueGiftbagItem : IGameHotFixLoopItemInterface
    {
        UILabel _nameLabel;
        UILabel _itemNameLabel;
        Transform _refreshFlag;
        UILabel _limitLabel;
        UIGrid _iconGrid;
        UIScrollView _uiSv;
        /// <summary>
        /// Icons are kept between refreshes and reused by position; RefreshList only adds icons
        /// when the rewards need more than the pool already holds.
        /// </summary>
        ListCache<CommonIcon> _iconList;
        static int ShowItemNum = 1;

        GameObject _payBtn;
        GameObject _payBtnMoneyShow;
        GameObject _payBtnItemShow;
        UILabel _returnDesLabel;
        public ItemIconLoad _coinIcon;
        UILabel _priceLabel;
        UILabel _priceLabel2;
        GameObject _freeLabel;
        UIPanel _panel;

        GameObject _allBuyed;
        public ActivityShopItemInfo Info;
        HotfixCurrencyLoopBaseInfo _baseInfo;

        /// <summary>
        /// Set to DateTime.Now on a paid click. It is reset to MinValue when the join succeeds,
        /// fails, or the award value changes. The click guard only blocks while this is not
        /// MinValue and _isWaitPay is also true.
        /// </summary>
        private DateTime _lastClickTime;
        /// <summary>
        /// True from a paid click until a join error or an award value change for this row's
        /// awardId. While it is true, the join, push and award handlers act on this row.
        /// </summary>
        private bool _isWaitPay;

        public override void Awake()
        {
            var findTrans = gameObject.transform;
            _limitLabel = findTrans.Find("LimitLabel").GetComponent<UILabel>();
            _uiSv = findTrans.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = findTrans.Find("ScrollView").GetComponent<UIScrollView>().transform.Find("Grid").GetComponent<UIGrid>();
            // When a parent panel exists, the reward scroll view's panel is set one depth above it
            // so the icons draw over the row. With no parent panel, its depth is left as it is.
            var panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (panel != null)
            {
                _uiSv.GetComponent<UIPanel>().depth = panel.depth + 1;
                _uiSv.GetComponent<UIPanel>().addOrder = 3;
            }
            _iconList = new ListCache<CommonIcon>();

            _payBtn = findTrans.Find("PayBtn").gameObject;
            _allBuyed = findTrans.Find("Purchased").gameObject;
            _payBtnMoneyShow = findTrans.Find("PayBtn/MoneyPayBtn").gameObject;
            _payBtnItemShow = findTrans.Find("PayBtn/ItemIconPayBtn").gameObject;
            _returnDesLabel = findTrans.Find("RebateLabel").GetComponent<UILabel>();
            _coinIcon = findTrans.Find("PayBtn/ItemIconPayBtn/icon").AddComponent<ItemIconLoad>();
            _priceLabel2 = findTrans.Find("PayBtn/ItemIconPayBtn/priceLabel").GetComponent<UILabel>();
            _freeLabel = findTrans.Find("PayBtn/ItemIconPayBtn/freeLabel").gameObject;

            _priceLabel = findTrans.Find("PayBtn/MoneyPayBtn/priceLabel").GetComponent<UILabel>();

            // The Purchased overlay carries its own UIPanel. Its order and depth are raised
            // relative to their current values so it draws over the row contents.
            _panel = _allBuyed.GetComponent<UIPanel>();

            _refreshFlag = findTrans.Find("refreshFlag");

            UIUtil.UpdatePanelOrder(_panel,1);
            _panel.addOrder = 4;
            _panel.depth += 1;
            _nameLabel = findTrans.Find("NameLabel").GetComponent<UILabel>();
            _itemNameLabel = findTrans.Find("_itemNameLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Info becomes null when obj is not a HotfixCurrencyLoopBaseInfo or has no
        /// ActivityShopItemInfo under "info"; RefreshUI then leaves the row unchanged.
        /// </summary>
        public override void Init(object obj)
        {
            // Both payment fields are reset because this row object now shows a new entry, so a
            // pending payment from the previous entry must not block or trigger anything here.
            _isWaitPay = false;
            
            _lastClickTime = DateTime.MinValue;
            
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            Info = null;
            if(_baseInfo != null)
            {
                object info = null;
                if(_baseInfo.hotfixExtendedDict.TryGetValue("info",out info))
                {
                    Info = info as ActivityShopItemInfo;
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick -= OnItemClick;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            // The pooled icons are disabled along with the handlers, since the row no longer shows
            // anything.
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

        /// <summary>
        /// The row object is renamed to the entry's subId, so rows can be told apart by name.
        /// </summary>
        public override void RefreshUI()
        {
            if (Info != null)
            {
                gameObject.name = Info.activityDef.subId.ToString();
                _nameLabel.text = Info.activityDef.des;
                RefreshPrice();
                RefreshList();
            }
        }

        /// <summary>
        /// Three layouts are chosen. An award definition whose first cost is not MONEY shows an
        /// item icon and count. A MONEY cost shows a price string from PayDefined for the channel's
        /// country code. With no award definition, the first costList entry is shown if it is an
        /// ITEM, or the free label if costList is empty. RefreshLimit always runs at the end.
        /// </summary>
        void RefreshPrice()
        {
            string specialName = "";
            if (Info.activityDef.passHotData.TryGetValue("RebateDes", out specialName) && !string.IsNullOrEmpty(specialName))
            {
                _returnDesLabel.gameObject.SetActive(true);
                _returnDesLabel.text = specialName;
            }
            else
            {
                _returnDesLabel.gameObject.SetActive(false);
            }
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
            if (awardDef != null)
            {
                // Only the first cost entry decides the button's layout and price.
                var cost = awardDef.cost[0];
                if (cost.type != (byte)AwardType.MONEY)
                {
                    _payBtnItemShow.SetActive(true);
                    _payBtnMoneyShow.SetActive(false);
                    _freeLabel.gameObject.SetActive(false);
                    _priceLabel2.gameObject.SetActive(true);
                    //货币
                    _coinIcon.gameObject.SetActive(true);

                    _coinIcon.Init(cost.id);
                    // Example: cost.count 50 with 30 owned turns the count red; with 50 owned it
                    // stays in the normal colour.
                    if (cost.count > ItemManager.GetItemCount(cost.id))
                    {
                        _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(cost.count));
                    }
                    else
                    {
                        _priceLabel2.text = TextUtil.ShowCostNum(cost.count);
                    }
                }
                else
                {
                    _payBtnItemShow.SetActive(false);
                    _payBtnMoneyShow.SetActive(true);
                    _coinIcon.gameObject.SetActive(false);
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(awardDef.id));
                }
            }
            else
            {
                // Everything is hidden first, and then only the parts that fit the cost list are
                // turned back on. If the first cost is not an ITEM, the price label stays hidden.
                _payBtnItemShow.SetActive(true);
                _payBtnMoneyShow.SetActive(false);
                _coinIcon.gameObject.SetActive(false);
                _freeLabel.gameObject.SetActive(false);
                _priceLabel2.gameObject.SetActive(false);
                var costs = Info.activityDef.costList.list;
                if (costs.Count > 0)
                {
                    _coinIcon.gameObject.SetActive(true);
                    var cost = costs[0];
                    if (cost.type == (byte)AwardType.ITEM)
                    {
                        _coinIcon.Init(cost.id);
                        _priceLabel2.gameObject.SetActive(true);

                        if (cost.count > ItemManager.GetItemCount(cost.id))
                        {
                            _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(cost.count));
                        }
                        else
                        {
                            _priceLabel2.text = TextUtil.ShowCostNum(cost.count);
                        }
                    }
                }
                else
                {
                    _freeLabel.gameObject.SetActive(true);
                }
            }

            RefreshLimit();
        }

        /// <summary>
        /// Rewards come from the award definition when awardId is positive, otherwise from the
        /// definition's getList. A null reward list hides all pooled icons instead of drawing
        /// anything.
        /// </summary>
        void RefreshList()
        {
            List<AwardInfoDefinition> rewards = null;
            if (Info.activityDef.awardId > 0)
            {
                var awardDef = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
                rewards = awardDef.reward;
            }
            else
            {
                rewards = Info.activityDef.getList.list;
            }

            if (rewards != null)
            {
                //刷新滑动范围和位置
                var panel = _uiSv.GetComponent<UIPanel>();
                // The clip offset, the clip region origin and the grid position go back to zero,
                // so a reused row does not keep the scroll offset of the entry it showed before.
                panel.clipOffset = Vector2.zero;
                var range = panel.baseClipRegion;
                range.x = 0;
                range.y = 0;
                panel.baseClipRegion = range;
                _iconGrid.transform.localPosition = Vector3.zero;

                //控制图标显示
                int index = 0;
                // Icons are reused from _iconList by index and are only created when more are
                // needed. Pooled icons past index are hidden below.
                for (int i = 0; i < rewards.Count; i++)
                {
                    var info = rewards[i];

                    //特殊处理聚宝盆的人民币
                    if (info.type != (byte)AwardType.ITEM || ItemDefined.GetInstance().GetItemDefinition(info.id).section != (byte)ItemSection.ITEM_SECTION_34)  //聚宝盆的人民币 
                    {
                        CommonIcon icon;
                        if (index >= _iconList.Count)
                        {
                            var newIcon = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                            _iconList.Add(newIcon);
                        }
                        icon = _iconList[index];
                        // The item name label takes the first reward's name only when that first
                        // reward is not skipped; otherwise the label keeps its earlier text.
                        if (i == 0)
                        {
                            _itemNameLabel.text = HotfixUIUtil.GetPropertyName(info.id, info.type);
                        }
                        icon.gameObject.SetActive(true);
                        icon.isTrigger = true;

                        icon.SetSize(100, 100, false);
                        UIUtil.UpdateIconShow(icon, info.id, info.type, info.count, false, icon.gameObject);
                        icon.SetGetNum(info.count);
                        index = index + 1;
                    }
                }

                // Example: with 5 pooled icons and 3 drawn (index 3), icons 3 and 4 are hidden.
                for (int i = index; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }

                ResetScollViewPosSetting(index);
                // The grid is repositioned after the icons change, and the scroll view is reset
                // after the grid, so the view bounds match the new layout.
                _iconGrid.Reposition();
                _uiSv.ResetPosition();
            }
            else
            {
                _iconList.OnDisable();
            }
        }

        void ResetScollViewPosSetting(int itemCount)
        {
           
        }

        /// <summary>
        /// GetAwardLeftTimes returns the remaining count and reports through has whether the entry
        /// is limited at all. Example: 0 left with a limit of 3 shows "0/3" and the Purchased
        /// overlay. An unlimited entry hides both the label and the overlay.
        /// </summary>
        void RefreshLimit()
        {
            var has = false;
            int leftTimes =  ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out has);
            if (has)
            {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = string.Format(LangDefined.GetText("限购:[afff00]{0}/{1}[-]"), leftTimes.ToString(), Info.activityDef.GetLimit()[0]);
                _allBuyed.SetActive(leftTimes <= 0);
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
                _allBuyed.SetActive(false);
            }
            // The refresh flag is shown only when the owning activity's clearType2 is 1. The
            // null-conditional allows for rows that have no refreshFlag child.
            if (Info.activityInfo.definition.clearType2 == 1)
            {
                _refreshFlag?.gameObject.SetActive(true);
            }
            else
            {
                _refreshFlag?.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The checks run in this order: definition present, activity open, not sold out, VIP level
        /// met. Each failing check shows a tip and stops the click.
        /// </summary>
        void OnItemClick(GameObject go)
        {
            if (Info.activityDef == null)
            {
                return;
            }
            //活动开启
            if (ActivityManager.GetActivityOpenState(Info.activityInfo) != ActivityOpenState.OPEN)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            //是否售罄
            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"));
                return;
            }
            //vip等级是否满足
            if (Info.activityDef.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"));
                return;
            }

            var awardId = Info.activityDef.awardId;
            // The paid path is taken only when the entry has an award and PayDefined has a pay
            // definition for that award. All other entries go through the cost or free path.
            if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
            {
                // A second click is ignored while a join request is pending. After OnJoinActivity
                // resets _lastClickTime, clicks are allowed again even though _isWaitPay is still
                // true.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                //请求商品
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                // Payment does not start here. OnJoinActivity calls ChannelManager.PaySend when
                // the server confirms the join for this id and subId.
                ActivityManager.ReqJoinActivity(Info.activityDef.id, Info.activityDef.subId);
            }
            else
            {
                var costs = Info.activityDef.costList.list;
                if (costs != null && costs.Count > 0)
                {
                    var cost = costs[0];
                    //先判断材料是否足够
                    if (cost.count > ItemManager.GetItemCount(cost.id))
                    {
                        if (!CostManager.ShowGetPanel(cost.id))
                        {
                            var item = ItemDefined.GetInstance().GetItemDefinition(cost.id);
                            if (item != null)
                            {
                                UIManager.ShowModule("GetWayPanel", new object[] { item, false, false });
                            }
                        }
                        return;
                    }
                    //道具够,节省购买弹窗
                    if (HotActivityShopDefinition.GetBatchBuy(Info.activityDef))
                    {
                        UIManager.ShowModule("ActivityShopExchange2Panel", Info.activityDef);
                    }
                    else
                    {
                        //再通知是否花费以及合成
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(cost.id)), (obj) =>
                        {
                            //请求
                            ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
                        });
                    }
                }
                else
                {
                    // An entry with no costs is claimed directly, without a confirm step.
                    ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
                }
                
            }
        }

        /// <summary>
        /// Only the row whose id and subId both match refreshes its limit; other rows ignore the
        /// event.
        /// </summary>
        void OnGetActivityAwardEvent(uint id,uint subId,string arg3)
        {
            if(Info != null)
            {
                if(Info.activityDef.id == id && Info.activityDef.subId == subId)
                {
                    RefreshLimit();
                }
            }
        }

        /// <summary>
        /// Any change in item counts redraws the price, so the red or normal colour follows the
        /// inventory. Through RefreshPrice it also refreshes the limit.
        /// </summary>
        void OnCountChange(uint arg1, long arg2)
        {
            RefreshPrice();
        }

        /// <summary>
        /// This reacts only while a paid click is pending for the same id and subId. It clears
        /// _lastClickTime but leaves _isWaitPay set, so the row keeps waiting for the award value
        /// change.
        /// </summary>
        void OnJoinActivity(uint id, uint subId, string type, int? param)
        {
            if (_isWaitPay)
            {
                if (Info.activityDef.id == id && Info.activityDef.subId == subId)
                {
                    _lastClickTime = DateTime.MinValue;
                    var awardId = Info.activityDef.awardId;
                    if (awardId > 0)
                    {
                        ChannelManager.PaySend(awardId);
                    }
                }
            }
        }

        /// <summary>
        /// This matches on the activity id alone, so every waiting row of that activity leaves the
        /// waiting state and shows the tip.
        /// </summary>
        void OnJoinError(uint id)
        {
            if (_isWaitPay)
            {
                if (Info.activityDef.id == id)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"));
                    _isWaitPay = false;
                    _lastClickTime = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// The change counts as this row's purchase finishing when the changed award definition's
        /// id equals the row's awardId. The limit is redrawn and the waiting state ends.
        /// </summary>
        void OnAwardValueChanged(AwardTimesInfo info)
        {
            if (_isWaitPay)
            {
                if (Info.activityDef.awardId == info.definition.id)
                {
                    RefreshLimit();
                    _isWaitPay = false;
                    _lastClickTime = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// A server push for this activity redraws the limit only while a payment is pending;
        /// otherwise it is ignored.
        /// </summary>
        void OnActivityPushChange(uint id, bool flag)
        {
            if (_isWaitPay)
            {
                if (Info.activityDef.id == id)
                {
                    RefreshLimit();
                }
            }
        }

        public override void Start()
        {
        }
    }
}
