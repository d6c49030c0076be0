/*
 * Replaces AccountManager.ModifyPassword with a version that passes all six arguments, unchanged
 * and in the same order, to HotfixAccountManager.ModifyPassword.
 */
using UnityEngine;
using Dalnoro.App.Account;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(AccountManager))]
    [AutoInitAndRelease]
    class HotAccountManager
    {
        [ReplaceFunction]
        public static void ModifyPassword(string oldpw, string pw, string cordId, string name, string ct, string cv)
        {
            HotfixAccountManager.ModifyPassword(oldpw, pw, cordId, name, ct, cv);
        }
    }
}
