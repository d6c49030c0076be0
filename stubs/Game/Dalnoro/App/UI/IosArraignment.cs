// Stand-in for the client's IosArraignment: whether the build is under store review.

namespace Dalnoro.App.UI
{
    public static class IosArraignment
    {
        public static bool IsCloseVip;
    }
}
