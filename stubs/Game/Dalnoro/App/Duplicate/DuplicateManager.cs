// Stand-in for the client's DuplicateManager: holds the copy handlers. The server pushes the adventure level being fought:
// the push's command (adventure.level) and keys (SectionId, Difficulty, LevelId) are the stand-in's own. The level is the
// level table's (DuplicateDefined's levels of its section, which the adventure handler lists as its levelList), a new one
// only where the table has none.
using System.Collections.Generic;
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
        public const string AdventureLevelCommand = "adventure.level";

        static DuplicateManager()
        {
            SocketConnection.AddCommandListener(AdventureLevelCommand, result =>
            {
                uint sectionId = result.Data["SectionId"].AsUint(), levelId = result.Data["LevelId"].AsUint();
                byte difficulty = result.Data["Difficulty"].AsByte();
                List<LevelDefinition> levels = adventureHandler.levelList;
                levels.Clear();
                levels.AddRange(DuplicateDefined.GetInstance().GetLevelDefinitionList(sectionId, difficulty)
                    ?? new List<LevelDefinition>());
                adventureHandler.SetCurrentFightDefinition(levels.Find(p => p.id == levelId)
                    ?? new LevelDefinition { sectionId = sectionId, difficulty = difficulty, id = levelId });
            });
        }
    }
}
