// Stand-in for the client's string extensions: tolerant number parsing (bad text reads as 0) and splitting into typed arrays.
using System;
using System.Collections.Generic;
using System.Globalization;
using Dalnoro.Defined;

public static class StringExtend
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static uint ToUInt32(this string s)
    {
        uint v;
        return uint.TryParse(s, NumberStyles.Integer, Inv, out v) ? v : (uint)ToLong(s);
    }

    // Any other value reads through its text.
    public static uint ToUInt32(this object o)
    {
        return o == null ? 0 : ToUInt32(Convert.ToString(o, Inv));
    }

    public static int ToInt32(this object o)
    {
        return o == null ? 0 : ToInt32(Convert.ToString(o, Inv));
    }

    public static int ToInt32(this string s)
    {
        int v;
        return int.TryParse(s, NumberStyles.Integer, Inv, out v) ? v : (int)ToDouble(s);
    }

    public static long ToLong(this string s)
    {
        long v;
        return long.TryParse(s, NumberStyles.Integer, Inv, out v) ? v : (long)ToDouble(s);
    }

    public static byte ToByte(this string s)
    {
        return (byte)ToInt32(s);
    }

    public static double ToDouble(this string s)
    {
        double v;
        return double.TryParse(s, NumberStyles.Float, Inv, out v) ? v : 0;
    }

    public static float ToFloat(this string s)
    {
        return (float)ToDouble(s);
    }

    public static bool ToBool(this string s)
    {
        bool b;
        return bool.TryParse(s, out b) ? b : ToDouble(s) != 0;
    }

    public static string GetText(this string s)
    {
        return LangDefined.GetText(s);
    }

    // The text in NGUI's red colour markup.
    public static string GetRed(this string s)
    {
        return "[FF0000]" + s + "[-]";
    }

    public static string Join(this List<string> list, string separator)
    {
        return string.Join(separator, list);
    }

    // Empty text gives an empty array; otherwise every part is kept, empty ones too.
    public static string[] ToStringArray(this string s, char separator = ',')
    {
        return string.IsNullOrEmpty(s) ? new string[0] : s.Split(separator);
    }

    private static T[] ToArray<T>(string s, char separator, Func<string, T> parse)
    {
        string[] parts = ToStringArray(s, separator);
        T[] result = new T[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = parse(parts[i]);
        }
        return result;
    }

    public static uint[] ToUintArray(this string s, char separator = ',')
    {
        return ToArray(s, separator, ToUInt32);
    }

    public static int[] ToIntArray(this string s, char separator = ',')
    {
        return ToArray(s, separator, ToInt32);
    }

    public static byte[] ToByteArray(this string s, char separator = ',')
    {
        return ToArray(s, separator, ToByte);
    }

    public static float[] ToFloatArray(this string s, char separator = ',')
    {
        return ToArray(s, separator, ToFloat);
    }

    public static double[] ToDoubleArray(this string s, char separator = ',')
    {
        return ToArray(s, separator, ToDouble);
    }

    // A count of seconds as hours:minutes:seconds.
    public static string Format(this uint seconds)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
