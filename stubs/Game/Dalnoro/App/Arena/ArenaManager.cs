// Stand-in for the client's ArenaManager: holds the arena handlers.
// OnArenaFinish (an arena fight ended, won or not) is raised at the settlement of a challenge's answer (ArenaHandler).
using System;

namespace Dalnoro.App.Arena
{
    public static class ArenaManager
    {
        public static event Action<bool> OnArenaFinish;
        public static ArenaHandler arenaHandler = new ArenaHandler();
        public static ChampionHandler championHandler = new ChampionHandler();

        public static void DispatchArenaFinish(bool isWin)
        {
            OnArenaFinish?.Invoke(isWin);
        }
    }
}
