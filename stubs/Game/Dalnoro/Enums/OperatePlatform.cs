// Stand-in for the client's operating platform: the host sets the current platform's name.
// Left empty: NeedCheckServerInSdk (src's patch replaces it whole).
namespace Dalnoro.Enums
{
    public static class OperatePlatform
    {
        public static string current = "";

        public static string GetCurrent()
        {
            return current;
        }

        public static bool NeedCheckServerInSdk()
        {
            return false;
        }
    }
}
