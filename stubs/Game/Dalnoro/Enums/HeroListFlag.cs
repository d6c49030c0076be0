// Stand-in for the client's HeroListFlag: named constants.

namespace Dalnoro.Enums
{
    public static class HeroListFlag
    {
        public const int Display = 1;
        public const int List = 2;
    }
}
