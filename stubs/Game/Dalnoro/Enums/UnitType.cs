// Stand-in for the client's UnitType: named constants.

namespace Dalnoro.Enums
{
    public static class UnitType
    {
        public const int Hero = 1;
        public const int UT_CURRENCY = 2;
    }
}
