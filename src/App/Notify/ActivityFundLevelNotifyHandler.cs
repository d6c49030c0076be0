/*
 * Computes a 0-or-1 dot count for fund-level activities, keyed by activity id. It pushes a refresh
 * for that id when the activity state changes, when a fund-level award is claimed, or when a
 * day-pile payment event reports an id. Init subscribes to those three events and Destroy removes
 * the same three, so the two must run in pairs. GetCountById scans the activity's child entries
 * and returns 1 at the first one that is unfinished, unlocked by the user's level and passes the
 * type check; otherwise it returns 0.
 */
using Dalnoro.App.Notify;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.App.User;
using Dalnoro.Defined;
namespace Dalnoro.App.Notify
{

    public class ActivityFundLevelNotifyHandler : MultiNotifyHandle
    {

        public ActivityFundLevelNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotfixActivityManager.activityDayPilePayHandler.OnPay += OnPayAmountEvent;
        }
        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.activityDayPilePayHandler.OnPay -= OnPayAmountEvent;
        }

        /// <summary>
        /// A zero argument is ignored, so a payment event refreshes only when it carries a non-zero
        /// id.
        /// </summary>
        private void OnPayAmountEvent(uint obj)
        {
            if (obj != 0)
            {
                DispatchNotifyWithId(obj);
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint arg2, string type)
        {
            if (type == "fundLevel" && id != 0)
            {
                DispatchNotifyWithId(id);
            }
        }

        private void OnStateChange(uint id, string type)
        {
            if (type == "fundLevel" && id != 0)
            {
                DispatchNotifyWithId(id);
            }
        }
        /// <summary>
        /// Accepts any boxed value by parsing its string form, so a boxed uint 42 and the string
        /// "42" both give 42. Null or unparsable input yields 0, which GetCountById treats as no
        /// activity.
        /// </summary>
        private uint GetUint(object id)
        {
            if (id == null) return 0;
            uint result = 0;
            System.UInt32.TryParse(id.ToString(), out result);
            return result;
        }
        public override int GetCountById(object id)
        {
            var groupId = GetUint(id);
            if (groupId == 0)
            {
                return 0;
            }
            var info = ActivityManager.GetActivityInfo(groupId);
            if (info != null && info.definition != null
                && info.definition.childList != null)
            {
                // Only an activity in the Doing state can show a dot; any other state falls
                // through to 0.
                if (ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Doing)
                {
                    var isJoin = ActivityManager.activityFundLevelHandler.IsJoin(info);
                    for (int i = 0; i < info.definition.childList.Count; i++)
                    {
                        var child = info.definition.childList[i] as ActivityFundLevelDefinition;
                        // An entry counts as finished if either the hotfix handler marks its
                        // sub-entry done or its award is already fully collected.
                        var isFinished = HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, child.id, child.subId) || ActivityManager.IsGetAwardOver(info, child);
                        // Entries with awarId 0 need only be unfinished and unlocked by level.
                        // Entries that have an award must also pass the pass-data type check
                        // below.
                        if (child.awarId == 0)
                        {
                            if (!isFinished)
                            {
                                if (child.level <= UserManager.level)
                                {
                                    return 1;
                                }
                            }
                        }
                        else
                        {
                            if (!isFinished)
                            {
                                if (child.level <= UserManager.level)
                                {
                                    string st = null;
                                    child.passHotData.TryGetValue("type", out st);
                                    // A missing or empty type, or type "2", makes the entry
                                    // claimable by everyone. Type "1" needs the player to have
                                    // joined, and any other value never counts.
                                    if (st == "2" || string.IsNullOrEmpty(st))
                                    {
                                        return 1;
                                    }
                                    else if (st == "1")
                                    {
                                        if (isJoin)
                                        {
                                            return 1;
                                        }
                                    }

                                }
                            }

                        }
                    }
                }
            }
            return 0;
        }
    }
}
