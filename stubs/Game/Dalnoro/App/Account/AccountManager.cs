// Stand-in for the client's AccountManager: holds what it is given.

namespace Dalnoro.App.Account
{
    public class AccountManager
    {
        public static void ModifyPassword(string oldpw, string pw, string cordId, string name, string ct, string cv)
        {
        }
    }
}
