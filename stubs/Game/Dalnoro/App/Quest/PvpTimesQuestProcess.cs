// Stand-in for the client's arena-fights quest tracker: each finished arena fight counts one.
namespace Dalnoro.App.Quest
{
    public class PvpTimesQuestProcess : BaseQuestProcess
    {
        private void ArenaManager_OnArenaFinish(bool isWin)
        {
            SetProcessComplete(Info.CurrentStep + 1);
        }
    }
}
