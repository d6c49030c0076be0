/*
 * Shows a dot on a hero-model activity while it is running and the periphery handler reports its
 * condition award as claimable. A refresh goes out as id 0 when a periphery condition completes or
 * a hero-model award is claimed. Init removes each handler before adding it, and Destroy removes
 * them before calling the base.
 */
using Dalnoro.App.Notify;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
namespace Dalnoro.App.Notify
{
    public class ActivityHeroModelNotifyHandler : ActivityNotifyHandle
    {
        public ActivityHeroModelNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete -= RefreshRedPoint;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;

            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete += RefreshRedPoint;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        public override void Destroy()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete -= RefreshRedPoint;
            base.Destroy();

        }

        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string type)
        {
            if (type == HotfixActivityType.HeroModel)
            {
                Dispatch();
            }
        }
        private void RefreshRedPoint()
        {
            this.Dispatch();
        }

        private void Dispatch()
        {
            this.DispatchNotifyWithId(0);
        }

        public override int GetCountById(object id)
        {
            var activityId = GetUint(id);
            if (activityId == 0)
            {
                return 0;
            }
            var info = ActivityManager.GetActivityInfo(activityId);
            if (info == null)
            {
                return 0;
            }
            // Any state other than Doing gives 0 before the condition lookup.
            if (ActivityManager.GetActivityOpenState(info) != ActivityOpenState.Doing)
            {
                return 0;
            }

            // CanGetAward alone decides the result for the condition record found by this activity
            // id.
            var conditionInfo = HotfixActivityManager.activityPeripheryHandler.GetByActivityId(activityId);
            if(HotfixActivityManager.activityPeripheryHandler.CanGetAward(conditionInfo))
                return 1;

            return 0;
        }
    }

}
