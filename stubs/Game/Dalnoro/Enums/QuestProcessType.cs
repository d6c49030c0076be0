// Stand-in for the client's quest process types: their codes, and whether a lower count wins.
// The client's numbers of ARENA and TRIAL_TOWER appear nowhere in src: the stand-in gives them 0 and 1.
// Left empty: isLessProcess answers false (src shows no type of the client's own where a lower count wins: the arena to trial tower
// range src's patch answers itself, and the rank types 138-141 are the hot-fix's own).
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
