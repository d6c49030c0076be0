// Stand-in for the client's DuplicateVerify: whether a copy level may be fought.

namespace Dalnoro.App.Duplicate
{
    public static class DuplicateVerify
    {
        public static bool VerifyCanFight(uint sectionId, byte difficulty, uint levelId, bool isShowTip = true, bool ignoreLevel = false)
        {
            return DuplicateManager.adventureHandler.CheckIsCanFight(sectionId, difficulty, levelId);
        }
    }
}
