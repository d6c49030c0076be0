/*
 * Shows a buyable day-card activity: a price, a row of one-time rewards followed by a row of daily
 * rewards, and a per-second status line that shows either the join countdown or the reward days
 * left. A step of 0 means the card is not yet bought, and any step above 0 means it is active.
 * Init binds the price, state and icons, and registers OnTime with the second ticker. OnEnable and
 * OnDisable add and remove the button and activity-event handlers, and OnDisable also removes the
 * ticker. Buying first runs local checks and then requests to join. When the server's join event
 * arrives for this activity, a payment order is sent.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Award;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Util;
using Dalnoro.Enums;
using Dalnoro.Channel;
using UnityEngine;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class ActivityCardDayPanel2 : Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
    {
        #region variy
        private UILabel _timeLabel;
        private UILabel _endLabel;
        private UILabel _desLabel;
        private GameObject _buyBtn;
        private UILabel _buyLabel;
        private GameObject _receiveSign;
        private UILabel _receiveLabel;
        private Transform _activitedLabel;

        private UIScrollView _sv;
        private Transform _award;
        private UIGrid _grid1;

        private Transform _day;
        private UIGrid _grid2;

        /// <summary>
        /// Both icon caches are filled from the shared icon pool in RefreshIcon. _iconList1 holds
        /// the one-time reward icons and _iconList2 holds the daily reward icons.
        /// </summary>
        private ListCache<CommonIcon> _iconList1 = new ListCache<CommonIcon>((GameObject)null);
        private ListCache<CommonIcon> _iconList2 = new ListCache<CommonIcon>((GameObject)null);
        #endregion

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            // EndLabel is optional. Its presence switches OnTime to the layout that carries a
            // caption.
            Transform endT= _timeLabel.transform.Find("EndLabel");
            if(endT!=null)
            {
                _endLabel = endT.GetComponent<UILabel>();
            }
            _buyBtn = transform.Find("BuyBtn").gameObject;
            _buyLabel = _buyBtn.transform.Find("Value").GetComponent<UILabel>();
            _receiveSign = transform.Find("ReceiveSign").gameObject;
            _receiveLabel = _receiveSign.transform.Find("Label").GetComponent<UILabel>();

            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _award = _sv.transform.Find("Group/Award");
            _grid1 = _award.transform.Find("Grid").GetComponent<UIGrid>();
            _day = _sv.transform.Find("Group/Day");
            _grid2 = _day.transform.Find("Grid").GetComponent<UIGrid>();

            _activitedLabel = transform.Find("ActivitedLabel");
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // The first child definition holds the card's price award, its daily awards and its
            // options. The price is formatted for the player's country code.
            ActivityCardDayDefinition definition = (ActivityCardDayDefinition)activityInfo.definition.childList[0];
            _buyLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(definition.awardId));

            Refresh();

            OnTime();
            // OnTime is run once right away so the label is filled before the first tick arrives.
            Tick.AddSecondsInvoke(OnTime);

            RefrehList();
        }

        private void RefrehList()
        {
            ActivityCardDayDefinition definition = (ActivityCardDayDefinition)activityInfo.definition.childList[0];
            // An awardId of 0 or less means the card has no one-time reward row, so only the daily
            // row is built and the day row keeps its position.
            if(definition.awardId>0)
            {
                AwardDefinition awardDefinition = AwardDefined.GetInstance().GetAwardDefinition(definition.awardId);
                if(awardDefinition!=null)
                {
                    RefreshIcon(awardDefinition.reward, _grid1, _iconList1);

                    // Shifts the daily block right of the one-time rewards. With 3 rewards and a
                    // cell width of 100, offsetX is 400; it is at least 150.
                    float offsetX = awardDefinition.reward.Count * _grid1.cellWidth + 100;
                    if (offsetX < 150)
                    {
                        offsetX = 150;
                    }
                    _day.transform.localPosition = new Vector3(offsetX, 0);
                }
            }

            // The daily rewards are always shown, whether or not a one-time reward row exists.
            RefreshIcon(definition.awardList.list, _grid2, _iconList2);
        }

        private void RefreshIcon(List<AwardInfoDefinition> reward,UIGrid grid, ListCache<CommonIcon> iconList)
        {
            for (int i = 0; i < reward.Count; i++)
            {
                AwardInfoDefinition item = reward[i];
                CommonIcon _icon = null;
                // Icons are reused by index. New ones come from the pool and are parented to the
                // given grid.
                if (i < iconList.Count)
                {
                    _icon = iconList[i];
                    _icon.gameObject.SetActive(true);
                }
                else
                {
                    _icon = GameObjectPoolManager.iconCache.AddComponent(grid.gameObject);
                    iconList.Add(_icon);
                }
                // A drag on an icon scrolls the surrounding view, and the component is added only
                // once per icon.
                if(_icon.gameObject.GetComponent<UIDragScrollView>()==null)
                {
                    _icon.AddComponent<UIDragScrollView>();
                }
                _icon.gameObject.SetActive(true);
                _icon.SetSize(90, 90);
                UIUtil.UpdateIconShow(_icon, item.id, item.type, item.count, false, _icon.gameObject, TipsTriggerType.FROM_CLICK);
                _icon.SetGetNum(item.count);
            }

            List<CommonIcon> list = iconList.GetList();
            // Cached icons beyond the current reward count are hidden rather than destroyed.
            for (int i = reward.Count; i < list.Count; i++)
            {
                if(list[i]!=null)
                {
                    list[i].gameObject.SetActive(false);
                }
            }

            _grid1.Reposition();
            _grid2.Reposition();
        }

        private void Refresh()
        {
            // Before purchase only the buy button shows. After purchase the receive sign and the
            // activated label show instead.
            _buyBtn.SetActive(activityInfo.step == 0);
            _receiveSign.SetActive(activityInfo.step > 0);
            if (_activitedLabel != null)
            {
                _activitedLabel.gameObject.SetActive(activityInfo.step > 0);
            }
            // Days left is the total days minus the days already stepped: with 30 total and a step
            // of 5 the label reads 25.
            long total = GetTotalDay() - activityInfo.step;
            _receiveLabel.text = string.Format(LangDefined.GetText("剩余{0}天"), total);
            OnTime();
        }

        private void OnTime()
        {
            if (activityInfo != null)
            {
                // When the EndLabel layout is showing, the receive sign is hidden and the
                // remaining days move into _timeLabel, with a caption in EndLabel.
                if (_endLabel != null && _endLabel.gameObject.activeInHierarchy)
                {
                    _receiveSign.SetActive(false);
                    if (activityInfo.step > 0)
                    {
                        long step = GetTotalDay() - activityInfo.step;
                        // The count is clamped to 0 so an overrun step never shows a negative
                        // number of days.
                        if(step<0)
                        {
                            step = 0;
                        }
                        _timeLabel.text = string.Format(LangDefined.GetText("{0}天"),step);
                        _endLabel.text = LangDefined.GetText("剩余奖励天数:");
                    }
                    else
                    {
                        RefreshTime();
                        _endLabel.text = LangDefined.GetText("活动参与时间:");
                    }
                }
                else
                {
                    RefreshTime();
                }
            }
        }

        private void RefreshTime()
        {
            if (HotActivityCardDayHandler.IsCanJoin(activityInfo))
            {
                // An unbounded end time in either direction is shown as permanent instead of as a
                // countdown.
                if (activityInfo.endTime == DateTime.MinValue || activityInfo.endTime == DateTime.MaxValue)
                {
                    _timeLabel.text = LangDefined.GetText("永久");
                }
                else
                {
                    // The countdown runs to the last join time from the handler, not to the
                    // activity's endTime, measured against server local time.
                    long offsetSeconds = (long)(HotActivityCardDayHandler.LastJoinTime(activityInfo) - TimeManager.GetServerLocalDateTime()).TotalSeconds;
                    _timeLabel.text = TimeUtil.GetFullOffsetString(offsetSeconds);
                }
            }
            else
            {
                _timeLabel.text = LangDefined.GetText("已结束");
            }
        }

        private int GetTotalDay()
        {
            // By default there is one day per child definition. A positive totalDay in the first
            // child's hot data overrides this: with 30 children and "7" the result is 7, while "0"
            // or an unparsable value keeps 30.
            int day = activityInfo.definition.childList.Count;
            try
            {
                string str;
                if(((ActivityCardDayDefinition)activityInfo.definition.childList[0]).passHotData.TryGetValue("totalDay", out str))
                {
                    int num = str.ToInt32();
                    if (num > 0)
                    {
                        day = num;
                    }
                }
            }
            catch (Exception em) { }
            return day;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buyBtn).onClick -= OnClickBuy;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnStateChange -= OnStateChange;
            // The ticker entry added in Init is removed here, so OnTime stops running while the
            // panel is disabled.
            Tick.RemoveSecondsInvoke(OnTime);
            ActivityManager.OnServicePushActivityChange -= OnPushActivityChange;

            // The icon caches are notified when the panel is disabled.
            _iconList1.OnDisable();
            _iconList2.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyBtn).onClick += OnClickBuy;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnServicePushActivityChange += OnPushActivityChange;
        }

        private void OnPushActivityChange(uint id, bool flag)
        {
            // Pushes for other activities are ignored.
            if(activityInfo.id==id)
            {
                Refresh();
            }
        }

        private void OnGetActivityListInfo()
        {
            Refresh();
        }

        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
            if (id == activityInfo.id)
            {
                Refresh();
                //参与了活动,发送购买订单
                ActivityCardDayDefinition definition = (ActivityCardDayDefinition)activityInfo.definition.childList[0];
                if (definition.awardId > 0)
                {
                    ChannelManager.PaySend(definition.awardId);
                }
            }
        }

        private void OnStateChange(uint id, string type)
        {
            if (id == activityInfo.id)
            {
                Refresh();
            }
        }

        private void OnClickBuy(GameObject go)
        {
            // A card that is already active cannot be bought again.
            if (activityInfo.step > 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经是激活状态"));
                return;
            }
            ActivityCardDayDefinition definition = (ActivityCardDayDefinition)activityInfo.definition.childList[0];

            if (definition.awardId > 0)
            {
                bool b;
                // b tells whether a purchase limit applies. When it does and the purchase count
                // has reached the limit, for example a limit of 1 with 1 purchase made, buying is
                // refused.
                int limitValue = AwardManager.GetAwardIsLimit(definition.awardId, out b);

                int currentValue = AwardManager.GetTimes(definition.awardId);
                if (b && limitValue <= currentValue)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                    return;
                }
            }

            // The refusal message quotes the total day count taken from GetTotalDay.
            if (!IsCanJoin())
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("距离活动结束不足{0}天,无法购买"),GetTotalDay()));
                return;
            }

            // If the card requires a prior award and server time is past that award's last alter
            // date, buying is refused and the message names the required award.
            if (definition.preAwardId == 802 && TimeManager.GetServerLocalDateTime() > AwardManager.GetLastAlterDate(802))
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您不是{0}用户,无法购买"), AwardDefined.GetInstance().GetAwardDefinition(802).name));
                return;
            }
            if (definition.preAwardId == 801 && TimeManager.GetServerLocalDateTime() > AwardManager.GetLastAlterDate(801))
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您不是{0}用户,无法购买"), AwardDefined.GetInstance().GetAwardDefinition(801).name));
                return;
            }

            // Only a join request is sent here. The payment itself follows in OnJoinActivityEvent.
            ActivityManager.ReqJoinActivity(activityInfo.id, definition.subId);
        }

        private bool IsCanJoin()
        {
            return HotActivityCardDayHandler.IsCanJoin(activityInfo);
        }

        public override void Start()
        {
        }
    }
}
