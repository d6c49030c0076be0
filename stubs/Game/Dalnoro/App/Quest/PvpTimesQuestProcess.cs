// Stand-in for the client's arena-fights quest tracker: each finished arena fight counts one.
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
            SetProcessComplete(Info.CurrentStep + 1);
        }
    }
}
