// Stand-in for the client's TopArenaFightStateDef: named constants.

namespace Dalnoro.Enums
{
    public static class TopArenaFightStateDef
    {
        public const int EnroolNumRank = 1;
        public const int Prepare = 2;
    }
}
