// Stand-in for the client's string helpers: joining ids, Chinese numerals, one-decimal numbers.
using System.Globalization;

namespace Dalnoro.Utils
{
    public static class StringUtil
    {
        private static readonly string[] Digits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        public static string UintArrayToString(uint[] values, char separator = ',')
        {
            return values == null ? "" : string.Join(separator.ToString(), values);
        }

        // 1 -> 一, 10 -> 十, 12 -> 十二, 21 -> 二十一, 99 -> 九十九 (larger numbers digit by digit).
        public static string GetBigNum(int number)
        {
            if (number >= 0 && number < 10)
            {
                return Digits[number];
            }
            if (number >= 10 && number < 100)
            {
                int tens = number / 10;
                int ones = number % 10;
                return (tens == 1 ? "" : Digits[tens]) + "十" + (ones == 0 ? "" : Digits[ones]);
            }
            string text = "";
            foreach (char c in number.ToString(CultureInfo.InvariantCulture))
            {
                text += c == '-' ? "负" : Digits[c - '0'];
            }
            return text;
        }

        public static string ParseNumberToStringOneDecimal(float value)
        {
            return value.ToString("0.0", CultureInfo.InvariantCulture);
        }

        // No word filter is loaded in the stand-in, so the text comes back as it is.
        public static string FilterChatString(this string text)
        {
            return text;
        }
    }
}
