// Stand-in for the client's HeroRoadWinQuestProcess: holds the fields the hot-fix reads.
using Dalnoro.App.Duplicate;

namespace Dalnoro.App.Quest
{
    public class HeroRoadWinQuestProcess : BaseQuestProcess
    {
        public void OnFinish(BattleResultInfo result)
        { }
    }
}
