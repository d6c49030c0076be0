// Stand-in for the client's TimeManager: the server clock, set from the server's timestamp and moving with the engine's frames.
// The server's push of the zone's daily reset is "time.zoneReset" (with an optional timestamp), the stand-in's own name: src names none.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Enums;
using Qingame.Utils;
using Qingame.Sproto;

namespace Dalnoro.App.TimeDate
{
    public static class TimeManager
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
        private static long _serverUtcTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        private static long _serverLocalTimestamp = _serverUtcTimestamp;
        private static long _serverTimeZone;
        private static float _syncRealtime = UnityEngine.Time.realtimeSinceStartup;
        // The real UTC time of the last sync with the server.
        private static DateTime _serverSyncUtcNow = DateTime.UtcNow;
        // The daily-reset listeners, under the name the hot-fix reads by reflection.
        private static Action<TimeResetType> _OnTimeReset;
        private static DateTime s_LastDay;

        public const string ZoneResetCommand = "time.zoneReset";

        static TimeManager()
        {
            SocketConnection.AddCommandListener(ZoneResetCommand, OnZoneResetTimeFromServer);
        }

        public static long loginTimestamp { get; set; }
        public static DateTime openServerDateTime { get; set; }

        public static long serverTimeZone
        {
            get { return _serverTimeZone; }
            set
            {
                _serverTimeZone = value;
                _serverLocalTimestamp = _serverUtcTimestamp + value;
            }
        }

        private static double elapsed
        {
            get { return UnityEngine.Time.realtimeSinceStartup - _syncRealtime; }
        }

        public static long serverLocalTimestamp
        {
            get { return _serverLocalTimestamp + (long)elapsed; }
        }

        public static DateTime serverLocalTodayStart
        {
            get { return GetServerLocalDateTime().Date; }
        }

        public static DateTime serverLocalTodayEnd
        {
            get { return serverLocalTodayStart.AddDays(1); }
        }

        public static void UpdateServerTimestamp(long timestamp)
        {
            _serverUtcTimestamp = timestamp;
            _serverLocalTimestamp = timestamp + _serverTimeZone;
            _syncRealtime = UnityEngine.Time.realtimeSinceStartup;
            _serverSyncUtcNow = DateTime.UtcNow;
            if (loginTimestamp == 0)
            {
                loginTimestamp = timestamp;
            }
            CheckReset();
        }

        public static DateTime GetServerLocalDateTime()
        {
            return Epoch.AddSeconds(_serverLocalTimestamp + elapsed);
        }

        public static DateTime GetZeroRefreshLocalDateTime()
        {
            return GetServerLocalDateTime();
        }

        public static DateTime GetFiveRefreshLocalDateTime()
        {
            return GetServerLocalDateTime().AddHours(-5);
        }

        public static bool IsInTodayTimeLocal(this long localTimestamp)
        {
            DateTime start = serverLocalTodayStart;
            DateTime time = Epoch.AddSeconds(localTimestamp);
            return time >= start && time < start.AddDays(1);
        }

        public static bool IsInTodayTimeLocal(this DateTime localTime)
        {
            DateTime start = serverLocalTodayStart;
            return localTime >= start && localTime < start.AddDays(1);
        }

        public static void AddTimeResetListener(Action<TimeResetType> listener)
        {
            if (listener == null || (_OnTimeReset != null && Array.IndexOf(_OnTimeReset.GetInvocationList(), listener) >= 0))
            {
                return;
            }
            if (_OnTimeReset == null)
            {
                s_LastDay = serverLocalTodayStart;
                Tick.AddSecondsInvoke(CheckReset);
            }
            _OnTimeReset += listener;
        }

        public static void RemoveTimeResetListener(Action<TimeResetType> listener)
        {
            _OnTimeReset -= listener;
        }

        // The server's push at the daily reset: it may carry the new server time, and the listeners are told.
        private static void OnZoneResetTimeFromServer(SpRpcResult result)
        {
            if (result != null && result.Data != null && result.Data.ContainsKey("timestamp"))
            {
                UpdateServerTimestamp(result.Data["timestamp"].AsLong());
            }
            s_LastDay = serverLocalTodayStart;
            if (_OnTimeReset != null)
            {
                _OnTimeReset(TimeResetType.Zero);
            }
        }

        private static void CheckReset()
        {
            DateTime today = serverLocalTodayStart;
            if (_OnTimeReset == null || today <= s_LastDay)
            {
                s_LastDay = today;
                return;
            }
            s_LastDay = today;
            if (_OnTimeReset != null)
            {
                _OnTimeReset(TimeResetType.Zero);
            }
        }
    }
}
