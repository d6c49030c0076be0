/*
 * Replaces AccountUtil's float-tip display and login password check, and adds a stricter check for
 * registration passwords; each failed check is shown to the user as a two-second float tip.
 */
using Qingame.Utils;
using UnityEngine;
using wxb;
using System.Text.RegularExpressions;
using Dalnoro.App.UI;
using Dalnoro.Utils;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(AccountUtil))]
    [AutoInitAndRelease]
    class HotAccountUtil
    {
        [ReplaceFunction]
        public static void ShowCodeFloatTips(string code, string message)
        {
            // An empty message shows the code instead. Otherwise escape sequences in the message
            // are decoded by Regex.Unescape, and if that throws, the tip stays an empty string
            // rather than falling back to code.
            string floatTips = string.Empty;
            if (string.IsNullOrEmpty(message))
            {
                floatTips = code;
            }
            else
            {
                try
                {
                    floatTips = Regex.Unescape(message);
                }
                catch
                {

                }
            }
            UIManager.ShowFloatTips(floatTips, 2f);
        }
        [ReplaceFunction]
        public static bool VerifyPassword(string text)
        {
            // Length must be 6 to 32 inclusive: "12345" fails and "123456" passes.
            if (string.IsNullOrEmpty(text) || text.Length < 6 || text.Length > 32)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("密码要求长度{0}-{1}位"), 6, 32), 2f);
                return false;
            }
            return true;
        }
        public static bool VerifyRegisterPassword(string text)
        {
            if (IsPassword(text))
            {
                return true;
            }
            UIManager.ShowFloatTips(LangDefined.GetText("密码要求长度8-32位，同时包含大写字母、小写字母、数字三种类型"), 2f);
            return false;
        }
        /// <summary>
        /// Requires 8 to 32 characters plus at least one ASCII uppercase letter, one lowercase
        /// letter and one digit. "Abcdefg1" passes; "abcdefg1" fails for lack of an uppercase
        /// letter.
        /// </summary>
        private static bool IsPassword(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Length < 8 || text.Length > 32)
                return false;
            return Regex.IsMatch(text, @"[A-Z]") && Regex.IsMatch(text, @"[a-z]") && Regex.IsMatch(text, @"[0-9]");
        }
    }
}
