/*
 * Reads TimeManager's private _serverSyncUtcNow by reflection and returns the UTC time elapsed
 * since it.
 */
using System;

namespace Dalnoro.App.TimeDate
{
    public static class HotfixTimeManager
    {
        public static TimeSpan GetServerSyncTime()
        {
            var _serverSyncUtcNow = (DateTime)ClassPrivateTool.GetStaticNoPublicField(typeof(TimeManager), "_serverSyncUtcNow");
            return DateTime.UtcNow - _serverSyncUtcNow;
        }
    }
}
