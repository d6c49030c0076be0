// Stand-in for the client's seven-throne settings: the ranking time of each group type.
using System.Collections.Generic;

public static class SixThroneManager
{
    public static readonly Dictionary<int, int> rankTimes = new Dictionary<int, int>();

    public static int GetRankTimeByGroupType(int groupType)
    {
        int time;
        return rankTimes.TryGetValue(groupType, out time) ? time : 0;
    }
}
