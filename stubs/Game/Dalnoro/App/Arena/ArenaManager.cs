// Stand-in for the client's ArenaManager: holds the arena handlers.
// OnArenaFinish (an arena fight ended, won or not) is raised by nothing: the stand-in has no arena fight (no challenge
// request, no settlement).
using System;

namespace Dalnoro.App.Arena
{
    public static class ArenaManager
    {
        public static event Action<bool> OnArenaFinish;
        public static ArenaHandler arenaHandler = new ArenaHandler();
        public static ChampionHandler championHandler = new ChampionHandler();
    }
}
