/*
 * Shows a red point for an open pile-prize activity when one of its prize entries can be claimed.
 * Init removes and then re-adds each handler, so calling it twice still leaves one subscription;
 * Destroy removes them. Every event dispatches with id 0, except award claims of other types,
 * which are ignored. GetCountById then evaluates the concrete activity id it is asked about.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;

namespace Dalnoro.App.Notify
{
    public class ActivityPilePrizeSolitaryNotifyHandler : ActivityNotifyHandle
    {
        public ActivityPilePrizeSolitaryNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            // Unsubscribing before subscribing keeps a repeated Init from attaching the same
            // handler twice.
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetReach -= OnTargetReach;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetReach += OnTargetReach;
        }

        private void OnTargetReach(PilePrizeInfo obj)
        {
            DispatchNotifyWithId(0);
        }
        private void OnServicePushActivityChange(uint arg1, bool arg2)
        {
            DispatchNotifyWithId(0);
        }

        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string type)
        {
            if (type == "pilePrize")
                DispatchNotifyWithId(0);
        }

        private void OnGetActivityListInfo()
        {
            DispatchNotifyWithId(0);
        }
        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetReach -= OnTargetReach;
        }

        public override int GetCountById(object id)
        {
            // A converted id of 0 skips every check and returns 0.
            uint activityId = GetUint(id);
            if (activityId > 0)
            {
                ActivityInfo mainActivityInfo = ActivityManager.GetActivityInfo(activityId);
                // Visibility is checked with IsShowActivity, and the activity must itself be of
                // type pilePrize.
                if (mainActivityInfo != null && mainActivityInfo.definition.type == "pilePrize" &&
                (Enums.HotfixActivityOpenState)ActivityManager.IsShowActivity(mainActivityInfo) == Enums.HotfixActivityOpenState.open)//当前打开的单笔充值活动，如果可领取的不为0.就显示红点
                {
                    List<PilePrizeInfo> prizeList = ActivityManager.activityPilePrizeHandler.GetListById(mainActivityInfo);
                    if (prizeList != null && prizeList.Count > 0)
                    {
                        //当前活动所产生的所有活动
                        for (int j = 0; j < prizeList.Count; j++)
                        {
                            // An entry counts only if it has a definition, is not delivered by
                            // mail, is claimable and has not yet been fully claimed. The first
                            // such entry returns 1, so the result is a flag.
                            PilePrizeInfo relationPPInfo = prizeList[j];
                            //这一笔活动
                            if (relationPPInfo != null && relationPPInfo.Definition != null && !relationPPInfo.Definition.isMail && relationPPInfo.CanGetAward &&
                                !ActivityManager.IsGetAwardOver(mainActivityInfo, relationPPInfo.Definition))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            // Reached when the id is 0, the activity is missing, hidden or of another type, or no
            // entry qualifies.
            return 0;
        }
    }
}
