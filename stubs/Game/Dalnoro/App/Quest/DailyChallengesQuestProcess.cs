// Stand-in for the client's DailyChallengesQuestProcess: tracks the progress of one quest.
// Left empty: OnFinish, OnMopUpEvent (src's patches replace them whole).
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
