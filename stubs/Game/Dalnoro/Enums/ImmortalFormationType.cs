// Stand-in for the client's ImmortalFormationType: named constants.

namespace Dalnoro.Enums
{
    public static class ImmortalFormationType
    {
        public const int ChallengeBoss = 1;
    }
}
