/*
 * Computes a 0-or-1 notify count for daily-shop activities and refreshes it on activity and shop
 * events. It derives from MultiNotifyHandle and brings its own GetUint. Init subscribes to four
 * ActivityManager events, each filtered to the DailyShop type, and to the shop handler's step
 * update, which dispatches with id 0. GetCountById, for an open activity, returns 1 when a
 * day-free award is unclaimed or a pile award's step threshold has been reached and not claimed in
 * the current loop.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ActivityDailyShopNotifyHandler : MultiNotifyHandle
    {
        public ActivityDailyShopNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnActivityStateOver += OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnJoinActivityEvent += OnJoninActivityEvent;
            HotfixActivityManager.activityDailyShopHandler.OnDailyShopStepUpdate += OnDailyShopStepUpdate;
        }

        void OnJoninActivityEvent(uint id, uint subId, string type, int? param)
        {
            if (type == HotfixActivityType.DailyShop)
            {
                DispatchNotifyWithId(id);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnJoinActivityEvent -= OnJoninActivityEvent;
            HotfixActivityManager.activityDailyShopHandler.OnDailyShopStepUpdate -= OnDailyShopStepUpdate;
        }

        void OnDailyShopStepUpdate(uint obj)
        {
            DispatchNotifyWithId(0);
        }

        void OnStateChange(uint arg1, string type)
        {
            if (type == HotfixActivityType.DailyShop)
            {
                DispatchNotifyWithId(arg1);
            }
        }
        void OnGetActivityAwardEvent(uint arg1, uint arg2, string type)
        {
            if (type == HotfixActivityType.DailyShop)
            {
                DispatchNotifyWithId(arg1);
            }
        }

        void OnActivityStateOver(ActivityInfo info)
        {
            if (info != null)
            {
                if (info.definition.type == HotfixActivityType.DailyShop)
                {
                    DispatchNotifyWithId(info.id);
                }
            }
        }

        /// <summary>
        /// Converts through ToString and uint.TryParse, so a null id or text that is not an
        /// unsigned integer both give 0.
        /// </summary>
        uint GetUint(object id)
        {
            if (id == null)
            {
                return 0;
            }
            uint nowId = 0;
            uint.TryParse(id.ToString(), out nowId);
            return nowId;
        }

        public override int GetCountById(object id)
        {
            var info = ActivityManager.GetActivityInfo(GetUint(id));
            if (info == null)
            {
                return 0;
            }
            var state = ActivityManager.GetActivityOpenState(info);
            if (state == ActivityOpenState.Open)
            {
                var child = info.definition.childList;
                var dailyShopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(info);
                // The current loop number offsets every pile award's threshold below.
                int loop = dailyShopInfo.loop;
                for (int i = 0; i < child.Count; i++)
                {
                    var def = child[i] as ActivityDailyShopDefinition;
                    if (def.type == ActivityDailyShopHandler.DayFreeAward)
                    {
                        if (!ActivityManager.IsGetAwardOver(def))
                        {
                            return 1;
                        }
                    }
                    else
                    if (def.type == ActivityDailyShopHandler.PileAward)
                    {
                        // The threshold grows by maxDay each loop. For example, def.day 3, loop 1
                        // and maxDay 7 give 3 + 1*7 = 10, so the award counts once info.step
                        // reaches 10.
                        long step = def.day + loop * dailyShopInfo.maxDay;
                        if (info.step >= step)
                        {
                            // Claim state is checked for this loop only, so a pile award claimed
                            // in an earlier loop can count again.
                            if (!dailyShopInfo.IsGeted(def, loop))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            return 0;
        }
    }
}
