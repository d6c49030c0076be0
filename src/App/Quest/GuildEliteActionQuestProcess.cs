/*
 * Adds one quest step each time a guild elite action ends. The guild visibility check decides
 * whether the step is kept.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Guild;

    public class GuildEliteActionQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GuildManager.guildEliteActionHandler.OnEliteActionEnd += this.OnEliteActionEnd;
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
            GuildManager.guildEliteActionHandler.OnEliteActionEnd -= this.OnEliteActionEnd;
        }

        private void OnEliteActionEnd()
        {
            this.SetProcessComplete(this.Info.CurrentStep + 1);
        }
    }
}
