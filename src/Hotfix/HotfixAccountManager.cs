namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Password changes of the account. A change whose new password passes the registration rules goes
    /// to the account service, and its refusal is shown as the client shows an account answer.
    /// </summary>
    public static class HotfixAccountManager
    {
        public static void ModifyPassword(string oldpw, string pw, string cordId, string name, string ct, string cv)
        {
            if (!HotAccountUtil.VerifyRegisterPassword(pw))
            {
                return;
            }
            Qingame.Account.AccountManager.ModifyPassword(oldpw, pw, cordId, name, ct, cv, AccountUtil.ShowCodeFloatTips);
        }
    }
}
