/*
 * Computes a 1-or-0 badge for the guild duplicate boss. It re-dispatches when the player leaves a
 * guild, when boss progress comes back and when a boss fight finishes. GetCount requires guild
 * membership, the unlocked function, remaining free attempts and a level that is not yet fully
 * cleared.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.Guild;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    class GuildDuplicateBossNotifyHandler : BaseNotifyHandle
    {
        public GuildDuplicateBossNotifyHandler(int type) : base(type)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            GuildManager.OnNotInGuild -= OnNotInGuild;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateProcessBack -= OnGuildDuplicateProcessBack;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish -= OnGuildDuplicateFinish;
        }

        /// <summary>
        /// Leaves the subscriptions in place; only Destroy detaches them.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Each event is removed before it is added, so repeated Init calls still leave exactly one
        /// copy of each handler attached.
        /// </summary>
        public override void Init()
        {
            GuildManager.OnNotInGuild -= OnNotInGuild;
            GuildManager.OnNotInGuild += OnNotInGuild;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateProcessBack -= OnGuildDuplicateProcessBack;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateProcessBack += OnGuildDuplicateProcessBack;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish -= OnGuildDuplicateFinish;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish += OnGuildDuplicateFinish;
        }

        private void OnGuildDuplicateProcessBack()
        {
            DispatchNotify();
        }

        private void OnGuildDuplicateFinish(BattleResultInfo obj)
        {
            DispatchNotify();
        }

        private void OnNotInGuild()
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            // With no current guild or a locked GuildDuplicateBoss function, the count is 0 before
            // any boss state is read.
            if (GuildManager.currentGuildInfo == null)
                return 0;
            else if (!LevelOpenVerify.IsOpen(FuncFixedId.GuildDuplicateBoss))
            {
                return 0;
            }

            // Needs free attempts left and a non-null current info. For example, with 3 free
            // times, 2 used and maxLevelId 10: levelId 7 gives 1, and levelId 10 gives 1 only
            // while IsEndCurrent is false.
            if (HotfixGuildManager.duplicateBossHandler.useTimes < HotProjectDefined.guildBossFreeTimes && HotfixGuildManager.duplicateBossHandler.currentInfo != null)
            {
                if (HotfixGuildManager.duplicateBossHandler.currentInfo.levelId < GuildDuplicateDefined.GetInstance().maxLevelId)
                {
                    return 1;
                }
                else if (HotfixGuildManager.duplicateBossHandler.currentInfo.levelId == GuildDuplicateDefined.GetInstance().maxLevelId && !HotfixGuildManager.duplicateBossHandler.IsEndCurrent())
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
