// Stand-in for the client's FightRankingType: named constants.

namespace Dalnoro.Enums
{
    public static class FightRankingType
    {
        public const int SIX_THRONE = 1;
        public const int SIX_THRONE_SERVER = 2;
    }
}
