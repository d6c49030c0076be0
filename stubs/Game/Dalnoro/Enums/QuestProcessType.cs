// Stand-in for the client's quest process types: their codes, and whether a lower count wins.
namespace Dalnoro.Enums
{
    public static class QuestProcessType
    {
        public const int ARENA = 0;
        public const int TRIAL_TOWER = 1;

        public static bool isLessProcess(int type)
        {
            return false;
        }
    }
}
