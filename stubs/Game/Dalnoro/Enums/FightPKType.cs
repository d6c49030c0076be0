// Stand-in for the client's FightPKType: named constants.

namespace Dalnoro.Enums
{
    public static class FightPKType
    {
        public const int World = 1;
    }
}
