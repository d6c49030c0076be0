// Stand-in for the client's FightWayTypeEnum: named constants.

namespace Dalnoro.Enums
{
    public static class FightWayTypeEnum
    {
        public const int FORMATION_CHAMPION_ARENA_DEFENSE_FIRST = 1;
        public const int FORMATION_CHAMPION_ARENA_DEFENSE_SECOND = 2;
        public const int FORMATION_CHAMPION_ARENA_DEFENSE_THIRD = 3;
    }
}
