/*
 * Shows one shop entry of an activity: the first child definition, cast to ActivityShopDefinition,
 * drives the description, price, purchase limit, reward icons and a countdown label that refreshes
 * every second. A nonzero awardId marks a paid gift pack, priced through PayDefined and bought in
 * two steps: a click asks ActivityManager to join the activity, and OnJoinActivity then starts the
 * channel payment. A zero awardId marks an item exchange that spends the first cost entry through
 * ReqGetActivityAward. Awake must run before Init, since Init writes to the labels Awake finds.
 * OnEnable and OnDisable add and remove the same set of manager event handlers.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// 礼包商店
    /// </summary>
    public class ActivityShopPageSubPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Icon of the cost item; shown only for item exchanges, hidden for paid packs.
        /// </summary>
        private ItemIconLoad _coinIcon;
        private GameObject _payBtn;
        private UILabel _priceLabel;
        /// <summary>
        /// Cost amount for item exchanges; _priceLabel holds the paid-pack price instead.
        /// </summary>
        private UILabel _priceLabel2;
        private UILabel _desLabel;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UILabel _limitLabel;
        private UILabel _nameLabel;
        /// <summary>
        /// Camp sprite under the name label, set only when a skin reward is found.
        /// </summary>
        private UISprite _camp;
        private ActivityShopDefinition _def;
        /// <summary>
        /// Time of the last paid-pack click; DateTime.MinValue means no join request is pending.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;
        /// <summary>
        /// Pool of reward icons reused across refreshes; it only grows, and surplus entries are
        /// hidden.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        /// <summary>
        /// True from a paid-pack click until the join reply or join error arrives.
        /// </summary>
        private bool _isWaitPay;
        private UILabel _timeLabel;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _payBtn = transform.Find("PayBtn").gameObject;
            _coinIcon = _payBtn.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _priceLabel = (_payBtn.transform.Find("PriceLabel") as Transform).GetComponent<UILabel>();
            _priceLabel2 = (_payBtn.transform.Find("PriceLabel2") as Transform).GetComponent<UILabel>();
            _desLabel = (transform.Find("DesLabel") as Transform).GetComponent<UILabel>();
            _limitLabel = (transform.Find("LimitLabel") as Transform).GetComponent<UILabel>();
            _sv = (transform.Find("AwardScrollView") as Transform).GetComponent<UIScrollView>();
            _grid = (_sv.transform.Find("Grid") as Transform).GetComponent<UIGrid>();
            _nameLabel = (transform.Find("NameLabel") as Transform).GetComponent<UILabel>();
            _camp = (_nameLabel.transform.Find("Camp") as Transform).GetComponent<UISprite>();
            _timeLabel = (transform.Find("TimeLabel") as Transform).GetComponent<UILabel>();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            _isWaitPay = false;
            _lastClickTime = DateTime.MinValue;
            // Only the first child definition is used; every refresh and request below reads it
            // through _def.
            _def = info.definition.childList[0] as ActivityShopDefinition;

            _desLabel.text = info.definition.des;
            RefreshPrice();
            RefreshList();
            // Called once now so the time label is filled at once instead of after the first tick.
            SecondsInvoke();
            // Removing before adding keeps a second Init on the same panel from registering the
            // callback twice.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void SecondsInvoke()
        {
            string timeDes = string.Empty;
            // Text comes from ActivityManager for the inherited activityInfo; the trailing true is
            // passed as is.
            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo, true);
            _timeLabel.text = timeDes;
        }

        private void RefreshPrice()
        {
            // Chooses the display mode: a nonzero awardId shows a currency price, zero shows an
            // item cost with its icon.
            if (_def.awardId != 0)
            {
                AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(_def.awardId);
                if (def != null)
                {
                    _coinIcon.gameObject.SetActive(false);
                    _priceLabel2.gameObject.SetActive(false);
                    _priceLabel.gameObject.SetActive(true);

                    // Price string is converted for the player's country code from the pay
                    // definition tied to the award id.
                    _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.id));
                }
            }
            else
            {
                _priceLabel.gameObject.SetActive(false);
                _coinIcon.gameObject.SetActive(true);
                _priceLabel2.gameObject.SetActive(true);

                // Only the first cost entry is shown, matching OnItemClick, which also checks only
                // costList[0].
                List<AwardInfoDefinition> costList = _def.costList.list;
                if (costList.Count > 0)
                {
                    AwardInfoDefinition def = costList[0];
                    _coinIcon.Init(def.id);
                    if (def.type == AwardType.Item)
                    {
                        _priceLabel2.gameObject.SetActive(true);
                        // Turns the amount red when the player owns too few, e.g. cost 100 with 60
                        // owned shows red, 100 owned shows plain.
                        if (def.count > ItemManager.GetItemCount(def.id))
                        {
                            _priceLabel2.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(def.count));
                        }
                        else
                        {
                            _priceLabel2.text = TextUtil.ShowCostNum(def.count);
                        }
                    }
                }
            }

            // Runs on every price refresh, so item count changes also update the limit text.
            RefreshLimit();
        }

        private void RefreshLimit()
        {
            bool isLimit;
            // isLimit tells whether the entry has a purchase cap; leftTimes is only shown when it
            // does.
            int leftTimes = ActivityManager.GetAwardLeftTimes(activityInfo, _def, out isLimit);
            if (isLimit)
            {
                _limitLabel.gameObject.SetActive(true);
                // The [afff00]...[-] markup is NGUI colour markup around the remaining count.
                _limitLabel.text = string.Format(LangDefined.GetText("限购:[afff00]{0}[-]"), leftTimes.ToString());
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }
        }

        private void RefreshList()
        {
            List<AwardInfoDefinition> awardList;
            // Paid packs take their rewards from the award definition; exchanges use the
            // definition's own get list.
            if (_def.awardId > 0)
            {
                awardList = AwardDefined.GetInstance().GetAwardDefinition(_def.awardId).reward;
            }
            else
            {
                awardList = _def.getList.list;
            }
            if (awardList != null)
            {
                int useCount = 0;
                SkinDefinition skinDef = null;
                for (int i = 0; i < awardList.Count; i++)
                {
                    AwardInfoDefinition def = awardList[i];
                    CommonIcon icon;
                    // Creates a new pooled icon only when the awards outnumber the cached icons,
                    // e.g. 3 cached and 5 awards adds 2.
                    if (useCount >= _iconList.Count)
                    {
                        CommonIcon temp = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(temp);
                    }
                    icon = _iconList[useCount];
                    // Added once per icon so dragging on an icon still scrolls the award list.
                    if (icon.GetComponent<UIDragScrollView>() == null)
                    {
                        icon.AddComponent<UIDragScrollView>();
                    }
                    // Keeps only the first skin reward; it decides the name and camp shown below
                    // the list.
                    if (def.type == AwardType.Skin && skinDef == null)
                    {
                        skinDef = SkinDefined.GetInstance().GetDefinition(def.id);
                    }
                    icon.gameObject.SetActive(true);
                    icon.isTrigger = true;
                    icon.SetSize(90, 90, false);
                    UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject, TipsTriggerType.IOnClick);
                    icon.SetGetNum(def.count);
                    useCount++;
                }
                List<CommonIcon> list = _iconList.GetList();
                // Hides leftover icons from earlier, larger lists, e.g. 5 cached and 3 awards
                // hides icons 3 and 4.
                for (int i = useCount; i < list.Count; i++)
                {
                    CommonIcon temp = list[i];
                    if (temp != null)
                    {
                        temp.gameObject.SetActive(false);
                    }
                }
                // Grid layout and scroll position are reset after icons change so the list starts
                // aligned from the top.
                _grid.Reposition();
                _sv.ResetPosition();

                if (skinDef != null)
                {
                    UnitDefinition uDef = UnitDefined.GetInstance().GetUnitDefinition(skinDef.chara);
                    if (uDef != null)
                    {
                        _nameLabel.gameObject.SetActive(true);
                        _nameLabel.text = uDef.name;
                        _camp.spriteName = UIUtil.GetCommonIconCamp(uDef.camp);
                    }
                    else
                    {
                        _nameLabel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _nameLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                // With no award list the icon pool receives its OnDisable call instead of being
                // laid out.
                _iconList.OnDisable();
            }
        }

        public override void OnDestory()
        {
            // Also removed here because OnDisable may not run before the panel is destroyed.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            // Each unsubscription mirrors a subscription in OnEnable; leaving one out would keep
            // the handler alive after the panel closes.
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick -= OnItemClick;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            _iconList.OnDisable();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UIEventListener.Get(_payBtn).onClick += OnItemClick;
            ItemManager.OnCountChange += OnCountChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
        }

        private void OnActivityPushChange(uint id, bool flag)
        {
            // Matches only the activity id, so a push for any sub-entry of this activity refreshes
            // the limit.
            if (_def.id == id)
            {
                RefreshLimit();
            }
        }

        private void OnJoinActivity(uint id, uint subId, string type, int? param)
        {
            // Ignores join replies not started by this panel's paid-pack click.
            if (_isWaitPay)
            {
                if (_def.id == id && _def.subId == subId)
                {
                    // Clearing the click time lets the pay button react again once payment has
                    // been sent.
                    _lastClickTime = DateTime.MinValue;
                    uint awardId = _def.awardId;
                    //购买礼包类型
                    if (awardId > 0)
                    {
                        ChannelManager.PaySend(awardId);
                    }
                }
            }
        }

        private void OnJoinError(uint id)
        {
            if (_isWaitPay)
            {
                // Matches on activity id only, as the error event carries no sub id.
                if (_def.id == id)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"));
                    _isWaitPay = false;
                    _lastClickTime = DateTime.MinValue;
                }
            }
        }

        private void OnItemClick(GameObject go)
        {
            // Guards clicks that arrive before Init has set _def.
            if (_def == null)
            {
                return;
            }
            //活动已经关闭
            if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            if (ActivityManager.IsGetAwardOver(activityInfo, _def))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"));
                return;
            }
            if (_def.vipLimit > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"));
                return;
            }
            uint awardId = _def.awardId;
            //购买礼包类型
            if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
            {
                // Blocks repeat clicks only while a join request is pending; after OnJoinActivity
                // or OnJoinError sets _lastClickTime back to MinValue the click goes through
                // again.
                if (_isWaitPay && _lastClickTime != DateTime.MinValue)
                    return;
                _lastClickTime = DateTime.Now;
                _isWaitPay = true;
                // Payment is not sent here; it waits for OnJoinActivity to confirm the join.
                ActivityManager.ReqJoinActivity(_def.id, _def.subId, null, param: 1);
                return;
            }
            List<AwardInfoDefinition> costList = _def.costList.list;
            if (costList != null && costList.Count > 0)
            {
                var cost = costList[0];
                //消耗检测
                if (cost.count > ItemManager.GetItemCount(cost.id))
                {
                    // When CostManager shows no panel of its own, the get-way panel opens for the
                    // item with two false flags.
                    if (!CostManager.ShowGetPanel(cost.id))
                    {
                        ItemDefinition iDef = ItemDefined.GetInstance().GetItemDefinition(cost.id);
                        if (iDef != null)
                        {
                            UIManager.ShowModule("GetWayPanel", new object[] { iDef, false, false });
                        }
                    }
                    return;
                }
                // Sends the exchange for a single unit; the limit is refreshed when the award
                // event comes back.
                ActivityManager.ReqGetActivityAward(_def.id, _def.subId, null);
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (_def == null)
            {
                return;
            }
            if (_def.id == id && _def.subId == subId)
            {
                RefreshLimit();
            }
        }

        private void OnCountChange(uint arg1, long arg2)
        {
            // Any item count change refreshes the price colour and limit, whatever item changed.
            RefreshPrice();
        }

        public override void Start()
        {
        }
    }
}
