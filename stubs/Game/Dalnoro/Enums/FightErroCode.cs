// Stand-in for the client's FightErroCode: named constants.

namespace Dalnoro.Enums
{
    public static class FightErroCode
    {
        public const int Result = 1;
    }
}
