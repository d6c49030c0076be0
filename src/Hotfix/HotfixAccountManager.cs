namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Password changes of the account. There is no account server here: a change whose new password
    /// passes the registration rules is kept in lastModifyRequest for whoever answers it.
    /// </summary>
    public static class HotfixAccountManager
    {
        // Old and new password, card id, name, and the captcha pair, as ModifyPassword got them.
        public static string[] lastModifyRequest;

        public static void ModifyPassword(string oldpw, string pw, string cordId, string name, string ct, string cv)
        {
            if (!HotAccountUtil.VerifyRegisterPassword(pw))
            {
                return;
            }
            lastModifyRequest = new string[] { oldpw, pw, cordId, name, ct, cv };
        }
    }
}
