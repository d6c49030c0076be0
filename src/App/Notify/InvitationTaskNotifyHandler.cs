/*
 * Flags invitation-type quest awards once binding is no longer possible. Quest completion,
 * un-completion and award callbacks, plus the bind-user callback, each call DispatchNotify so the
 * state is re-read.
 */
using Qingame;
using System.Collections.Generic;
using Dalnoro.App.Invitation;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class InvitationTaskNotifyHandler : BaseNotifyHandle
    {
        public InvitationTaskNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;
            InvitationManager.OnBuidUserBack -= OnBuidUserBack;
        }

        public override void Reset()
        {
            base.Reset();
        }
        public override void Init()
        {
            // Removing first keeps repeated Init calls from subscribing twice.
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;
            InvitationManager.OnBuidUserBack -= OnBuidUserBack;

            QuestManager.OnTaskComplete += QuestManager_OnTaskComplete;
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            QuestManager.OnTaskNoComplete += QuestManager_OnTaskNoComplete;
            InvitationManager.OnBuidUserBack += OnBuidUserBack;
        }

        void OnBuidUserBack(bool isAdd)
        {
            DispatchNotify();
        }

        private void QuestManager_OnLivenessPrizeGet(AchieveLivenessPrizeDefinition obj)
        {
            DispatchNotify();
        }

        void QuestManager_OnTaskNoComplete(QuestInfo obj)
        {
            DispatchNotify();
        }

        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            DispatchNotify();
        }

        private void QuestManager_OnTaskComplete(QuestInfo obj)
        {
            DispatchNotify();
        }


        /// <summary>
        /// Nothing is shown while isCanBuid is true. Otherwise it returns 1 when QuestManager
        /// reports a claimable award for the Invitation show type, cast from HotfixAchieveShowType.
        /// </summary>
        public override int GetCount()
        {
            if (InvitationManager.isCanBuid)
            {
                return 0;
            }

            if (QuestManager.IsCanGetAward((AchieveShowType)HotfixAchieveShowType.Invitation) == false)
            {
                return 0;
            }

            return 1;
        }
    }
}
