// Stand-in for the client's system manager: pause events and re-login requests.
// Left empty: On_LongTap (input from the touch screen).
using System;

namespace Dalnoro.App.Misc
{
    public class SystemManager
    {
        public static Action<bool> OnGamePause;
        public static int reLoginCount;

        // A long press on the screen (the hot-fix replaces it on Windows players); nothing by default.
        private void On_LongTap()
        {
        }

        public static void ReLogin()
        {
            reLoginCount++;
        }
    }
}
