// Stand-in for the client's AddictManager: the anti-addiction state of the account; nobody is verified here.
// Left empty: OnCheckOnline (src's patches replace them and do not call them).

namespace Dalnoro.App.Addict
{
    public static class AddictManager
    {
        public static bool enable;
        public static int userType;
        public static int age;

        public static bool IsEnable()
        {
            return enable;
        }

        public static int GetUserType()
        {
            return userType;
        }

        public static int GetAge()
        {
            return age;
        }

        public static bool CheckLogin()
        {
            return !enable || userType != 0;
        }

        public static bool CheckPay(uint cost)
        {
            return !enable || userType != 0;
        }

        public static void OnCheckOnline()
        {
        }
    }
}
