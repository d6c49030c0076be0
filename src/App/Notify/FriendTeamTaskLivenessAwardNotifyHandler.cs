/*
 * Raises a single friend-team badge whenever a team liveness prize can be claimed. Init attaches
 * handlers to time, quest, friend-team and award events. Each handler either forwards straight to
 * DispatchNotify or first filters the event down to friend-team quests, the team privilege award
 * or the Zero daily reset. GetCount does the actual check, returning 1 or 0, so each dispatch
 * reflects current state rather than anything carried by the event. Destroy and Reset detach the
 * same set of handlers that Init attached.
 */
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.User;
using Dalnoro.App.Award;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Notify
{
    class FriendTeamTaskLivenessAwardNotifyHandler : BaseNotifyHandle
    {
        public FriendTeamTaskLivenessAwardNotifyHandler(int type) : base(type)
        {
        }

        /// <summary>
        /// Detaches every subscription made in Init, after the base cleanup has run.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            TimeManager.RemoveTimeResetListener(TimeReset);

            QuestManager.OnTaskUpdate -= QuestManager_OnTaskUpdate;
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnInitialize -= QuestManager_OnInitialize;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;

            FriendTeamManager.OnLivenessPrizeGet -= OnLivenessPrizeGet;
            FriendTeamManager.OnLivenessChangePush -= OnLivenessChangePush;

            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            AwardManager.OnExchanged -= OnExchanged;
        }


        /// <summary>
        /// Performs the same unsubscriptions as Destroy, so after a Reset the handler receives none
        /// of these events until Init runs again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            TimeManager.RemoveTimeResetListener(TimeReset);

            QuestManager.OnTaskUpdate -= QuestManager_OnTaskUpdate;
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnInitialize -= QuestManager_OnInitialize;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;

            FriendTeamManager.OnLivenessPrizeGet -= OnLivenessPrizeGet;
            FriendTeamManager.OnLivenessChangePush -= OnLivenessChangePush;

            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            AwardManager.OnExchanged -= OnExchanged;
        }

        /// <summary>
        /// Subscriptions use plain +=, so calling Init twice without a Reset or Destroy in between
        /// attaches each handler twice, and every event then triggers DispatchNotify twice.
        /// </summary>
        public override void Init()
        {
            TimeManager.AddTimeResetListener(TimeReset);

            QuestManager.OnTaskUpdate += QuestManager_OnTaskUpdate;
            QuestManager.OnTaskComplete += QuestManager_OnTaskComplete;
            QuestManager.OnInitialize += QuestManager_OnInitialize;
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;

            FriendTeamManager.OnLivenessChangePush += OnLivenessChangePush;
            FriendTeamManager.OnLivenessPrizeGet += OnLivenessPrizeGet;

            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
            AwardManager.OnExchanged += OnExchanged;
        }

        private void OnAwardValueChanged(AwardTimesInfo info)
        {
            // Only award records whose Id equals the friend-team privilege id matter here; a null
            // info is ignored.
            if (info != null && info.Id == FriendTeamManager.GetPrivilegeId())
            {
                DispatchNotify();
            }
        }

        private void OnExchanged(AwardTimesInfo info)
        {
            if (info != null && info.Id == FriendTeamManager.GetPrivilegeId())
            {
                DispatchNotify();
            }
        }

        private void OnLivenessChangePush(uint userid, int v)
        {
            DispatchNotify();
        }

        private void QuestManager_OnTaskComplete(QuestInfo obj)
        {
            // Filters to quests whose definition carries the FriendTeam show tag; a quest with a
            // null Definition never triggers a dispatch.
            if (obj.Definition != null && obj.Definition.showTag == HotfixAchieveShowType.FriendTeam)
            {
                DispatchNotify();
            }
        }

        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            DispatchNotify();
        }

        private void QuestManager_OnInitialize()
        {
            DispatchNotify();
        }

        private void OnLivenessPrizeGet(FriendTeamLivenessPrizeDefinition def)
        {
            DispatchNotify();
        }

        private void QuestManager_OnTaskUpdate(QuestInfo obj)
        {
            if (obj.Definition != null && obj.Definition.showTag == HotfixAchieveShowType.FriendTeam)
            {
                DispatchNotify();
            }
        }

        private void TimeReset(TimeResetType type)
        {
            // Reacts only to the Zero kind of time reset; every other reset type is ignored.
            if (type == TimeResetType.Zero)
            {
                DispatchNotify();
            }
        }

        /// <summary>
        /// Returns 0 without a team or when the prize list is null. Otherwise it returns 1 at the
        /// first prize that CanGetLiveness accepts. For example, with three prizes where only the
        /// second is claimable, the loop stops at index 1 and returns 1.
        /// </summary>
        public override int GetCount()
        {
            if (FriendTeamManager.HasTeam())
            {
                var prizeDefs = FriendTeamLivenessPrizeDefined.GetInstance().list;

                if (prizeDefs != null)
                {
                    for (int i = 0; i < prizeDefs.Count; ++i)
                    {
                        if (FriendTeamManager.CanGetLiveness(prizeDefs[i]))
                        {
                            return 1;
                        }
                    }
                }
            }
            return 0;
        }

    }
}
