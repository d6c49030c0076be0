// Stand-in for the client's ArenaManager: holds the arena handlers.

namespace Dalnoro.App.Arena
{
    public static class ArenaManager
    {
        public static ArenaHandler arenaHandler = new ArenaHandler();
        public static ChampionHandler championHandler = new ChampionHandler();
    }
}
