/*
 * Computes a single 0-or-1 count for the novice activity, where the handler's own type value
 * selects which group of entries it covers. Novice state changes, novice activity-end and award
 * events, list refreshes, and the novice handler's target-reached and reward-reached events all
 * call DispatchNotify with no id. GetCount runs only while the novice activity is in the Doing
 * state. It returns 1 at the first entry of the day list whose reward is collectable.
 */
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.Quest;

namespace Dalnoro.App.Notify
{
    public class ActivityNoviceSevenNotifyHandler : BaseNotifyHandle
    {
        public ActivityNoviceSevenNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();

            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnActivityStateOver += OnActivityStateOver;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            
            ActivityManager.activityNoviceHandler.OnTargetReach += OnTargetReach;
            // The reward-reached event reuses OnTargetReach, since both need only a refresh when
            // they carry an entry.
            ActivityManager.activityNoviceHandler.OnGetReach += OnTargetReach;
        }
        public override void Destroy()
        {
            base.Destroy();

            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;

            ActivityManager.activityNoviceHandler.OnTargetReach -= OnTargetReach;
            ActivityManager.activityNoviceHandler.OnGetReach -= OnTargetReach;
        }

        void OnStateChange(uint id, string type)
        {
            if (type == "novice")
            {
                DispatchNotify();
            }
        }
        /// <summary>
        /// A null entry is ignored.
        /// </summary>
        void OnTargetReach(NoviceInfo info)
        {
            if(info != null)
            {
                DispatchNotify();
            }
        }

        private void OnActivityStateOver(ActivityInfo info)
        {
            if (info != null)
            {
                if (info.definition.type == "novice")
                {
                    DispatchNotify();
                }
            }
        }
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (type == "novice")
            {
                DispatchNotify();
            }
        }

        private void OnGetActivityListInfo()
        {
            DispatchNotify();
        }

        /// <summary>
        /// Entries with a non-zero activityType are matched against the handler type: 10031 takes
        /// activityType 1, 10033 takes 2, 10034 takes 3 and 10035 takes 5. Any other handler type
        /// matches none of them.
        /// </summary>
        public override int GetCount()
        {
            var info = ActivityManager.GetActivityInfoByteType("novice", true);
            if (info == null)
            {
                return 0;
            }
            if (ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Doing)
            {

                var dayList = ActivityManager.activityNoviceHandler.GetListByDay(info);
                if (dayList != null && dayList.Count > 0)
                {
                    for (int i = 0, length = dayList.Count; i < length; i++)
                    {
                        var unit = dayList[i];

                        if(unit.Definition.activityType != 0)
                        {
                            var isthisType = false;
                            if (type == 10031)
                            {
                                if(unit.Definition.activityType == 1)
                                {
                                    isthisType = true;
                                }
                            }else if (type == 10033)
                            {
                                if (unit.Definition.activityType == 2)
                                {
                                    isthisType = true;
                                }
                            }
                            else if (type == 10034)
                            {
                                if (unit.Definition.activityType == 3)
                                {
                                    isthisType = true;
                                }
                            }
                            else if (type == 10035)
                            {
                                if (unit.Definition.activityType == 5)
                                {
                                    isthisType = true;
                                }
                            }
                            if (isthisType)
                            {
                                if(isCanReward(unit,info)==1){
                                    return 1;
                                }
                            }
                        }else if(type == 10032 || type == 10031)
                        {
                            // Entries with activityType 0 count only for handler types 10032 and
                            // 10031, and only when extraShow is 3. Type 10031 therefore covers
                            // both its typed entries and these.
                            if(unit.Definition.extraShow == 3)
                            {
                                if (isCanReward(unit, info) == 1)
                                {
                                    return 1;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when the activity is not in Doing, its day list is null or empty, or no
            // matching entry is collectable.
            return 0;
        }

        /// <summary>
        /// An entry with extraShow 3 is collectable when it is not fully collected and the novice
        /// handler confirms the needed score for its id. Any other entry is collectable when it is
        /// marked CanGetAward and its day is not later than the activity's current step; a day-3
        /// entry at step 2 gives 0.
        /// </summary>
        private int isCanReward(NoviceInfo noviceInfo,ActivityInfo info)
        {
          
            if (noviceInfo.Definition.extraShow == 3)
            {
                if (!ActivityManager.IsGetAwardOver(noviceInfo.Definition) && ActivityManager.activityNoviceHandler.IsGetAward(noviceInfo.Definition.id, noviceInfo.Definition.needScore))
                {
                    return 1;
                }
            }
            else
            {
                if (noviceInfo.CanGetAward && noviceInfo.Definition.day <= info.step)
                {
                    return 1;
                }
            }
            return 0;
        }

    }
}
