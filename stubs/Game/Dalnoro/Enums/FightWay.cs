// Stand-in for the client's FightWay: named constants.

namespace Dalnoro.Enums
{
    public static class FightWay
    {
        public const int PVP_JB = 1;
        public const int PVP_JJ = 2;
        public const int PVP_PVP = 3;
        public const int SHOW_FORMATION = 4;
    }
}
