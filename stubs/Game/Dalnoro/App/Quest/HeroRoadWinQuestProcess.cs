// Stand-in for the client's HeroRoadWinQuestProcess: counts the hero path fights won.
using Dalnoro.App.Duplicate;

namespace Dalnoro.App.Quest
{
    public class HeroRoadWinQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            HeroPathManager.OnFinish += OnFinish;
        }

        public override void Destroy()
        {
            HeroPathManager.OnFinish -= OnFinish;
            base.Destroy();
        }

        public void OnFinish(BattleResultInfo result)
        {
            if (result.isWin)
            {
                SetProcessComplete(Info.CurrentStep + 1);
            }
        }
    }
}
