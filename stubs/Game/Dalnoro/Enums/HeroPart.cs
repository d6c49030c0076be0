// Stand-in for the client's HeroPart: named constants.

namespace Dalnoro.Enums
{
    public static class HeroPart
    {
        public const int INSCRIPTION = 1;
    }
}
