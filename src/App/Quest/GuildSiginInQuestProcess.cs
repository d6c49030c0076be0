/*
 * Adds one quest step for every guild sign-in reply, ignoring the items it returns. The guild
 * visibility check decides whether the step is kept.
 */
namespace Dalnoro.App.Quest
{
    using System.Collections.Generic;
    using Dalnoro.App.Guild;
    using Dalnoro.App.Property;

    public class GuildSiginInQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GuildManager.OnSignBack += this.OnSignBack;
        }

        public override void Destroy()
        {
            base.Destroy();
            GuildManager.OnSignBack -= this.OnSignBack;
        }

        public override void SetProcessComplete(long process)
        {
            // Updates for a guild quest that is not shown are dropped, not deferred.
            if (!GuildQuestManager.IsGuildQuest(this.Info) || GuildQuestManager.IsGuildQuestShow(this.Info))
            {
                base.SetProcessComplete(process);
            }
        }

        private void OnSignBack(List<ItemGetInfo> list)
        {
            this.SetProcessComplete(this.Info.CurrentStep + 1);
        }
    }
}
