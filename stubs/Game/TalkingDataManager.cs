// Stand-in for the client's analytics reporter: events are recorded in memory only.
using System.Collections.Generic;

public static class TalkingDataManager
{
    public static readonly List<string> events = new List<string>();

    public static void OnEvent(string eventId, string label, string value)
    {
        events.Add(eventId + "|" + label + "|" + value);
    }

    public static void OnItemUse(string item, int count)
    {
        events.Add("item|" + item + "|" + count);
    }
}
