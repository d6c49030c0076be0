/*
 * Computes a 1-or-0 badge for guild tasks. It re-dispatches on guild info responses, leaving the
 * guild, guild liveness prize claims and quest completion, non-completion and award results.
 * GetCount first looks for a claimable guild quest at the guild's task level. If none is found, it
 * then looks for a liveness prize that has not yet been taken and whose threshold the guild has
 * reached.
 */
using System.Collections.Generic;
using Dalnoro.App.Award;
using Dalnoro.App.Guild;
using Dalnoro.App.Quest;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    class GuildTaskNotifyHandler : BaseNotifyHandle
    {
        public GuildTaskNotifyHandler(int type) : base(type)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            GuildManager.OnNotInGuild -= OnNotInGuild;
            GuildManager.OnGuildInfoBack -= OnGuildInfoBack;

            GuildQuestManager.OnLivenessPrizeGet -= OnLivenessPrizeGet;
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;

            QuestManager.OnLivenessPrizeGet -= QuestManager_OnLivenessPrizeGet;
        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Every event is removed before any is added, so repeated Init calls leave a single copy
        /// of each subscribed handler.
        /// </summary>
        public override void Init()
        {
            GuildManager.OnNotInGuild -= OnNotInGuild;
            GuildManager.OnGuildInfoBack -= OnGuildInfoBack;
            QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;
            QuestManager.OnLivenessPrizeGet -= QuestManager_OnLivenessPrizeGet;
            GuildQuestManager.OnLivenessPrizeGet -= OnLivenessPrizeGet;

            GuildManager.OnNotInGuild += OnNotInGuild;
            GuildManager.OnGuildInfoBack += OnGuildInfoBack;
            GuildQuestManager.OnLivenessPrizeGet += OnLivenessPrizeGet;
            QuestManager.OnTaskComplete += QuestManager_OnTaskComplete;
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            QuestManager.OnTaskNoComplete += QuestManager_OnTaskNoComplete;
        }

        void OnLivenessPrizeGet(GuildLivenessPrizeDefinition obj)
        {
            DispatchNotify();
        }

        private void OnGuildInfoBack(ActorGuildInfo obj)
        {
            DispatchNotify();
        }

        private void QuestManager_OnLivenessPrizeGet(AchieveLivenessPrizeDefinition obj)
        {
            DispatchNotify();
        }

        private void QuestManager_OnTaskNoComplete(QuestInfo obj)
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

        void OnNotInGuild()
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            // Without a guild neither the quest list nor the liveness values are read.
            if (GuildManager.currentGuildInfo == null)
            {
                return 0;
            }

            // The quest list is chosen by the guild task level, and the first quest CanGetAward
            // accepts ends the search with 1.
            var levelQuestList = GuildQuestManager.GetListByGuildLevel(HotfixGuildManager.GetGuildTaskLevel());
            for (int i = 0; i < levelQuestList.Count; i++)
            {
                if (GuildQuestManager.CanGetAward(levelQuestList[i]))
                {
                    return 1;
                }
            }

            // A prize counts when its award has been taken 0 times and liveness reaches
            // needLiveness times the maximum liveness. For example, needLiveness 2 with a maximum
            // of 50 gives a threshold of 100, so a liveness of 120 qualifies.
            var value = HotfixGuildManager.GetGuildLiveness();
            var prizeDefs = GuildLivenessPrizeDefined.GetInstance().list;
            for (int i = 0; i < prizeDefs.Count; ++i)
            {
                if (AwardManager.GetTimes(prizeDefs[i].awardId) == 0 && value >= prizeDefs[i].needLiveness * HotfixGuildManager.GetMaxLiveness())
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
