/*
 * Produces the notify count for the lottery activity. Init subscribes to four events and Destroy
 * removes the same four handlers. List-info and liveness changes re-dispatch with id 0, while
 * lottery public-info and join events re-dispatch with that activity's id. GetCountById answers 1
 * only when the activity is open, its first child definition is a lottery definition whose
 * threshold the player's liveness reaches, and the player has neither joined nor been awarded.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Hotfix.src.Dalnoro.App.Notify
{
    /// <summary>
    /// 摇摇乐活动提示
    /// </summary>
    public class ActivityLotteryNotifyHandler : ActivityNotifyHandle
    {
        public ActivityLotteryNotifyHandler(int type) : base(type)
        {

        }

        public override void Init()
        {
            base.Init();
            // Removing each handler before adding it keeps a repeated Init from registering the
            // same handler twice, which would dispatch twice per event.
            HotfixActivityManager.activityLotteryHandler.OnGetActivityPublicInfo -= OnGetActivityPublicInfo;
            HotfixActivityManager.activityLotteryHandler.OnJoinLottery -= OnJoinLottery;
            HotQuestManager.OnLivenessAdd -= OnLivenessAdd;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;

            HotfixActivityManager.activityLotteryHandler.OnGetActivityPublicInfo += OnGetActivityPublicInfo;
            HotfixActivityManager.activityLotteryHandler.OnJoinLottery += OnJoinLottery;
            HotQuestManager.OnLivenessAdd += OnLivenessAdd;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }

        private void OnGetActivityListInfo()
        {
            DispatchNotifyWithId(0);
        }

        /// <summary>
        /// The liveness amount is ignored; any gain can change whether the threshold is reached, so
        /// a general refresh with id 0 is dispatched.
        /// </summary>
        private void OnLivenessAdd(int obj)
        {
            DispatchNotifyWithId(0);
        }

        private void OnGetActivityPublicInfo(uint id)
        {
            DispatchNotifyWithId(id);
        }

        private void OnJoinLottery(uint id)
        {
            DispatchNotifyWithId(id);
        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixActivityManager.activityLotteryHandler.OnGetActivityPublicInfo -= OnGetActivityPublicInfo;
            HotfixActivityManager.activityLotteryHandler.OnJoinLottery -= OnJoinLottery;
            HotQuestManager.OnLivenessAdd -= OnLivenessAdd;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }

        /// <summary>
        /// Returns 0 or 1. Example: with getSelectChance 60 and liveness 50, the liveness check
        /// returns 0 even for an open activity the player has not joined.
        /// </summary>
        public override int GetCountById(object id)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(GetUint(id));
            if (info == null || ActivityManager.GetActivityOpenState(info) != ActivityOpenState.OPEN || info.definition.childList.Count == 0) return 0;
            ActivityLotteryDefinition lotteryDefinition = info.definition.childList[0] as ActivityLotteryDefinition;

            // A missing or non-lottery first child returns 0, as does liveness below
            // getSelectChance.
            if (lotteryDefinition == null || lotteryDefinition.getSelectChance > global::Dalnoro.App.Quest.QuestManager.liveness) return 0;

            ActivityLotteryInfo lotteryInfo = HotfixActivityManager.activityLotteryHandler.GetLotteryInfo(info);
            if (lotteryInfo != null && !lotteryInfo.isJoin && !lotteryInfo.isAwarded) return 1;
            return 0;
        }
    }
}
