/*
 * Shows a red point for an open server-wide pile-prize activity when a shared progress value
 * reaches an unclaimed step target. Init replaces each subscription by removing and then adding
 * it, and Destroy removes them. The arrival of public info and award claims of type severPilePrize
 * dispatch with the activity id, while a list refresh dispatches with 0. GetCountById reads
 * progress from the public info held by the hotfix handler.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ActivitySeverPilePrizeNotifyHandler : ActivityNotifyHandle
    {
        public ActivitySeverPilePrizeNotifyHandler(int type)
            : base(type)
        {

        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.activitySeverPilePrizeHandler.OnGetActivityPublicInfo -= OnGetActivityPublicInfo;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotfixActivityManager.activitySeverPilePrizeHandler.OnGetActivityPublicInfo += OnGetActivityPublicInfo;
        }

        private void OnGetActivityPublicInfo(uint obj)
        {
            // The argument is used directly as the id of the activity to refresh.
            DispatchNotifyWithId(obj);
        }

        private void OnGetActivityAwardEvent(uint id, uint arg2, string type)
        {
            if (type == "severPilePrize")
                DispatchNotifyWithId(id);
        }

        private void OnGetActivityListInfo()
        {
            DispatchNotifyWithId(0);
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.activitySeverPilePrizeHandler.OnGetActivityPublicInfo -= OnGetActivityPublicInfo;
        }

        public override int GetCountById(object id)
        {
            ActivityInfo ai = ActivityManager.GetActivityInfo(GetUint(id));
            if (ai == null)
                return 0;
            if ((HotfixActivityOpenState)ActivityManager.GetActivityOpenState(ai) == HotfixActivityOpenState.open)
            {
                // info is null until the public info arrives; nothing can be counted before then.
                ActivitySeverPilePrizeInfo info = HotfixActivityManager.activitySeverPilePrizeHandler.GetInfo(ai.id);
                if (info == null)
                    return 0;
                // Each child is read as a server pile-prize definition; the first unclaimed one
                // whose target is met returns 1.
                for (int i = 0; i < ai.definition.childList.Count; i++)
                {
                    ActivitySeverPilePrizeDefinition definition = ai.definition.childList[i] as ActivitySeverPilePrizeDefinition;
                    if (!ActivityManager.IsGetAwardOver(ai, definition))
                    {
                        long curValue;
                        // A subId missing from stepDict leaves curValue at 0, so that step
                        // qualifies only if its maxStep is 0 or below.
                        info.stepDict.TryGetValue(definition.subId, out curValue);
                        // The target is inclusive: with maxStep 100, a current value of 100
                        // already lights the point.
                        if (curValue >= definition.maxStep)
                            return 1;
                    }
                }
            }
            return 0;
        }

    }

}
