// Stand-in for the client's TimeUtil: server-time conversions and duration text.
using System;
using Dalnoro.Defined;

namespace Dalnoro.App.TimeDate
{
    public static class TimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        public static DateTime ToServerLocalDateTime(this long timestamp)
        {
            return Epoch.AddSeconds(timestamp + TimeManager.serverTimeZone);
        }

        // The third flag is named spellMinute as src names it; what it spells in the client isn't
        // shown by src, here it adds the days in front.
        public static string Format(long seconds, bool showHour = true, bool spellMinute = false)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            long days = seconds / 86400;
            long hours = seconds % 86400 / 3600;
            long minutes = seconds % 3600 / 60;
            long secs = seconds % 60;
            if (spellMinute && days > 0)
            {
                return days + "d " + hours.ToString("00") + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
            }
            if (showHour)
            {
                return (days * 24 + hours).ToString("00") + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
            }
            return (seconds / 60).ToString("00") + ":" + secs.ToString("00");
        }

        // The time from now to the given one, in its largest unit.
        public static string GetShortDesOffsetString(object target)
        {
            long seconds = Seconds(target);
            if (seconds >= 86400)
            {
                return seconds / 86400 + "d";
            }
            if (seconds >= 3600)
            {
                return seconds / 3600 + "h";
            }
            return Math.Max(0, seconds / 60) + "m";
        }

        public static string GetFullOffsetString(object target)
        {
            return Format(Seconds(target), true, true);
        }

        public static string GetTimeOffsetString(DateTime time, int maxSeconds = int.MaxValue, bool showSeconds = false, bool ago = true)
        {
            long seconds = (long)Math.Abs((TimeManager.GetServerLocalDateTime() - time).TotalSeconds);
            return seconds > maxSeconds ? time.ToString("yyyy-MM-dd") : GetShortDesOffsetString(seconds);
        }

        // A server timestamp (seconds since 1970) is first turned into the server's local time.
        public static string GetTimeOffsetString(long timestamp, int maxSeconds = int.MaxValue, bool showSeconds = false, bool ago = true)
        {
            return GetTimeOffsetString(timestamp.ToServerLocalDateTime(), maxSeconds, showSeconds, ago);
        }

        // Seconds: a DateTime counts from now to it, a number is taken as seconds.
        private static long Seconds(object target)
        {
            if (target is DateTime)
            {
                return (long)((DateTime)target - TimeManager.GetServerLocalDateTime()).TotalSeconds;
            }
            return Convert.ToInt64(target);
        }

        public static DateTime GetFirstMondayZero(DateTime time)
        {
            int offset = ((int)time.DayOfWeek + 6) % 7;
            return time.Date.AddDays(-offset);
        }

        public static string GetDayOfWeekName(int dayOfWeek)
        {
            return LangDefined.GetText(((DayOfWeek)(dayOfWeek % 7)).ToString());
        }
    }
}
