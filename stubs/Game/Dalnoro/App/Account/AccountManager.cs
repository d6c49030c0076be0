// Stand-in for the client's AccountManager: holds what it is given.
// Left empty: ModifyPassword (src's patch replaces it and calls it only as its own wrapper).

namespace Dalnoro.App.Account
{
    public class AccountManager
    {
        public static void ModifyPassword(string oldpw, string pw, string cordId, string name, string ct, string cv)
        {
        }
    }
}
