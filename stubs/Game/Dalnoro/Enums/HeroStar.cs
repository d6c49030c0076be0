// Stand-in for the client's HeroStar: named constants.

namespace Dalnoro.Enums
{
    public static class HeroStar
    {
        public const int EnergizeStar = 1;
    }
}
