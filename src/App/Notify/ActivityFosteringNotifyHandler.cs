/*
 * Refreshes notify state for a fostering activity. Init subscribes to the fostering handler's
 * update-push and target-reach events, and both dispatch with id 0. Destroy unsubscribes them.
 * Whatever the lookup in GetCountById finds, the count it returns is 0.
 */
using Dalnoro.App.Activity;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ActivityFosteringNotifyHandler : ActivityNotifyHandle
    {
        public ActivityFosteringNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            // Removing the handlers before adding them keeps a repeated Init from registering them
            // twice.
            HotfixActivityManager.activityFosteringHandler.OnUpdatePush -= OnUpdatePush;  
            HotfixActivityManager.activityFosteringHandler.OnTargetReach -= OnTargetReach;
            HotfixActivityManager.activityFosteringHandler.OnUpdatePush += OnUpdatePush;
            HotfixActivityManager.activityFosteringHandler.OnTargetReach += OnTargetReach;
        }

        void OnUpdatePush(ActivityInfo obj)
        {
            DispatchNotifyWithId(0);
        }

        void OnTargetReach(PilePrizeInfo obj)
        {
            DispatchNotifyWithId(0);
        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixActivityManager.activityFosteringHandler.OnUpdatePush -= OnUpdatePush;
            HotfixActivityManager.activityFosteringHandler.OnTargetReach -= OnTargetReach;
        }

        public override int GetCountById(object id)
        {
            var info = ActivityManager.GetActivityInfo( GetUint(id));
            if (info != null)
            { 
                ActivityManager.GetActivityOpenState(info);
            }
            return 0;
        }
    }
}
