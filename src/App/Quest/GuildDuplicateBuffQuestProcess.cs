/*
 * Adds one quest step for every guild boss buff purchase. The guild visibility check decides
 * whether the step is kept.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Guild;

    public class GuildDuplicateBuffQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            HotfixGuildManager.duplicateBossHandler.OnBuyBuff += this.OnBuyBuff;
        }

        public override void SetProcessComplete(long process)
        {
            // Updates for a guild quest that is not shown are dropped, not deferred.
            if (!GuildQuestManager.IsGuildQuest(this.Info) || GuildQuestManager.IsGuildQuestShow(this.Info))
            {
                base.SetProcessComplete(process);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixGuildManager.duplicateBossHandler.OnBuyBuff -= this.OnBuyBuff;
        }

        private void OnBuyBuff()
        {
            this.SetProcessComplete(this.Info.CurrentStep + 1);
        }
    }
}
