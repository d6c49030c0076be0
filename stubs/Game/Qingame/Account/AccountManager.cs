// Stand-in for the platform SDK's account manager: the signed-in account's id and real-name state (none until signed in).
namespace Qingame.Account
{
    public static class AccountManager
    {
        public static string uid;
        public static int authState;
        public static int ageDay;
    }
}
