// Stand-in for the client's FightFormtionType: named constants.

namespace Dalnoro.Enums
{
    public static class FightFormtionType
    {
        public const int HeroPath = 1;
    }
}
