// Stand-in for the client's FuncFixedName: the shown names of functions.

namespace Dalnoro.Enums
{
    public static class FuncFixedName
    {
        public const string Vip = "VIP";
    }
}
