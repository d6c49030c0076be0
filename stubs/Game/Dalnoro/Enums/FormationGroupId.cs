// Stand-in for the client's FormationGroupId: named constants.

namespace Dalnoro.Enums
{
    public static class FormationGroupId
    {
        public const int TopArena1 = 1;
        public const int TopArena2 = 2;
        public const int TopArena3 = 3;
        public const int TopArenaMatchAttack1 = 4;
        public const int TopArenaMatchAttack2 = 5;
        public const int TopArenaMatchAttack3 = 6;
    }
}
