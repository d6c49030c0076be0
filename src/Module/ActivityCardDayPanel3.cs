/*
 * Detail view of a card activity that is bought once and then grants rewards over a number of
 * days. Init fills in the description, the price, the purchase reward icons and the daily reward
 * icons. Refresh and the per-second OnTime then keep the buy button, the remaining-days text and
 * the countdown in step with the activity's step. Activity manager events re-run Refresh, and a
 * join event for this activity passes its award id to ChannelManager.PaySend. OnClickBuy runs a
 * chain of checks before requesting the join.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
 
namespace Dalnoro.Module
{
    public class ActivityCardDayPanel3 : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Icons for the purchase reward, reused across refreshes.
        /// </summary>
        private ListCache<CommonIcon> _iconList1 = new ListCache<CommonIcon>();
        /// <summary>
        /// Icons for the daily reward list, reused the same way.
        /// </summary>
        private ListCache<CommonIcon> _iconList2 = new ListCache<CommonIcon>();
        private UILabel _timeLabel;
        private UILabel _endLabel;
        private UILabel _desLabel;
        private UILabel _dayLabel;
        private GameObject _buyBtn;
        private UILabel _buyLabel;
        private GameObject _receiveSign;
        private UILabel _receiveLabel;
        private Transform _activitedLabel;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UIScrollView _svDay;
        private UIGrid _gridDay;

        public override void ActivityListInfoToReset()
        {
        }

        /// <summary>
        /// EndLabel and DayLabel are optional in the prefab and stay null when absent. OnTime
        /// checks _endLabel for null, and Init checks _dayLabel for null.
        /// </summary>
        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            var endLabel = _timeLabel.transform.Find("EndLabel");
            if (endLabel != null)
            {
                _endLabel = endLabel.GetComponent<UILabel>();
            }

            _buyBtn = transform.Find("BuyBtn").gameObject;
            _buyLabel = _buyBtn.transform.Find("Value").GetComponent<UILabel>();
            _receiveSign = transform.Find("ReceiveSign").gameObject;
            _receiveLabel = _receiveSign.transform.Find("Label").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _svDay = transform.Find("DayScrollView").GetComponent<UIScrollView>();
            _gridDay = _svDay.transform.Find("Grid").GetComponent<UIGrid>();
            _activitedLabel = transform.Find("ActivitedLabel");
            var dayLabel = transform.Find("DayLabel");
            if (dayLabel != null)
            {
                _dayLabel = dayLabel.GetComponent<UILabel>();
            }
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            _desLabel.text = info.definition.des;
            // The card settings come from the first child definition of the inherited
            // activityInfo, which must already be set; only the description is taken from the
            // argument.
            var def = activityInfo.definition.childList[0] as ActivityCardDayDefinition;
            // The price text comes from the pay definition tied to the card's award id, formatted
            // for the channel's country code.
            _buyLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(),
                PayDefined.GetInstance().GetPayDefinitionByAwardId(def.awardId));
            Refresh();
            // OnTime runs once now so the time text is filled before the first per-second tick;
            // OnDisable removes that tick.
            OnTime();
            Tick.AddSecondsInvoke(OnTime);
            RefrehList();

            if (_dayLabel == null)
            {
                return;
            }
            var total = GetTotalDay();
            // A total above 1500 days shows a fixed text instead of a day count; 30, for example,
            // is formatted into the day-count text.
            if (total > 1500)
            {
                _dayLabel.text = LangDefined.GetText("【终身】");
            }
            else
            {
                _dayLabel.text = string.Format(LangDefined.GetText("持续{0}天"), total);
            }
        }

        void RefrehList()
        {
            ActivityCardDayDefinition def = activityInfo.definition.childList[0] as ActivityCardDayDefinition;
            // The purchase reward row is filled only for a positive award id whose definition is
            // found; the daily row is filled from the card's award list every time.
            if (def.awardId > 0)
            {
                var award = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
                if (award != null)
                {
                    RefreshIcon(award.reward, _sv, _grid, _iconList1);
                }
            }
            RefreshIcon(def.awardList.list, _svDay, _gridDay, _iconList2);
        }

        /// <summary>
        /// Binds each reward to the cached icon at the same index and takes new icons from the
        /// shared pool under the grid when the cache is short; 3 rewards with 5 cached icons reuses
        /// icons 0 to 2 and hides 3 and 4.
        /// </summary>
        void RefreshIcon(List<AwardInfoDefinition> reward, UIScrollView sv,UIGrid grid, ListCache<CommonIcon> iconList)
        {
            for (int i = 0; i < reward.Count; i++)
            {
                AwardInfoDefinition info = reward[i];
                CommonIcon icon = null;
                if (i < iconList.Count)
                {
                    icon = iconList[i];
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(grid.gameObject);
                    iconList.Add(icon);
                }


                // UIDragScrollView lets a drag that starts on an icon scroll the view; it is added
                // once per icon.
                if (icon.GetComponent<UIDragScrollView>() == null)
                {
                    icon.AddComponent<UIDragScrollView>();
                }

                icon.gameObject.SetActive(true);
                icon.SetSize( 90,  90, false);
                // A long press on the icon shows its tips.
                UIUtil.UpdateIconShow(icon, info.id, info.type, (long)info.count, false,  icon.gameObject,
                    TipsTriggerType.LongPress,  2);
                icon.SetGetNum((long)info.count);
            }
            var list = iconList.GetList();
            for (int i = reward.Count; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].gameObject.SetActive(false);
                }
            }
            // Repositions after icons are toggled so hidden ones leave no gaps, then scrolls back
            // to the start.
            grid.Reposition();
            sv.ResetPosition();
        }
        void Refresh()
        {
            // Step 0 means not yet bought, so only the buy button shows; any positive step shows
            // the receive sign and, if present, the activated label.
            _buyBtn.SetActive(activityInfo.step == 0);
            _receiveSign.SetActive(activityInfo.step > 0);
            if (_activitedLabel != null)
            {
                _activitedLabel.gameObject.SetActive(activityInfo.step > 0);
            }
            // Remaining days are total days minus step: 30 total at step 5 shows 25.
            var receive = GetTotalDay() - activityInfo.step;
            _receiveLabel.text = string.Format(LangDefined.GetText("剩余{0}天"), receive);

            // Called last because OnTime may hide the receive sign that the lines above just
            // showed.
            OnTime();
        }
        

        void OnTime()
        {
            if (activityInfo != null)
            {
                // Layouts with an active EndLabel replace the receive sign with the time label,
                // which shows the remaining reward days (clamped at 0) after purchase and the join
                // countdown before it.
                if (_endLabel!=null && _endLabel.gameObject.activeInHierarchy)
                {
                    _receiveSign.SetActive(false);
                    if (activityInfo.step > 0)
                    {
                        var left = GetTotalDay()- activityInfo.step;
                        if (left < 0)
                        {
                            left = 0;
                        }
                        _timeLabel.text = string.Format(LangDefined.GetText("{0}天"), left);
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
        void RefreshTime()
        {
            if (HotActivityCardDayHandler.IsCanJoin(activityInfo))
            {
                // Either extreme of endTime marks an activity with no end, shown as a fixed text
                // with no countdown.
                if (activityInfo.endTime == DateTime.MinValue || activityInfo.endTime == DateTime.MaxValue)
                {
                    _timeLabel.text = LangDefined.GetText("永久");
                    return;
                }

                // Whole seconds left until the last join time, measured on the server's local
                // clock and passed to TimeUtil for display.
                long offset = (long) (HotActivityCardDayHandler.LastJoinTime(activityInfo) -
                              TimeManager.GetServerLocalDateTime()).TotalSeconds;
                _timeLabel.text = TimeUtil.GetFullOffsetString(offset);
            }
            else
            {
                _timeLabel.text = LangDefined.GetText("已结束");
            }
        }

        int GetTotalDay()
        {
            // Defaults to the number of child definitions; a "totalDay" entry on the first child
            // that parses to a positive number overrides it. Example: 30 children and "365" give
            // 365, while "0" keeps 30. Any exception, such as a failed cast or parse, is swallowed
            // and the current value is kept.
            var days = activityInfo.definition.childList.Count;
            try
            {
                string daystr;
                if (((ActivityCardDayDefinition)activityInfo.definition.childList[0]).passHotData.TryGetValue("totalDay",out daystr))
                {
                    var num = daystr.ToInt32();
                    if (num > 0)
                    {
                        days = num;
                    }
                }
            }
            catch
            {
            }
            return days;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Undoes the subscriptions made in OnEnable and the tick added in Init, then lets both
            // icon caches handle disabling.
            UIEventListener.Get(_buyBtn).onClick -= OnClickBuy;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnStateChange -= OnStateChange;
            Tick.RemoveSecondsInvoke(OnTime);
            ActivityManager.OnServicePushActivityChange -= OnPushActivityChange;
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
        void OnPushActivityChange(uint id , bool flag)
        {
            if (activityInfo.id == id)
            {
                Refresh();
            }
        }

        void OnGetActivityListInfo()
        {
            Refresh();
        }

        void OnJoinActivityEvent(uint id, uint step,string type,int? param)
        {
            if (id == activityInfo.id)
            {
                Refresh();
                var def = activityInfo.definition.childList[0] as ActivityCardDayDefinition;
                if (def.awardId > 0)
                {
                    // This payment call follows the join event for this activity; the join itself
                    // is requested by OnClickBuy.
                    ChannelManager.PaySend(def.awardId);
                }
            }
        }

        void OnStateChange(uint id,string type)
        {
            if (id == activityInfo.id)
            {
                Refresh();
            }
        }

        void OnClickBuy(GameObject go)
        {
            // The checks run in order, and the first failure shows a tip and stops: already
            // active, purchase limit, join window, then the two prerequisite awards.
            if (activityInfo.step > 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经是激活状态"));
                return;
            }
            var def = activityInfo.definition.childList[0] as ActivityCardDayDefinition;
            if (def.awardId > 0)
            {
                bool isForever;
                int times = AwardManager.GetAwardIsLimit(def.awardId, out isForever);
                int count = AwardManager.GetTimes(def.awardId);
                // Only a permanent limit blocks here: with 1 allowed and 1 used, times <= count
                // stops the purchase, while a non-permanent limit does not.
                if (isForever && times <= count)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                    return;
                }
            }

            if (!IsCanJoin())
            {
                // The tip names the card's total days as the time that must remain before the
                // activity ends.
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("距离活动结束不足{0}天,无法购买"),GetTotalDay()));
                return;
            }

            // A card whose prerequisite is award 802 or 801 can be bought only while the server
            // time has not passed that award's last alter date.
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
            // Sends the join request with the card's sub id; the panel refreshes when
            // OnJoinActivityEvent fires for this activity.
            ActivityManager.ReqJoinActivity(activityInfo.id, def.subId);
        }

        bool IsCanJoin()
        {
            return HotActivityCardDayHandler.IsCanJoin(activityInfo);
        }

        public override void Start()
        {
        }
    }
}
