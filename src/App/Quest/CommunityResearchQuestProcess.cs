/*
 * Adds one quest step for every guild research reply, whatever profession, research id or level it
 * carries.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Guild;

    public class CommunityResearchQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GuildManager.researchHandler.OnReqGuildResearchBack += OnReqGuildResearchBack;
        }

        private void OnReqGuildResearchBack(byte pro, uint researchId, uint level)
        {
            this.SetProcessComplete(this.Info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            GuildManager.researchHandler.OnReqGuildResearchBack -= OnReqGuildResearchBack;
        }
    }
}
