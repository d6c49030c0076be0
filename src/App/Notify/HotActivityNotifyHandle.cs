/*
 * Red-dot handlers for several activities and for the Ancient Wars feature, all built on the
 * notify handle base classes. Each Init subscribes to the manager events that can change the
 * answer, each event calls DispatchNotify or DispatchNotifyWithId so the base recomputes, and
 * Destroy unsubscribes. The activity handlers work per instance id through GetCountById, which
 * turns the id object into a uint. The week-card, always-on and Ancient Wars handlers use a single
 * GetCount. Every count here is a yes/no flag: the first satisfied condition returns 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Activity;

namespace Dalnoro.App.Notify
{
    // 活动
    public class ActivitySmallGameNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// Tracks small-game activities per instance id. State changes dispatch id 0, while pushes
        /// and joins of this type dispatch the specific activity id.
        /// </summary>
        public ActivitySmallGameNotifyHandler(int type) : base(type) { }
        public override void Init()
        {
            base.Init();
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }
        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }
        private void OnActivityStateChange()
        {
            // The state-change event carries no activity id, so 0 is passed. GetCountById treats
            // an id of 0 as no instance and returns 0 for it.
            DispatchNotifyWithId(0);
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            var activityInfo = ActivityManager.GetActivityInfo(id);
            // A null info ends the check. Pushes for other activity types are ignored, and only
            // activities whose definition type is SmallGame trigger a per-id dispatch.
            if (activityInfo != null
                && activityInfo.definition.type == HotfixActivityType.SmallGame)
            {
                DispatchNotifyWithId(id);
            }
        }

        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
            if (type == HotfixActivityType.SmallGame)
            {
                DispatchNotifyWithId(id);
            }
        }
        public override int GetCountById(object id)
        {
            // A zero result means no usable instance and falls through to return 0.
            uint instanceId = GetUint(id);
            if (instanceId > 0)
            {
                var smallGame = HotfixActivityManager.activitySmallGameHandler.GetSmallGameData(instanceId);
                if (smallGame != null &&
                    ActivityManager.IsShowActivity(smallGame.info) == ActivityShowState.Show)
                {
                    // The dot stays while plays remain. With count 3 and countMax 3 the result is
                    // 0; with count 2 and countMax 3 it is 1.
                    if (smallGame.count >= smallGame.countMax)
                    {
                        return 0;
                    }

                    return 1;
                }
            }
            return 0;
        }
    }

    class ActivityTimeLimitBossNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// Per-instance red dot for time-limited boss activities. It is redispatched on joins of
        /// that type and on pile-prize award claims tied to a boss activity.
        /// </summary>
        public ActivityTimeLimitBossNotifyHandler(int type) : base(type) { }
        public override void Init()
        {
            base.Init();
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.OnGetActivityAwardEvent += OnGetAwardEvent;
        }
        /// <summary>
        /// An award from a pile-prize activity is mapped back to its related boss activity, so the
        /// dispatch uses relationInfo.id rather than the award's own activity id.
        /// </summary>
        private void OnGetAwardEvent(uint activityId, uint subId, string type)
        {
            if (type == "pilePrize")
            {
                var info = ActivityManager.GetActivityInfo(activityId);
                if (info.relationInfo != null && info.relationInfo.definition.type == HotfixActivityType.TimeLimitBoss)
                {
                    DispatchNotifyWithId(info.relationInfo.id);
                }
            }
        }

        private void OnJoinActivity(uint activityId, uint subId, string type, int? arg4)
        {
            if (type == HotfixActivityType.TimeLimitBoss)
            {
                DispatchNotifyWithId(activityId);
            }
        }
        public override void Destroy()
        {
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnGetActivityAwardEvent -= OnGetAwardEvent;
            base.Destroy();
        }
        public override int GetCountById(object id)
        {
            // Checks run in order and the first hit returns 1. First come a pending test award or
            // an unwon test level, checked only for activities using ActivityTimeLimitBossPanel
            // with a nonzero testLevelId. Next come remaining fight attempts, and last any
            // claimable tier in the first related pile-prize activity.
            uint instanceId = GetUint(id);
            ActivityInfo info = ActivityManager.GetActivityInfo(instanceId);
            ActivityTimeLimitBossData data = HotfixActivityManager.activityTimeLimitBossHandler.GetData(instanceId);
            // Without boss data or an activity definition there is nothing to check, so the dot
            // stays off.
            if (data == null || info.definition == null)
            {
                return 0;
            }
            if (info.definition.panelName == "ActivityTimeLimitBossPanel")
            {
                var def = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(instanceId);
                if (def == null)
                {
                    return 0;
                }

                // A testLevelId of 0 means the definition has no test stage, so both test checks
                // are skipped.
                if (def.testLevelId != 0)
                {
                    if (HotfixActivityManager.activityTimeLimitBossHandler.CanGetTestAward(instanceId))
                    {
                        return 1;
                    }

                    // An unwon test keeps the dot on even when no test award is ready to claim.
                    if (!data.testWin)
                    {
                        return 1;
                    }
                }
            }
            if (HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(instanceId) > 0)
            {
                return 1;
            }
            // Only the first related activity id is examined, and only if its type is pilePrize.
            // Any claimable entry in its prize list gives 1.
            if (info.definition.relationIds.Length != 0)
            {
                var relationId = info.definition.relationIds[0];
                var pilePrizeActInfo = ActivityManager.GetActivityInfo(relationId);
                if (pilePrizeActInfo != null && pilePrizeActInfo.definition.type == "pilePrize")
                {
                    var pilePrizeInfoList = ActivityManager.activityPilePrizeHandler.GetListById(pilePrizeActInfo);
                    foreach (var pilePrizeInfo in pilePrizeInfoList)
                    {
                        if (pilePrizeInfo.CanGetAward)
                        {
                            return 1;
                        }
                    }
                }
            }
            return 0;
        }

    }

    public class ActivityTourNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// Per-instance red dot for tour activities, refreshed on tour joins and on the tour
        /// handler's time-left callback.
        /// </summary>
        public ActivityTourNotifyHandler(int type) : base(type) { }
        public override void Init()
        {
            base.Init();
            // Removing before adding keeps exactly one subscription even if Init runs again.
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            HotfixActivityManager.activityTourHandler.OnTimeLeft -= OnTimeLeft;
            HotfixActivityManager.activityTourHandler.OnTimeLeft += OnTimeLeft;
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            HotfixActivityManager.activityTourHandler.OnTimeLeft -= OnTimeLeft;
        }

        private void OnTimeLeft(uint id)
        {
            DispatchNotifyWithId(id);
        }

        private void OnJoinActivityEvent(uint id, uint sudId, string type, int? arg4)
        {
            if (type == HotfixActivityType.Tour)
            {
                DispatchNotifyWithId(id);
            }
        }

        public override int GetCountById(object id)
        {
            uint instanceId = GetUint(id);
            // An id of 0, or one that does not convert, skips straight to returning 0.
            if (instanceId > 0)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(instanceId);
                // Only activities whose open state is Activity can show the dot; any other state
                // returns 0.
                if (info != null &&
                    ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Activity)
                {
                    ActivityTourInfo tourInfo = HotfixActivityManager.activityTourHandler.GetActivityTourInfo(info);
                    // A joinable tour shows the dot at once; otherwise the tour time is checked.
                    if (tourInfo.canGetJoin)
                    {
                        return 1;
                    }
                    else
                    {
                        // The dot also shows when the time from GetTourTime is already past on
                        // server time and remainTime is nonzero. The out parameter always
                        // overwrites the uint.MaxValue start value. Example: tour time 10:00,
                        // server time 10:05 and remainTime 2 gives 1, while remainTime 0 gives 0.
                        System.DateTime curTime = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
                        uint remainTime = uint.MaxValue;
                        System.DateTime lastTime;
                        lastTime = tourInfo.GetTourTime(out remainTime);
                        if (lastTime < curTime && remainTime != 0)
                        {
                            return 1;
                        }
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Treasury red dot on MultiNotifyHandle. Besides treasury joins and award claims, it watches
    /// item count changes, but only for values collected in costList.
    /// </summary>
    public class ActivityTreasuryNotifyHandler : MultiNotifyHandle
    {
        /// <summary>
        /// Cost values gathered by GetCountById when an open treasury shows no dot but reports a
        /// positive cost. Entries are never duplicated, OnCountChange redispatches when a changed
        /// item id matches one, and Destroy clears the list.
        /// </summary>
        public List<uint> costList = new List<uint>();
        public ActivityTreasuryNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            App.Property.ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            App.Property.ItemManager.OnCountChange += OnCountChange;
        }

        /// <summary>
        /// Item changes not in costList are ignored, so nothing reacts to item counts until
        /// GetCountById has recorded a cost.
        /// </summary>
        void OnCountChange(uint id, long arg2)
        {
            if (costList.Contains(id))
            {
                DispatchNotifyWithId(0);
            }
        }

        void OnJoinActivityEvent(uint id, uint subId, string type, int? arg4)
        {
            if (type == HotfixActivityType.Treasury)
            {
                DispatchNotifyWithId(0);
            }
        }

        void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (type == HotfixActivityType.Treasury)
            {
                DispatchNotifyWithId(0);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            costList.Clear();
            App.Property.ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        /// <summary>
        /// Null gives 0. Any value whose text is not a valid uint, such as negative, non-numeric or
        /// too large, also gives 0, because TryParse leaves the out value at 0 when it fails.
        /// </summary>
        uint GetUint(object id)
        {
            if (id == null)
            {
                return 0;
            }
            uint instanceId = 0;
            uint.TryParse(id.ToString(), out instanceId);
            return instanceId;
        }

        public override int GetCountById(object id)
        {
            uint instanceId = GetUint(id);
            if (instanceId == 0)
            {
                return 0;
            }
            ActivityInfo info = ActivityManager.GetActivityInfo(instanceId);
            if (info != null &&
                ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Activity)
            {
                uint cost;
                // IsRedPoint decides the dot and also reports a cost through its out parameter.
                // When there is no dot but the cost is positive, that cost is remembered so a
                // change in that item's count triggers a recount.
                if (HotfixActivityManager.activityTreasuryHandler.IsRedPoint(info, out cost))
                {
                    return 1;
                }
                if (cost > 0)
                {
                    if (!costList.Contains(cost))
                    {
                        costList.Add(cost);
                    }
                }
            }
            return 0;
        }
    }

    public class ActivityWeekCardNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// Single red dot for the week card. It is refreshed when the activity list arrives or when
        /// the week-card activity itself is joined.
        /// </summary>
        public ActivityWeekCardNotifyHandler(int type)
            : base(type, 0)
        {
        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        void OnGetActivityListInfo()
        {
            Dispatch();
        }

        void OnJoinActivityEvent(uint id, uint subid, string type, int? param)
        {
            // Nothing happens until the week-card handler has data, because Info is read right
            // after.
            if (!HotfixActivityManager.activityWeekCardHandler.isHaveData) return;
            // Joins of other activities are ignored by comparing the joined id against the
            // week-card activity id.
            if (id == HotfixActivityManager.activityWeekCardHandler.Info.info.id)
            {
                Dispatch();
            }
        }

        void Dispatch()
        {
            if (!HotfixActivityManager.activityWeekCardHandler.isHaveData) return;
            ActivityInfo info = HotfixActivityManager.activityWeekCardHandler.Info.info;
            if (info != null)
            {
                var info_id = info.id;
            }
            DispatchNotify();
        }

        public override int GetCount()
        {
            // A missing info or an empty child list returns 0 first. After that, the dot shows for
            // an activated card with an award to claim, or when curLeftOpenNum is above 0.
            if (!HotfixActivityManager.activityWeekCardHandler.isHaveData) return 0;

            var handler = HotfixActivityManager.activityWeekCardHandler;
            ActivityInfo info = handler.Info.info;
            if (info == null) return 0;

            if (info.definition.childList == null || info.definition.childList.Count == 0)
            {
                return 0;
            }
            ActivityWeekCardDefinition definition;
            // HasAward is only asked once the card is activated; the definition it outputs is not
            // used here.
            if(handler.IsActivatedWeekCard && handler.HasAward(out definition))
            {
                return 1;
            }
            
            if (handler.Info.curLeftOpenNum > 0)
            {
                return 1;
            }
            return 0;
        }
    }

    public class AllShowNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// GetCount always returns 1, so this handler's dot never depends on game state.
        /// </summary>
        public AllShowNotifyHandler(int type) : base(type, 0)
        {
        }

        public override int GetCount()
        {
            return 1;
        }
    }

    public class AncientWarsAwardNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// Ancient Wars reward dot, refreshed on time reset, init reply, win push and award-claim
        /// reply.
        /// </summary>
        public AncientWarsAwardNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Init()
        {
            // Each event is removed before being added, so repeated Init calls keep one
            // subscription each.
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset -= OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnWinPush -= OnWinPush;
            Dalnoro.App.AncientWars.AncientWarsManager.OnGetAwardBack -= OnGetAwardBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset += OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack += OnInitBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnWinPush += OnWinPush;
            Dalnoro.App.AncientWars.AncientWarsManager.OnGetAwardBack += OnGetAwardBack;
        }

        void OnGetAwardBack()
        {
            DispatchNotify();
        }

        void OnWinPush(uint arg1, uint arg2)
        {
            DispatchNotify();
        }

        void OnInitBack()
        {
            DispatchNotify();
        }

        void OnTimeReset()
        {
            DispatchNotify();
        }

        public override void Destroy()
        {
            Dalnoro.App.AncientWars.AncientWarsManager.OnWinPush -= OnWinPush;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset -= OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnGetAwardBack -= OnGetAwardBack;
        }

        public override int GetCount()
        {
            // Bosses are scanned only when three gates pass: the feature is unlocked by level, it
            // is within its open time, and its info has been received.
            if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.Ancient_Wars, false)
                && Dalnoro.App.AncientWars.AncientWarsManager.IsOpenTime()
                && Dalnoro.App.AncientWars.AncientWarsManager.isGetInfo)
            {
                for (int i = 0; i < Dalnoro.App.AncientWars.AncientWarsManager.infoList.Count; i++)
                {
                    Dalnoro.App.AncientWars.AncientWarsCampInfo camp = Dalnoro.App.AncientWars.AncientWarsManager.infoList[i];
                    for (int j = 0; j < camp.bossList.Count; j++)
                    {
                        Dalnoro.App.AncientWars.AncientWarsBossInfo boss = camp.bossList[j];
                        // A boss counts when it has been beaten but its reward not yet taken. The
                        // first such boss in any camp returns 1.
                        if (boss.isWin && !boss.isGeted)
                        {
                            return 1;
                        }
                    }
                }
            }
            return 0;
        }
    }

    public class AncientWarsSignNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// Shows a dot while today's sign-up is still missing. It uses the same unlock, open-time
        /// and info-received gate as the award handler, and time resets, init replies and sign
        /// replies each redispatch.
        /// </summary>
        public AncientWarsSignNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Init()
        {
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset -= OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack -= OnSignBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset += OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack += OnSignBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack += OnInitBack;
        }

        void OnInitBack()
        {
            DispatchNotify();
        }

        void OnSignBack(bool obj)
        {
            DispatchNotify();
        }

        void OnTimeReset()
        {
            DispatchNotify();
        }

        public override void Destroy()
        {
            Dalnoro.App.AncientWars.AncientWarsManager.OnSignBack -= OnSignBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset -= OnTimeReset;
        }

        public override int GetCount()
        {
            if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.Ancient_Wars, false)
                && Dalnoro.App.AncientWars.AncientWarsManager.IsOpenTime()
                && Dalnoro.App.AncientWars.AncientWarsManager.isGetInfo)
            {
                if (!Dalnoro.App.AncientWars.AncientWarsManager.isSignToday)
                {
                    return 1;
                }
            }
            return 0;
        }
    }

    public class AncientWarsTaskNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// Ancient Wars task dot, refreshed on quest completion, un-completion and award replies,
        /// and on Ancient Wars reset and init.
        /// </summary>
        public AncientWarsTaskNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Init()
        {
            Dalnoro.App.Quest.QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            Dalnoro.App.Quest.QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            Dalnoro.App.Quest.QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset -= OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;
            Dalnoro.App.Quest.QuestManager.OnTaskComplete += QuestManager_OnTaskComplete;
            Dalnoro.App.Quest.QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            Dalnoro.App.Quest.QuestManager.OnTaskNoComplete += QuestManager_OnTaskNoComplete;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset += OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack += OnInitBack;
        }

        void OnInitBack()
        {
            DispatchNotify();
        }

        void OnTimeReset()
        {
            DispatchNotify();
        }

        void QuestManager_OnTaskComplete(Dalnoro.App.Quest.QuestInfo obj)
        {
            DispatchNotify();
        }

        void QuestManager_OnQuestAwardBack(List<Dalnoro.App.Quest.QuestInfo> obj)
        {
            DispatchNotify();
        }

        void QuestManager_OnTaskNoComplete(Dalnoro.App.Quest.QuestInfo obj)
        {
            DispatchNotify();
        }

        public override void Destroy()
        {
            Dalnoro.App.Quest.QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            Dalnoro.App.Quest.QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            Dalnoro.App.Quest.QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;
            Dalnoro.App.AncientWars.AncientWarsManager.OnTimeReset -= OnTimeReset;
            Dalnoro.App.AncientWars.AncientWarsManager.OnInitBack -= OnInitBack;
        }

        public override int GetCount()
        {
            // Unlike the award and sign handlers, this gate does not wait for isGetInfo; quest
            // state is queried directly.
            if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.Ancient_Wars, false)
                && Dalnoro.App.AncientWars.AncientWarsManager.IsOpenTime())
            {
                // HotfixAchieveShowType.AncientWars is cast to AchieveShowType so that
                // QuestManager checks claimable quest awards of that category.
                if (Dalnoro.App.Quest.QuestManager.IsCanGetAward((Dalnoro.Enums.AchieveShowType)Dalnoro.Enums.HotfixAchieveShowType.AncientWars))
                {
                    return 1;
                }

            }
            return 0;
        }
    }
}
