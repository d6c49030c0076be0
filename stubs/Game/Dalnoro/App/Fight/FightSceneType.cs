// Stand-in for the client's FightSceneType: named constants.

namespace Dalnoro.App.Fight
{
    public static class FightSceneType
    {
        public const int ACTIVITY_TIMELIMIT_BOSS_TEST = 1;
        public const int FAIR_ARENA = 2;
        public const int FAIR_ARENA3 = 3;
        public const int HEROPATH_PVE = 4;
        public const int NEW_MYSTERY_APPEND = 5;
        public const int SAND_GREEN = 6;
        public const int SAND_GREEN_SKIP = 7;
        public const int SNOW_ZONE = 8;
        public const int SNOW_ZONE_SKIP = 9;
    }
}
