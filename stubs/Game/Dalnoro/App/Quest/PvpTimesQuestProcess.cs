// Stand-in for the client's arena-fights quest tracker: it listens for each finished arena fight.
// Left empty: ArenaManager_OnArenaFinish (src's patch replaces it whole).
using Dalnoro.App.Arena;

namespace Dalnoro.App.Quest
{
    public class PvpTimesQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            ArenaManager.OnArenaFinish += ArenaManager_OnArenaFinish;
        }

        public override void Destroy()
        {
            ArenaManager.OnArenaFinish -= ArenaManager_OnArenaFinish;
            base.Destroy();
        }

        private void ArenaManager_OnArenaFinish(bool isWin)
        {
        }
    }
}
