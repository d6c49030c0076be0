/*
 * Tracks the highest virtual dreamland level cleared. The value is set from maxPassLevel at Init
 * and updated after each won battle.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.VirtualDreamland;

namespace Dalnoro.App.Quest
{
    public  class VirtualFightLevelQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            DuplicateManager.virtualDreamlandHandler.OnFinish += OnFinish;
            // Written on every Init without comparing against the current step.
            SetProcessComplete(VirtualDreamlandManager.maxPassLevel);
        }


        public override void Destroy()
        {
            base.Destroy();
            DuplicateManager.virtualDreamlandHandler.OnFinish -= OnFinish;
        }

        private void OnFinish(BattleResultInfo obj)
        {
            // Null results and lost battles are ignored.
            if (obj!=null&&obj.isWin)
            {
                // levelId minus one is the level just cleared. The lower bound of 0 keeps levelId
                // 0 from giving -1.
                int step= VirtualDreamlandManager.info.levelId - 1;
                if (step < 0)
                {
                    step = 0;
                }
                SetProcessComplete(step);
            }
        }
    }
}
