// Stand-in for the client's TextColorUtil: wraps text in NGUI colour tags.
using System;

namespace Dalnoro.Utils
{
    public static class TextColorUtil
    {
        private static string Wrap(string hex, object text)
        {
            return "[" + hex + "]" + text + "[-]";
        }

        public static string GetRed(object text) { return Wrap("ff0000", text); }
        public static string GetOrange(object text) { return Wrap("ff9600", text); }
        public static string GetOrangeRed(object text) { return Wrap("ff4500", text); }
        public static string GetEmeraldGreen(object text) { return Wrap("00c957", text); }
        public static string GetYellowGreen(object text) { return Wrap("9acd32", text); }
        public static string GetGreen(object text) { return Wrap("00ff00", text); }
        public static string GetYellow(object text) { return Wrap("ffff00", text); }
        public static string GetWhilte(object text) { return Wrap("ffffff", text); }
        public static string GetBlack(object text) { return Wrap("000000", text); }

        public static string GetColorByQuality(object text, int quality)
        {
            string[] colors = { "ffffff", "00ff00", "0096ff", "c800ff", "ff9600", "ff0000" };
            return Wrap(colors[Math.Max(0, Math.Min(colors.Length - 1, quality - 1))], text);
        }
    }
}
