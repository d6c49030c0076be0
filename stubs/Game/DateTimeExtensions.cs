// Stand-in for the client's time extensions on long and DateTime: Unix seconds to and from dates.
using System;
using Dalnoro.App.TimeDate;

public static class DateTimeExtensions
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

    // Seconds since 1970-01-01 of the date's own clock reading.
    public static long ToTimestamp(this DateTime time)
    {
        return (long)(time - Epoch).TotalSeconds;
    }

    public static DateTime ToDateTime(this long timestamp)
    {
        return Epoch.AddSeconds(timestamp);
    }

    public static DateTime ToServerLocalDateTime(this long timestamp)
    {
        return TimeUtil.ToServerLocalDateTime(timestamp);
    }
}
