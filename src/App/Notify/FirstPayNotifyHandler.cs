/*
 * Tracks the first-purchase pay-prize activity and reports 1 when it has something to show.
 * Activity and payment events call Dispatch, which looks the activity up again and passes its id,
 * or 0, to DispatchNotifyWithId. GetCountById derives the value from the purchase step, the child
 * reward definitions and the calendar days since the purchase completed. Three of the handlers
 * react only when the event's id equals activityId.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Notify
{
    /// <summary>
    /// 通知提示处理器 首冲有奖
    /// </summary>
    public class FirstPayNotifyHandler : ActivityNotifyHandle
	{
        /// <summary>
        /// Set only in Init; it stays 0 if the activity is not found then, so the id-filtered
        /// handlers match only events for id 0 until Init runs again.
        /// </summary>
        private uint activityId = 0u;
        public FirstPayNotifyHandler(int type) : base(type)
        {

        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;

            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;

            ActivityInfo info = GetFirstPay();
            if (info != null)
            {
                activityId = info.id;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnPayAmountEvent -= OnPayAmountEvent;
        }

        private void OnGetActivityAwardEvent(uint id, uint subid, string type)
        {
            if (activityId == id)
            {
                Dispatch();
            }
        }

        private void OnStateChange(uint id, string type)
        {
            if (activityId == id)
            {
                Dispatch();
            }
        }

        /// <summary>
        /// List-wide and payment events carry no matching id, so they dispatch unconditionally.
        /// </summary>
        private void OnActivityStateChange()
        {
            Dispatch();
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (activityId == id)
            {
                Dispatch();
            }
        }

        private void OnGetActivityListInfo()
        {
            Dispatch();
        }

        private void OnPayAmountEvent(int num)
        {
            Dispatch();
        }

        private void Dispatch()
        {
            uint id = 0u;
            ActivityInfo info = GetFirstPay();
            if (info != null)
            {
                id = info.id;
            }
            // When no first-pay activity exists, the dispatch carries id 0.
            DispatchNotifyWithId(id);
        }

        private ActivityInfo GetFirstPay()
        {
            return ActivityManager.GetActivityInfoByteTypeAndSubType("payPrize", "firstPay", true);
        }

        /// <summary>
        /// The id argument is not read; the activity is looked up again here.
        /// </summary>
        public override int GetCountById(object id)
        {
            ActivityInfo info = GetFirstPay();
            if (info == null)
            {
                return 0;
            }
            // An activity with no reward children has nothing to claim, and the payNum check below
            // needs element 0 to exist.
            if (info.definition.childList == null || info.definition.childList.Count == 0)
            {
                return 0;
            }
            //如果没有购买过聚宠仙缘
            if (info.step == 0)
            {
                // Before any purchase, the count is 1 only until the activity has been looked at.
                if (!ActivityManager.GetActivityLook(info))//新开的
                {
                    return 1;
                }
                return 0;
            }
            //如果有购买过聚宠仙缘 但购买的是[每日仙缘]的档位
            if (info.step < ((ActivityPayPrizeDefinition)info.definition.childList[0]).payNum)
            {
                return 0;
            }
            //检查是否有一个奖励还没有领取
            var timeNow = TimeManager.GetServerLocalDateTime();
            var timeStart = HotfixActivityPayPrizeHandler.GetCompleteTime(info.id);
            // Day 1 is the completion day itself. For a purchase completed yesterday, GetDays
            // returns 1, so days is 2 and tiers with a "day" value up to 2 qualify.
            var days = GetDays(timeStart, timeNow) + 1;
            var list = info.definition.childList;
            string s = "";
            for (int j = 0; j < list.Count; j++)
            {
                ActivityPayPrizeDefinition def = (ActivityPayPrizeDefinition)list[j];
                if (!def.passHotData.TryGetValue("day", out s))
                {
                    // A tier without a "day" entry counts as day 0, so it is claimable from the
                    // first day; a non-numeric entry makes Convert.ToInt32 throw.
                    s = "0";
                }

                // Returns 1 at the first unlocked tier whose award has not been taken.
                if (System.Convert.ToInt32(s) <= days && !ActivityManager.IsGetAwardOver(info, def)) return 1;
            }
            return 0;
        }

        /// <summary>
        /// 获取天数间隔
        /// </summary>
        private int GetDays(System.DateTime start, System.DateTime end)
        {
            // Dropping the time of day counts calendar boundaries: 23:59 to 00:01 the next day is
            // 1 day, while 00:01 to 23:59 on the same day is 0.
            System.DateTime start1 = new System.DateTime(start.Year, start.Month, start.Day);
            System.DateTime end1 = new System.DateTime(end.Year, end.Month, end.Day);
            //获取天数（间隔天数）
            return (end1 - start1).Days;
        }


    }
}
