// Stand-in for NGUI's NGUIText: text settings, markup parsing, measuring and wrapping.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static float spacingX;
    public static float spacingY;
    public static int maxLines;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int regionWidth = 1000000;
    public static int regionHeight = 1000000;
    public static bool encoding = true;
    public static Alignment alignment = Alignment.Left;

    // Fonts are not here: a glyph is fontSize wide for wide script, half that otherwise.
    public static float GetGlyphWidth(int ch, int prev, float fontScale)
    {
        // The prev argument is ignored here, whereas NGUI passes it to the font to add kerning
        // between the two glyphs.
        float w = ch >= 0x2E80 ? fontSize : fontSize * 0.5f;
        return w * fontScale;
    }

    // Steps index over one markup symbol ([b], [-], [ff0000], [url=...] ...) at index; false if none.
    public static bool ParseSymbol(string text, ref int index)
    {
        if (text == null || index + 2 >= text.Length || text[index] != '[')
        {
            return false;
        }
        int close = text.IndexOf(']', index + 1);
        if (close < 0)
        {
            return false;
        }
        string tag = text.Substring(index + 1, close - index - 1);
        if (IsSymbol(tag))
        {
            index = close + 1;
            return true;
        }
        return false;
    }

    private static bool IsSymbol(string tag)
    {
        switch (tag)
        {
            case "-":
            case "b":
            case "/b":
            case "i":
            case "/i":
            case "u":
            case "/u":
            case "s":
            case "/s":
            case "c":
            case "/c":
            case "sub":
            case "/sub":
            case "sup":
            case "/sup":
            case "/url":
                return true;
        }
        if (tag.StartsWith("url=", StringComparison.Ordinal))
        {
            return true;
        }
        if (tag.Length != 2 && tag.Length != 6 && tag.Length != 8)
        {
            return false;
        }
        foreach (char c in tag)
        {
            if (!Uri.IsHexDigit(c))
            {
                return false;
            }
        }
        return true;
    }

    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text) || !encoding)
        {
            return text;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        int i = 0;
        while (i < text.Length)
        {
            if (!ParseSymbol(text, ref i))
            {
                sb.Append(text[i]);
                i++;
            }
        }
        return sb.ToString();
    }

    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Vector2.zero;
        }
        string[] lines = StripSymbols(text).Split('\n');
        float maxX = 0f;
        foreach (string line in lines)
        {
            float x = 0f;
            foreach (char c in line)
            {
                x += GetGlyphWidth(c, 0, fontScale) + spacingX;
            }
            if (line.Length > 0)
            {
                x -= spacingX;
            }
            maxX = Math.Max(maxX, x);
        }
        float lineHeight = fontSize * fontScale + spacingY;
        return new Vector2(maxX, lines.Length * lineHeight - spacingY);
    }

    // Breaks text into lines no wider than regionWidth; markup symbols take no width.
    public static bool WrapText(string text, out string finalText)
    {
        StringBuilder sb = new StringBuilder();
        float x = 0f;
        int lines = 1;
        bool fits = true;
        int i = 0;
        while (i < text.Length)
        {
            int start = i;
            if (encoding && ParseSymbol(text, ref i))
            {
                sb.Append(text, start, i - start);
                continue;
            }
            char c = text[i++];
            if (c == '\n')
            {
                sb.Append(c);
                x = 0f;
                lines++;
                continue;
            }
            float w = GetGlyphWidth(c, 0, fontScale);
            // The line breaks right before the character that overflows. NGUI instead goes back to
            // the last space, so that a whole word moves to the next line.
            if (x > 0f && x + w > regionWidth)
            {
                if (maxLines > 0 && lines >= maxLines)
                {
                    fits = false;
                    break;
                }
                sb.Append('\n');
                x = 0f;
                lines++;
            }
            sb.Append(c);
            x += w + spacingX;
        }
        finalText = sb.ToString();
        return fits;
    }

    // Wraps text as WrapText does; each emoticon (a run of up to 8 characters that getId knows,
    // longest first, at most maxCount of them when maxCount > 0) becomes blanks one cellSize (plus
    // interval) wide, and eList gets (x, y, id) of each.
    public static bool WrapTextModify(string text, out string finalText, bool keepCharCount, bool wrapLineColors, bool useEllipsis, List<Vector3> eList, int interval, int cellSize, int width, int maxCount, Func<string, uint> getId)
    {
        if (width > 0)
        {
            regionWidth = width;
        }
        if (string.IsNullOrEmpty(text))
        {
            finalText = string.Empty;
            return true;
        }
        float space = GetGlyphWidth(' ', 0, fontScale) + spacingX;
        int blanks = space > 0f ? (int)Math.Ceiling((cellSize + interval) / space) : 1;
        StringBuilder sb = new StringBuilder();
        float x = 0f;
        int line = 0;
        int i = 0;
        int found = 0;
        while (i < text.Length)
        {
            int len = 0;
            uint id = 0u;
            if (getId != null && (maxCount <= 0 || found < maxCount))
            {
                for (len = Math.Min(8, text.Length - i); len > 0; len--)
                {
                    id = getId(text.Substring(i, len));
                    if (id != 0u)
                    {
                        break;
                    }
                }
            }
            if (len > 0)
            {
                float w = cellSize + interval;
                if (x > 0f && x + w > regionWidth)
                {
                    sb.Append('\n');
                    x = 0f;
                    line++;
                }
                eList.Add(new Vector3(x, -line * (fontSize + spacingY), id));
                sb.Append(' ', blanks);
                x += blanks * space;
                i += len;
                found++;
                continue;
            }
            int start = i;
            if (encoding && ParseSymbol(text, ref i))
            {
                sb.Append(text, start, i - start);
                continue;
            }
            char c = text[i++];
            if (c == '\n')
            {
                sb.Append(c);
                x = 0f;
                line++;
                continue;
            }
            float cw = GetGlyphWidth(c, 0, fontScale);
            if (x > 0f && x + cw > regionWidth)
            {
                sb.Append('\n');
                x = 0f;
                line++;
            }
            sb.Append(c);
            x += cw + spacingX;
        }
        finalText = sb.ToString();
        return true;
    }
}
