// Stand-in for the client's DailyChallengesQuestProcess: tracks the progress of one quest.
using Dalnoro.App.Duplicate;

namespace Dalnoro.App.Quest
{
    public class DailyChallengesQuestProcess : BaseQuestProcess
    {
        public void OnFinish(BattleResultInfo info)
        {
        }

        public void OnMopUpEvent(BattleResultInfo info, int times)
        {
        }
    }
}
