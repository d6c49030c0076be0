// Stand-in for the client's StarShowType: named constants.

namespace Dalnoro.Enums
{
    public static class StarShowType
    {
        public const int BigNumber = 1;
    }
}
