// Stand-in for the client's graphics quality settings, as the host sets them: kept to what the hot-fix uses.
namespace Dalnoro.App.Misc
{
    public static class QualityManager
    {
        public static int qualityType;
        public static int cacheType;
    }
}
