// Stand-in for the client's FightDefineType: named constants.

namespace Dalnoro.Enums
{
    public static class FightDefineType
    {
        public const int FightWayType = 1;
        public const int FormationType = 2;
        public const int LoadSourceFightType = 3;
    }
}
