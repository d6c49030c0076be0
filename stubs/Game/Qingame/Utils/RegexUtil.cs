// Stand-in for the client's text checks: kept to what the hot-fix uses.
using System.Text.RegularExpressions;

namespace Qingame.Utils
{
    public static class RegexUtil
    {
        public static bool IsUInt(string text)
        {
            uint value;
            return uint.TryParse(text, out value);
        }

        // Letters (any script), digits and underscores only.
        public static bool IsLegalText(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^[\p{L}\p{N}_]+$");
        }
    }
}
