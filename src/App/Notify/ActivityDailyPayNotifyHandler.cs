/*
 * Tracks the single DailyPay activity and computes whether it has an award to collect. Init
 * subscribes to six ActivityManager events and caches the current DailyPay id in activityId.
 * Id-carrying events refresh only when their id matches that cached value. Events without an id
 * always refresh. Each refresh calls Dispatch, which looks up DailyPay again and dispatches with
 * its id, or 0 if none is found. GetCountById ignores its argument and always evaluates the
 * current DailyPay activity.
 */
using Dalnoro.App.Activity;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ActivityDailyPayNotifyHandler : ActivityNotifyHandle
    {
        public ActivityDailyPayNotifyHandler(int type) : base(type)
        {
        }

        /// <summary>
        /// Set once in Init. If no DailyPay activity exists at that point it stays 0, and only
        /// events carrying id 0 match it.
        /// </summary>
        private uint activityId;

        public override void Init()
        {
            base.Init();
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;
            ActivityInfo info = GetDailyPay();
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
        void Dispatch()
        {
            // Defaults to 0 so a refresh is still dispatched when no DailyPay activity is found.
            uint id = 0;
            var info = GetDailyPay();
            if (info != null)
            {
                id = info.id;
            }
            DispatchNotifyWithId(id);
        }

        private ActivityInfo GetDailyPay()
        {
            return ActivityManager.GetActivityInfoByteType(HotfixActivityType.DailyPay, true);
        }

        /// <summary>
        /// The id argument is not read; the result always reflects whichever activity GetDailyPay
        /// returns now.
        /// </summary>
        public override int GetCountById(object id)
        {
            var info = GetDailyPay();
            if (info == null)
            {
                return 0;
            }
            // A DailyPay activity without child definitions counts as 0 before the handler is
            // asked about awards.
            if (info.definition.childList == null || info.definition.childList.Count == 0)
            {
                return 0;
            }
            if (HotfixActivityManager.activityDailyPayHandler.HasAward(info))
            {
                return 1;
            }
            return 0;
        }
    }
}
