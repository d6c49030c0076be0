// Stand-in for the client's PropertyVerify: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class PropertyVerify
    {
        public static bool VerifyBagFree()
        { return default; }
    }
}
