// Stand-in for the client's BackFightType: named constants.

namespace Dalnoro.Enums
{
    public static class BackFightType
    {
        public const int BFT_HERO_ADVENTURE = 1;
    }
}
