// Stand-in for the client's AccountHttpUrl: holds what it is given.

namespace Dalnoro.App.Auth
{
    public class AccountHttpUrl
    {
        public static string login;
    }
}
