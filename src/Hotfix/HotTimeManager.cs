/*
 * Adjusts TimeManager's handling of the server's zone reset so that a reset received during the
 * 23:00 hour moves the cached server clock forward to the next midnight. It does this by reading
 * and writing TimeManager's two private static timestamps through reflection. It then always runs
 * the original handler.
 */
using Qingame;
using System;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 2021/1/21 解决零点刷新时的时间戳问题
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(TimeManager))]
    class HotTimeManager
    {
        static wxb.Hotfix __Hotfix_OnZoneResetTimeFromServer;

        [ReplaceFunction]
        static void OnZoneResetTimeFromServer(Qingame.Sproto.SpRpcResult result)
        {
            try
            {
                // Only a reset that arrives while the server's local hour is 23 is corrected.
                // Example: at 23:59:30, addTime is 30, so both timestamps move forward 30 seconds.
                // The cast drops any fractional second.
                DateTime now = TimeManager.GetServerLocalDateTime();
                if (now.Hour == 23)
                {
                    long addTime = (long)(new DateTime(now.Year, now.Month, now.Day).AddDays(1) - now).TotalSeconds;
                    if (addTime > 0)
                    {
                        var ticks_ = (long)ClassPrivateTool.GetStaticNoPublicField(typeof(TimeManager), "_serverLocalTimestamp");
                        ticks_ += addTime;
                        ClassPrivateTool.SetStaticNoPublicField(typeof(TimeManager), "_serverLocalTimestamp", ticks_);

                        ticks_ = (long)ClassPrivateTool.GetStaticNoPublicField(typeof(TimeManager), "_serverUtcTimestamp");
                        ticks_ += addTime;
                        ClassPrivateTool.SetStaticNoPublicField(typeof(TimeManager), "_serverUtcTimestamp", ticks_);
                    }
                }
            }
            catch
            {

            }
            // Called outside the try, so the original handler runs even when reflection fails or
            // no adjustment was made.
            __Hotfix_OnZoneResetTimeFromServer.Invoke(null, result);
        }
    }
}
