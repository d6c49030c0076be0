/*
 * Drives the red-point count for the novice activity. Init subscribes to activity-manager and
 * novice-handler events, and Destroy removes the same handlers. Each relevant event calls
 * DispatchNotify so the count is read again. GetCount looks up the novice activity by type,
 * requires it to be open, then asks IsRedPoint whether any cached novice entry has a claimable
 * award. Events carrying a type string are filtered on it, so only novice changes trigger a
 * refresh from them.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    internal class ActivityNoviceSubNotifyHandler : BaseNotifyHandle
    {
        public ActivityNoviceSubNotifyHandler(int type)
            : base(type, 0)
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            // Each removal matches a subscription made in Init; a handler left attached would keep
            // dispatching after this handler is destroyed.
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            // Both novice-handler events share OnTargetReach, so each one has to be removed
            // separately.
            ActivityManager.activityNoviceHandler.OnTargetReach -= OnTargetReach;
            ActivityManager.activityNoviceHandler.OnGetReach -= OnTargetReach;
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void Init()
        {
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnActivityStateOver += OnActivityStateOver;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.activityNoviceHandler.OnTargetReach += OnTargetReach;
            ActivityManager.activityNoviceHandler.OnGetReach += OnTargetReach;
        }
        void OnStateChange(uint id, string type)
        {
            if (type == "novice")
            {
                DispatchNotify();
            }
        }

        void OnTargetReach(NoviceInfo info)
        {
            if (info != null)
                DispatchNotify();
        }

        void OnActivityStateOver(ActivityInfo info)
        {
            if (info != null && info.definition.type == "novice")
                DispatchNotify();
        }

        void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (type == "novice")
                DispatchNotify();
        }

        void OnGetActivityListInfo()
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            // At most 1 is returned, so the count acts as a flag, not as the number of claimable
            // entries.
            ActivityInfo info = ActivityManager.GetActivityInfoByteType("novice", true);
            if (info == null) return 0;
            if ((HotfixActivityOpenState)ActivityManager.GetActivityOpenState(info) == HotfixActivityOpenState.open)
            {
                if (IsRedPoint(info))
                    return 1;
            }
            return 0;
        }

        public bool IsRedPoint(ActivityInfo info)
        {
            try
            {
                //检测是否存在可领取的奖励
                List<NoviceInfo> CacheNoviceList = new List<NoviceInfo>();
                // An activity id with no cached novice list counts as nothing to claim.
                if (ActivityManager.activityNoviceHandler.noviceDict.TryGetValue(info.id, out CacheNoviceList))
                {
                    // An entry qualifies when it is claimable, its day has been reached and its
                    // type is neither seven nor noviceNewCommonQuest; with step 3, a claimable
                    // day-2 entry lights the point and a day-4 one does not.
                    return CacheNoviceList.Exists(x => x.CanGetAward && (long)x.Definition.day <= info.step &&
                    x.Definition.type != Enums.ModuleFuctionType.seven && x.Definition.type != Enums.ModuleFuctionType.noviceNewCommonQuest);
                }
                else
                    return false;
            }
            catch { }
            // Any exception thrown during the lookup also ends here, so a failure reads as no red
            // point.
            return false;
        }
    }
}
