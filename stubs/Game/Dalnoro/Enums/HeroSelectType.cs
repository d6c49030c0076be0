// Stand-in for the client's HeroSelectType: named constants.

namespace Dalnoro.Enums
{
    public static class HeroSelectType
    {
        public const int JXList_Change = 1;
    }
}
