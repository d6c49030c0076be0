// Stand-in for the client's LevelOpenCondition: named constants.

namespace Dalnoro.Enums
{
    public static class LevelOpenCondition
    {
        public const int DATE_COND = 1;
        public const int SERVER_DAYS = 2;
    }
}
