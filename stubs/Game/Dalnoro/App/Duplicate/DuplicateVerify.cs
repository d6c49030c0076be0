// Stand-in for the client's DuplicateVerify: whether a copy level may be fought (the adventure's fight check asks it).
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Duplicate
{
    public static class DuplicateVerify
    {
        // A passed level, or the first level not passed yet in the adventure's order (any level while none is listed).
        public static bool VerifyCanFight(uint sectionId, byte difficulty, uint levelId, bool isShowTip = true, bool ignoreLevel = false)
        {
            AdventureHandler handler = DuplicateManager.adventureHandler;
            List<LevelDefinition> levels = handler.levelList;
            int index = levels.FindIndex(p => p.sectionId == sectionId && p.difficulty == difficulty && p.id == levelId);
            return levels.Count == 0 || handler.GetLevelIsPass(sectionId, difficulty, levelId)
                || index == levels.FindIndex(p => !handler.GetLevelIsPass(p.sectionId, p.difficulty, p.id));
        }
    }
}
