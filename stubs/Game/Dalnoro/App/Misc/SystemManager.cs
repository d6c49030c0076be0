// Stand-in for the client's system manager: pause events and re-login requests.
using System;

namespace Dalnoro.App.Misc
{
    public static class SystemManager
    {
        public static Action<bool> OnGamePause;
        public static int reLoginCount;

        public static void ReLogin()
        {
            reLoginCount++;
        }
    }
}
