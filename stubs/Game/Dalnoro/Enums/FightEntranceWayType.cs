// Stand-in for the client's FightEntranceWayType: named constants.

namespace Dalnoro.Enums
{
    public static class FightEntranceWayType
    {
        public const int MonsterDoorGroup = 1;
    }
}
