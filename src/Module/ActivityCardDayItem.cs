/*
 * Shows one day-card activity entry: its title, total day count, immediate and per-day reward
 * icons, price, a bought or not-bought state, and a remaining-days or remaining-join-time label.
 * Init takes an ActivityInfo, swaps it for the latest copy from ActivityManager, and collects its
 * child definitions; the first child supplies the title, award, pay definition and total days.
 * RefreshUI must run before the price is drawn, because SetInfo derives CurState from the activity
 * step, and that state picks the visible button and the price suffix. OnEnable subscribes to
 * clicks, VIP, award, item, join and list events plus a per-second tick; most of these redraw
 * through RefreshUI, and OnDisable removes each of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame;
using Qingame.Utils;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Utils;
using Dalnoro.UI;
using Dalnoro.App.UI;
using Dalnoro.App.Award;
using Dalnoro.App.Pet;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCardDayItem : IGameHotFixItemInterface
    {
        private UILabel nameLabel;
        private UILabel dayLabel;//显示基础卡天数

        public UILabel remainDesLabel;
        private UILabel _moneyLabel;
        private UILabel _remainingDayLabel;
        private GameObject _buyedButton;
        private GameObject _buyButton;


        public bool _canBuy = true;
        /// <summary>
        /// CurState holds one of these two values: SetInfo picks nobuy when the activity step is
        /// zero or less and buyed otherwise.
        /// </summary>
        public static byte buyed = 1;
        public static byte nobuy = 2;
        private UIGrid _immeGrid;
        private UIScrollView _immeSv;

        private UIGrid _dayGrid;
        private UIScrollView _daySv;

        private CommonIcon _CostIcon;
        private int _days = 86400;
        private string _cantBuyTip = "{0}累计天数已超过上限,不可购买";

        /// <summary>
        /// Icon lists reused across redraws: existing icons are reactivated by index, missing ones
        /// are taken from the pool, and surplus ones are hidden.
        /// </summary>
        private ListCache<CommonIcon> _immeIcons = new ListCache<CommonIcon>(null);
        private ListCache<CommonIcon> _dayIcons = new ListCache<CommonIcon>(null);

        private PreviewLoad _cardIcon;
        private List<ActivityCardDayDefinition> _cardDefList = new List<ActivityCardDayDefinition>();

        ActivityInfo _activityInfo;
        AwardDefinition _awardDef;
        PayDefinition _payDef;

        public byte CurState;

        public override void Awake()
        {
            _moneyLabel = transform.Find("BuyButton/MoneyLabel").GetComponent<UILabel>();
            _remainingDayLabel = transform.Find("remainingDayLabel").GetComponent<UILabel>();

            _buyButton = transform.Find("BuyButton").gameObject;
            _buyedButton = transform.Find("BuyedButton").gameObject;

            _immeSv = transform.Find("UpScroll View").GetComponent<UIScrollView>();
            _immeSv.GetComponent<UIPanel>().addOrder = 4;
            _immeGrid = transform.Find("UpScroll View/Grid").GetComponent<UIGrid>();

            _daySv = transform.Find("DownScroll View").GetComponent<UIScrollView>();
            _daySv.GetComponent<UIPanel>().addOrder = 4;
            _dayGrid = transform.Find("DownScroll View/Grid").GetComponent<UIGrid>();

            nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            dayLabel = transform.Find("dayLabel").GetComponent<UILabel>();
            remainDesLabel = transform.Find("remainingDayLabel/remaindesLabel").GetComponent<UILabel>();    //剩余天数         
        }

        /// <summary>
        /// data must be an ActivityInfo whose definition has at least one child, since index 0 is
        /// read unguarded below; null only clears the definition list and returns, leaving earlier
        /// fields and labels as they were.
        /// </summary>
        public void Init(object data)
        {
            // The components are created only on the first call, so repeated Init calls reuse
            // them.
            if (_cardIcon == null)
            {
                _cardIcon = transform.Find("CardIcon").AddComponent<PreviewLoad>();
            }
            if (_CostIcon == null)
                _CostIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("MoneyLabel/CostIcon"));

            _cardDefList.Clear();
            if (data == null)
            {
                return;
            }
            _activityInfo = (ActivityInfo)data;

            if (_activityInfo != null)
            {
                //以最新的状态为准
                _activityInfo = ActivityManager.GetActivityInfo(_activityInfo.id);
            }
            // Children are cast with as, so a child of another type becomes a null entry in the
            // list.
            for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
            {
                _cardDefList.Add(_activityInfo.definition.childList[i] as ActivityCardDayDefinition);
            }

            nameLabel.text = _cardDefList[0].title;

            _awardDef = AwardDefined.GetInstance().GetAwardDefinition(_cardDefList[0].awardId);
            if (_awardDef != null)
            {
                // The pay definition is looked up only when the award exists; ShowPrize uses it
                // only when the first cost entry has type 10.
                _payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_awardDef.id);
            }
            string totalDayStr;
            // A missing or non-positive totalDay leaves dayLabel with whatever text it had before.
            if (_cardDefList[0].passHotData.TryGetValue("totalDay", out totalDayStr))
            {
                int totalDay = totalDayStr.ToInt32();
                if (totalDay > 0)
                {
                    dayLabel.text = string.Format(LangDefined.GetText("{0}\n天"), totalDay);
                }
            }

            // RefreshUI sets CurState first; ShowPrize reads it to decide whether to append the
            // renewal suffix.
            RefreshUI();
            ShowImmeAward();
            ShowDayAward();
            ShowPrize();
        }

        /// <summary>
        /// 设置活动标题
        /// </summary>
        public void SetTexture(uint id)
        {
            if (_cardIcon == null)
            {
                _cardIcon = transform.Find("CardIcon").AddComponent<PreviewLoad>();
            }
            if (_cardIcon != null)
            {
                _cardIcon.Init("Preview/Activity", id, LangManager.systemLang);
            }
            Debug.LogWarning("id:" + id);
            Debug.LogWarning("_activityInfo.definition.iconId:" + _activityInfo.definition.iconId);
            Debug.LogWarning("_activityInfo.id:" + _activityInfo.id);
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Mirrors OnEnable handler for handler, so disabling and re-enabling does not stack
        /// duplicate callbacks.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_buyButton).onClick -= OnClickBuy;
            UserManager.OnVipLevelChanged -= OnVipLevelChange;
            AwardManager.OnAwardValueChanged -= OnAwardTimeInfoRefresh;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;

            if (_dayIcons != null)
            {
                _dayIcons.OnDisable();
            }
            if (_immeIcons != null)
            {
                _immeIcons.OnDisable();
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnClickBuy;
            UserManager.OnVipLevelChanged += OnVipLevelChange;
            // The per-second tick calls RefreshUI, which keeps the countdown text current while
            // the item is enabled.
            Tick.AddSecondsInvoke(SecondsInvoke);
            AwardManager.OnAwardValueChanged += OnAwardTimeInfoRefresh;
            ItemManager.OnCountChange += OnCountChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }

        /// <summary>
        /// Only refreshes the cached info without redrawing; the next per-second tick redraws with
        /// it.
        /// </summary>
        private void OnGetActivityListInfo()
        {
            if (_activityInfo != null)
            {
                _activityInfo = ActivityManager.GetActivityInfo(_activityInfo.id);
            }
        }

        /// <summary>
        /// SetInfo must come first because ShowButtonState and ShowPrize both read CurState.
        /// </summary>
        public void RefreshUI()
        {
            SetInfo();
            ShowButtonState();
            RefreshTime();
        }

        public override void Start()
        {
        }

        private void SetInfo()
        {
            CurState = _activityInfo.step <= 0 ? nobuy : buyed;
        }


        /// <summary>
        /// 显示活动期间获得的奖励之和
        /// </summary>
        private void ShowPrize()
        {
            if (_awardDef == null)
                return;
            AwardInfoDefinition info = _awardDef.cost[0];
            // For type 10 the cost icon is hidden and the label shows the pay price formatted for
            // the channel's country code; other types show a 50x50 item icon and the raw count.
            if (info.type == 10)
            {
                // Without a pay definition the method returns early, so the label keeps its old
                // text and gets no suffix.
                if (_payDef == null)
                    return;
                _CostIcon.gameObject.SetActive(false);
                _moneyLabel.text = PayDefined.GetInstance().GetPayConvertShow(Channel.ChannelManager.GetCountryCode(), _payDef);
            }
            else
            {
                _CostIcon.gameObject.SetActive(true);
                UIUtil.UpdateIconShow(_CostIcon, info.id, info.type, 0, false, null, TipsTriggerType.Tap, (byte)2);
                _CostIcon.SetSize(50, 50, false);
                _CostIcon.isShowBorder = false;
                _moneyLabel.text = info.count.ToString();
            }
            if (CurState == buyed)
            {
                _moneyLabel.text += "续费";
            }
        }

        /// <summary>
        /// Days still to collect, clamped at zero: with 30 total days and step 12 it returns 18,
        /// and with step 35 it returns 0.
        /// </summary>
        private long LeftAward()
        {
            long couldGetDay = GetTotalDay() - _activityInfo.step;
            if (couldGetDay <= 0)
                return 0;
            return couldGetDay;
        }

        /// <summary>
        /// An active card (step above zero) shows whole remaining days; otherwise the label counts
        /// down in seconds to the handler's last join time.
        /// </summary>
        private void RefreshTime()
        {
            long couldGetDay = LeftAward();
            if (_activityInfo.step > 0)
            {
                _remainingDayLabel.text = string.Format(LangDefined.GetText("{0}天"), couldGetDay);
                remainDesLabel.text = LangDefined.GetText("剩余时间:");
                return;
            }
                        
            remainDesLabel.text = LangDefined.GetText("剩余参与时间:");
            double seconds = Math.Max(0.0, (HotActivityCardDayHandler.LastJoinTime(_activityInfo) - TimeManager.GetServerLocalDateTime()).TotalSeconds);
            // A negative difference, after the last join time, is shown as 0.
            _remainingDayLabel.text = TimeUtil.Format((uint)seconds, false,false);
        }

        /// <summary>
        /// Fills the upper grid from the award's reward list with 90x90 icons.
        /// </summary>
        private void ShowImmeAward()
        {
            if (_awardDef == null)
                return;
            List<AwardInfoDefinition> list = _awardDef.reward;
            for (int i = 0; i < list.Count; i++)
            {
                CommonIcon icon = null;
                if (i < _immeIcons.Count)
                {
                    icon = _immeIcons[i];
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(_immeGrid.gameObject);
                    _immeIcons.Add(icon);
                }
                // Lets a drag that starts on an icon scroll the view.
                icon.AddComponent<UIDragScrollView>();
                _immeGrid.repositionNow = true;
                _immeSv.ResetPosition();
                UIUtil.UpdateIconShow(icon, list[i].id, list[i].type, list[i].count, false, icon.gameObject, TipsTriggerType.Tap,(byte)2);
                icon.SetSize(90, 90, false);
            }

            // Hides icons left over from a longer earlier list: 5 cached icons with 3 rewards
            // hides indices 3 and 4.
            for (int i = list.Count; i < _immeIcons.Count; i++)
            {
                _immeIcons[i].gameObject.SetActive(false);
            }
            // Left pivots plus a reposition keep short lists aligned to the left edge.
            _immeGrid.pivot = UIWidget.Pivot.Left;
            _immeSv.contentPivot = UIWidget.Pivot.Left;
            _immeGrid.repositionNow = true;
            _immeSv.ResetPosition();
        }

        /// <summary>
        /// The loop breaks on its first pass, so only the first child's awardList is shown; with no
        /// children def stays null and nothing changes.
        /// </summary>
        private void ShowDayAward()
        {
            ActivityCardDayDefinition def = null;
            for (int i = 0; i < _cardDefList.Count; i++)
            {
                def = _cardDefList[i];
                break;
            }

            if (def != null)
            {
                for (int i = 0; i < def.awardList.list.Count; i++)
                {
                    CommonIcon icon = null;
                    if (i < _dayIcons.Count)
                    {
                        icon = _dayIcons[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_dayGrid.gameObject);
                        _dayIcons.Add(icon);
                    }

                    icon.AddComponent<UIDragScrollView>();
                    _dayGrid.repositionNow = true;
                    _daySv.ResetPosition();
                    UIUtil.UpdateIconShow(icon, def.awardList.list[i].id, def.awardList.list[i].type, def.awardList.list[i].count, false, icon.gameObject, TipsTriggerType.Tap, (byte)2);
                    icon.SetSize(90, 90, false);
                }

                for (int i = def.awardList.list.Count; i < _dayIcons.Count; i++)
                {
                    _dayIcons[i].gameObject.SetActive(false);
                }
                _dayGrid.pivot = UIWidget.Pivot.Left;
                _daySv.contentPivot = UIWidget.Pivot.Left;
                _dayGrid.repositionNow = true;
                _daySv.ResetPosition();
            }
        }
        
        private void ShowButtonState()
        {
            // After SetInfo, exactly one of the two buttons is active.
            _buyedButton.gameObject.SetActive(CurState == buyed);
            _buyButton.gameObject.SetActive(CurState == nobuy);
            _remainingDayLabel.gameObject.SetActive(true);
            RefreshTime();
            ShowPrize();
        }

        /// <summary>
        /// Checks run in a fixed order: already active, purchase limit, join window, prerequisite
        /// award, and only then the join request.
        /// </summary>
        private void OnClickBuy(GameObject go)
        {
            if (_activityInfo.step > 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经是激活状态"));
                return;
            }
            ActivityCardDayDefinition def = _activityInfo.definition.childList[0] as ActivityCardDayDefinition;
            if (def.awardId > 0)
            {
                bool isLimit;
                // Refused once the used count reaches the limit: a limit of 1 with 1 use already
                // made blocks the purchase.
                int totalTimes = AwardManager.GetAwardIsLimit(def.awardId, out isLimit);
                int curTimes = AwardManager.GetTimes(def.awardId);
                if (isLimit && totalTimes <= curTimes)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                    return;
                }
            }
            if (!IsCanJoin())
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("距离活动结束不足{0}天,无法购买"), GetTotalDay()));
                return;
            }
            // For these two prerequisite award ids, purchase is refused once server time is past
            // that award's last alter date; the tip names that award.
            if (def.preAwardId == 802 && TimeManager.GetServerLocalDateTime() > AwardManager.GetLastAlterDate(802))
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您不是{0}用户,无法购买"), AwardDefined.GetInstance().GetAwardDefinition(802).name));
                return;
            }
            if (def.preAwardId == 801 && TimeManager.GetServerLocalDateTime() > AwardManager.GetLastAlterDate(801))
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您不是{0}用户,无法购买"), AwardDefined.GetInstance().GetAwardDefinition(801).name));
                return;
            }
            
            // The join request uses the first child's subId; payment is sent later, in
            // OnJoinActivityEvent.
            ActivityManager.ReqJoinActivity(_activityInfo.id, def.subId);
        }     

        private bool IsCanJoin()
        {
            return HotActivityCardDayHandler.IsCanJoin(_activityInfo);
        }

        /// <summary>
        /// Defaults to the child count and is replaced by a positive totalDay: 7 children and
        /// totalDay "30" give 30, while "0" gives 7. Any exception falls back to the default.
        /// </summary>
        private int GetTotalDay()
        {
            int totalDay = _activityInfo.definition.childList.Count;
            try
            {
                string totalDayStr;
                if ((_activityInfo.definition.childList[0] as ActivityCardDayDefinition).passHotData.TryGetValue("totalDay", out totalDayStr))
                {
                    int totalDay2 = totalDayStr.ToInt32();
                    if (totalDay2 > 0)
                    {
                        totalDay = totalDay2;
                    }
                }
            }
            catch
            {

            }
            return totalDay;
        }

        private void OnAwardTimeInfoRefresh(AwardTimesInfo info)
        {
            RefreshUI();
        }

        private void OnVipLevelChange(byte level)
        {
            // A VIP change also rebuilds the per-day reward icons, which RefreshUI does not touch.
            RefreshUI();
            ShowDayAward();
        }

        private void OnCountChange(uint id, long count)
        {
            RefreshUI();
        }

        /// <summary>
        /// Events for other activity ids are ignored; for this one the UI redraws, then PaySend
        /// runs with the first child's awardId when it is above zero.
        /// </summary>
        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
           if (id == _activityInfo.id)
            {
                RefreshUI();
                ActivityCardDayDefinition def = _activityInfo.definition.childList[0] as ActivityCardDayDefinition;
                if (def.awardId > 0)
                {
                    Channel.ChannelManager.PaySend(def.awardId);
                }
            }
        }


        private void OnClickGoto(GameObject go)
        {
        }

        private void SecondsInvoke()
        {
            RefreshUI();
        }
    }
}
