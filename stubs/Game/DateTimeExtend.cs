// Stand-in for the client's DateTimeExtend: converts between Unix seconds and local time.
using System;

public static class DateTimeExtend
{
    public static DateTime ToDateTime(long timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
    }

    public static long ToTimestamp(DateTime time)
    {
        return new DateTimeOffset(time).ToUnixTimeSeconds();
    }
}
