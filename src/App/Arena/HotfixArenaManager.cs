namespace Dalnoro.App.Arena
{
    /// <summary>
    /// Holds the hot-fix's arena handlers, one of each for the whole session; HotFixLoop initialises
    /// and resets them.
    /// </summary>
    public static class HotfixArenaManager
    {
        public static TopArenaHandler topArenaHandler = new TopArenaHandler();

        public static NewTeamArenaHandler newTeamArenaHandler = new NewTeamArenaHandler();
    }
}
