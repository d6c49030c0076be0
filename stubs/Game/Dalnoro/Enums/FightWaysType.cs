// Stand-in for the client's FightWaysType: named constants.

namespace Dalnoro.Enums
{
    public static class FightWaysType
    {
        public const int HeroPathPVE = 1;
    }
}
