// Stand-in for the client's DuplicateManager: holds the copy handlers.
using Dalnoro.App;

namespace Dalnoro.App.Duplicate
{
    public static class DuplicateManager
    {
        public static AdventureHandler adventureHandler = new AdventureHandler();
        public static VirtualDreamlandHandler virtualDreamlandHandler = new VirtualDreamlandHandler();
        public static TeamArenaHandler teamArenaHandler = new TeamArenaHandler();
        public static DailyChallengeHandler dailyChallengeHandler = new DailyChallengeHandler();
        public static FriendCompareHandler friendCompareHandler = new FriendCompareHandler();
    }
}
