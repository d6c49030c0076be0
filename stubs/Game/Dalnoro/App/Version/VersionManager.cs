// Stand-in for the client's version manager: the version switches and texts the host sets.
// Left empty: OpenPackageUrl (opens the store page outside the game).
using System.Collections;

namespace Dalnoro.App.Version
{
    public static class VersionManager
    {
        public static bool isDebug;
        public static bool isClientTest;
        public static bool isCloseVip;
        public static bool closePay;
        public static bool closeSwitchAccount;
        public static int payState;
        public static string clientVersion = "";
        public static string viewVersion = "";
        public static string durl = "";

        public static byte realNameType { get; private set; }

        private static Hashtable rootNode { get; set; } = new Hashtable();

        public static string GetViewVersion()
        {
            return viewVersion;
        }

        // Opening the store page does nothing here.
        public static void OpenPackageUrl()
        {
        }
    }
}
