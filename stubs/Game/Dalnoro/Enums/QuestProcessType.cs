// Stand-in for the client's quest process types: their codes, and whether a lower count wins.
namespace Dalnoro.Enums
{
    public static class QuestProcessType
    {
        public const int ARENA = 0;
        public const int TRIAL_TOWER = 1;

        // The rank processes, where a lower count is better: the fair arena and top arena rank levels (138, 139),
        // whose src processes keep the smaller rank, and the three and six thrones' final places (140, 141).
        private const int FirstRankProcess = 138;
        private const int LastRankProcess = 141;

        public static bool isLessProcess(int type)
        {
            return type >= FirstRankProcess && type <= LastRankProcess;
        }
    }
}
