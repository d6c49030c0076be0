// Stand-in for the client's FightType: named constants.

namespace Dalnoro.Enums
{
    public static class FightType
    {
        public const int FIGHT_TYPE_GEAR_0 = 1;
        public const int FIGHT_TYPE_GEAR_1 = 2;
        public const int FIGHT_TYPE_GEAR_2 = 3;
    }
}
