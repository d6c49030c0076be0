// Stand-in for the client's HeroUIOpenType: named constants.

namespace Dalnoro.Enums
{
    public static class HeroUIOpenType
    {
        public const int VIEW_LOOK = 1;
    }
}
