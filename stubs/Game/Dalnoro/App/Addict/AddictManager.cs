// Stand-in for the client's AddictManager: the anti-addiction state of the account; nobody is verified here.
// Left empty: OnCheckOnline (src's patches replace them and do not call them).

namespace Dalnoro.App.Addict
{
    public static class AddictManager
    {
        public static bool enable;

        public static bool IsEnable()
        {
            return enable;
        }

        // The platform account's real-name state sorts it: an account not verified is a guest (A), else its age
        // in years gives the minor's band (B under 8, C under 16, D under 18) or an adult (E).
        public static int GetUserType()
        {
            if (Qingame.Account.AccountManager.authState == 0)
            {
                return AddictUserType.A;
            }
            int years = Qingame.Account.AccountManager.ageDay / 365;
            return years < 8 ? AddictUserType.B : years < 16 ? AddictUserType.C : years < 18 ? AddictUserType.D : AddictUserType.E;
        }

        public static int GetAge()
        {
            return Qingame.Account.AccountManager.ageDay / 365;
        }

        // Both checks answer true when anti-addiction stops the account: with it on, only an account whose
        // user type counts as an adult (E) goes on; nobody is verified here.
        public static bool CheckLogin()
        {
            return IsEnable() && GetUserType() != AddictUserType.E;
        }

        public static bool CheckPay(uint cost)
        {
            return IsEnable() && GetUserType() != AddictUserType.E;
        }

        public static void OnCheckOnline()
        {
        }
    }
}
