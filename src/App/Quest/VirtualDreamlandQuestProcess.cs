/*
 * Counts virtual dreamland runs: each finished battle and each mop-up adds one to the step. For
 * guild quests, progress is only written while GuildQuestManager reports the quest as shown.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Quest
{
    public  class VirtualDreamlandQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            DuplicateManager.virtualDreamlandHandler.OnFinish += OnFinish;
            HotfixVirtualDreamlandManager.OnMoppingUp += OnMoppingUp;
        }

        public override void Destroy()
        {
            base.Destroy();
            DuplicateManager.virtualDreamlandHandler.OnFinish -= OnFinish;
            HotfixVirtualDreamlandManager.OnMoppingUp -= OnMoppingUp;
        }

        public override void SetProcessComplete(long process)
        {
            // Non-guild quests always pass. Guild quests pass only when IsGuildQuestShow is true,
            // and increments are lost while it is false.
            if (!GuildQuestManager.IsGuildQuest(Info)||GuildQuestManager.IsGuildQuestShow(Info))
            {
                base.SetProcessComplete(process);
            }
        }

        /// <summary>
        /// The battle result is not inspected, so a finished battle counts whether it was won or
        /// not.
        /// </summary>
        private void OnFinish(BattleResultInfo info)
        {
            SetProcessComplete(Info.CurrentStep + 1);

        }

        private void OnMoppingUp()
        {
            SetProcessComplete(Info.CurrentStep + 1);
        }
    }
}
