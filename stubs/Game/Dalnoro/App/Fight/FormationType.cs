// Stand-in for the client's FormationType: named constants.

namespace Dalnoro.App.Fight
{
    public static class FormationType
    {
        public const int GUILD_WAR = 1;
        public const int OtherWorld = 2;
        public const int TOP_ARENA_CHAMP_FIRST = 3;
        public const int TOP_ARENA_CHAMP_SECOND = 4;
        public const int TOP_ARENA_CHAMP_THIRD = 5;
        public const int TOP_ARENA_VIRTUAL = 6;
        public const int TopAlenaAttack1 = 7;
        public const int TopAlenaAttack2 = 8;
        public const int TopAlenaAttack3 = 9;
        public const int TopAlenaDefend1 = 10;
        public const int TopAlenaDefend2 = 11;
        public const int TopAlenaDefend3 = 12;
        public const int TopArenaDefend = 13;
        public const int TopOppDefend = 14;
        public const int Hero_Path = 100;
    }
}
