// Stand-in for the client's scrolling notice: keeps the texts it was asked to show.
using System.Collections.Generic;

public static class MarqueeManager
{
    public static readonly List<string> texts = new List<string>();

    public static void AddText(string text, int times, float speed)
    {
        texts.Add(text);
    }
}
