// Stand-in for the platform SDK's account manager: the signed-in account's id and real-name state (none until signed in),
// and its account service. Sign-in is not rebuilt: the service refuses every change, answering with its code and message.
using System;

namespace Qingame.Account
{
    public static class AccountManager
    {
        // The refusal's code (the stand-in's own).
        public const string RefusedCode = "not_signed_in";

        public static string uid;
        public static int authState;
        public static int ageDay;

        // A password change: the service refuses it, and onFail hears the refusal's code and message.
        public static void ModifyPassword(string oldpw, string pw, string cordId, string name, string ct, string cv, Action<string, string> onFail)
        {
            onFail(RefusedCode, "not signed in");
        }
    }
}
