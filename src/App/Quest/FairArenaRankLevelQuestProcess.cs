/*
 * Mirrors the player's arena rank id into the quest step. Init reads it at once, and later
 * refreshes on arena info replies and at the end of each fight.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.FairArena;

    public class FairArenaRankLevelQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            this.RefreshInfo();
            FairArenaManager.OnInitInfoBack += OnInitInfo;
            FairArenaManager.OnFightOver += OnFightOver;
        }

        public override void Destroy()
        {
            base.Destroy();
            FairArenaManager.OnInitInfoBack -= OnInitInfo;
            FairArenaManager.OnFightOver -= OnFightOver;
        }

        private void OnInitInfo()
        {
            this.RefreshInfo();
        }

        private void OnFightOver(bool isWin)
        {
            this.RefreshInfo();
        }

        public void RefreshInfo()
        {
            // Nothing changes until a level definition is loaded.
            if (FairArenaManager.levelDef != null)
            {
                // The step is set while it is still 0, and after that only to a smaller rank id.
                // Example: at step 5, rank id 3 sets the step to 3, while rank id 7 is ignored.
                if (FairArenaManager.levelDef.rankId < this.Info.CurrentStep || this.Info.CurrentStep == 0)
                {
                    this.SetProcessComplete(FairArenaManager.levelDef.rankId);
                }
            }
        }
    }
}
