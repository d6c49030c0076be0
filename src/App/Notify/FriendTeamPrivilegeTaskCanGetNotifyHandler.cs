/*
 * Listens for friend team quest changes and the daily reset and calls DispatchNotify for them,
 * while GetCount returns 0 in every case. Quest updates and completions dispatch only for quests
 * whose definition carries the friend team show tag. Award results and quest initialization
 * dispatch for any quest. Reset and Destroy both remove every listener, so after Reset no events
 * arrive until Init runs again. Init adds without removing, so a second Init without a Reset or
 * Destroy in between would dispatch twice per event.
 */
using System.Collections.Generic;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    internal class FriendTeamPrivilegeTaskCanGetNotifyHandler : BaseNotifyHandle
    {
        public FriendTeamPrivilegeTaskCanGetNotifyHandler(int type) : base(type, 0)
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
            // Detaching here keeps a reset handler silent until Init is called again.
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
            // Checking the definition first avoids reading showTag from a quest that has no
            // definition.
            if (obj.Definition != null)
            {
                if (obj.Definition.showTag == HotfixAchieveShowType.FriendTeam)
                {
                    DispatchNotify();
                }
            }
        }

        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            // Award results dispatch without filtering, since the returned list is not inspected.
            DispatchNotify();
        }

        private void QuestManager_OnInitialize()
        {
            DispatchNotify();
        }

        private void QuestManager_OnTaskUpdate(QuestInfo obj)
        {
            if (obj.Definition != null)
            {
                if (obj.Definition.showTag == HotfixAchieveShowType.FriendTeam)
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
            return 0;
        }
    }
}
