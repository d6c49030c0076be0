// Stand-in for the client's DuplicateManager: holds the copy handlers. The server pushes the adventure level being fought:
// the push's command (AdventureLevel) and keys (SectionId, Difficulty, LevelId) are the stand-in's own.
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.Defined;

namespace Dalnoro.App.Duplicate
{
    public static class DuplicateManager
    {
        public static AdventureHandler adventureHandler = new AdventureHandler();
        public static VirtualDreamlandHandler virtualDreamlandHandler = new VirtualDreamlandHandler();
        public static TeamArenaHandler teamArenaHandler = new TeamArenaHandler();
        public static DailyChallengeHandler dailyChallengeHandler = new DailyChallengeHandler();
        public static FriendCompareHandler friendCompareHandler = new FriendCompareHandler();
        public const string AdventureLevelCommand = "AdventureLevel";

        static DuplicateManager()
        {
            SocketConnection.AddCommandListener(AdventureLevelCommand, result => adventureHandler.SetCurrentFightDefinition(
                new LevelDefinition { sectionId = result.Data["SectionId"].AsUint(),
                    difficulty = result.Data["Difficulty"].AsByte(), id = result.Data["LevelId"].AsUint() }));
        }
    }
}
