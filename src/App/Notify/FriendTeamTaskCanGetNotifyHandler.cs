/*
 * Reports 1 when the player's friend team has a quest whose step is complete and whose award is
 * unclaimed. The following each call DispatchNotify: quest updates and completions tagged for the
 * friend team, any quest award result, quest initialization, and the reset of type Zero. Reset and
 * Destroy both detach every listener, while Init attaches without detaching. Each Init therefore
 * needs a preceding Reset or Destroy to avoid duplicate dispatches.
 */
using System.Collections.Generic;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    internal class FriendTeamTaskCanGetNotifyHandler : BaseNotifyHandle
    {
        public FriendTeamTaskCanGetNotifyHandler(int type) : base(type, 0)
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            TimeManager.RemoveTimeResetListener(TimeReset);
            QuestManager.OnTaskUpdate -= QuestManager_OnTaskUpdate;
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnInitialize -= QuestManager_OnInitialize;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
        }

        public override void Reset()
        {
            base.Reset();
            // After Reset, the handler receives no events until Init runs again.
            TimeManager.RemoveTimeResetListener(TimeReset);
            QuestManager.OnTaskUpdate -= QuestManager_OnTaskUpdate;
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnInitialize -= QuestManager_OnInitialize;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
        }

        public override void Init()
        {
            TimeManager.AddTimeResetListener(TimeReset);
            QuestManager.OnTaskUpdate += QuestManager_OnTaskUpdate;
            QuestManager.OnTaskComplete += QuestManager_OnTaskComplete;
            QuestManager.OnInitialize += QuestManager_OnInitialize;
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
        }

        private void QuestManager_OnTaskComplete(QuestInfo obj)
        {
            if (obj.Definition != null)
            {
                // Quests with no definition or with another show tag are skipped.
                if (obj.Definition.showTag == HotfixAchieveShowType.FriendTeam)
                {
                    DispatchNotify();
                }
            }
        }

        /// <summary>
        /// The award list is not inspected, so any claim triggers a dispatch, including one that
        /// cleared the last unclaimed team quest.
        /// </summary>
        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            DispatchNotify();
        }

        private void QuestManager_OnInitialize()
        {
            DispatchNotify();
        }

        private void QuestManager_OnTaskUpdate(QuestInfo obj)
        {
            if(obj.Definition != null)
            {
                if( obj.Definition.showTag == HotfixAchieveShowType.FriendTeam)
                {
                    DispatchNotify();
                }
            }
        }

        void TimeReset(Enums.TimeResetType type)
        {
            // Only the reset type Zero dispatches; other reset types are ignored.
            if (type == Enums.TimeResetType.Zero)
            {
                DispatchNotify();
            }
        }

        public override int GetCount()
        {
            // Without a team, no quest is read and the result is 0.
            if (FriendTeamManager.HasTeam())
            {
                var quests = FriendTeamQuestManager.GetShowList(HotfixAchieveShowType.FriendTeam);
                // A null show list counts as nothing to claim.
                if(quests != null)
                {
                    for(int i = 0;i < quests.Count;i++)
                    {
                        // Both conditions are needed: neither a complete quest already claimed nor
                        // an unclaimed one still in progress counts. The first quest that meets
                        // both ends the loop with 1.
                        if(quests[i].IsStepComplete && !quests[i].hasGetAward)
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
