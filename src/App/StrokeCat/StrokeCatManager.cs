/*
 * Holds the client copy of a daily stroke-the-cat state in static fields, filled from the server
 * replies to the c4292 init request and the c4291 refresh request. RefCatStrokeInit also hooks a
 * day-reset listener that clears the counters at the zero reset, and Relogining unhooks it. Each
 * change is announced through the three Action events, and the refresh reply passes a code for
 * what it changed.
 */
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
namespace Dalnoro.App.StrokeCat
{
    public static class StrokeCatManager
    {
        public static DateTime firstTime = DateTime.MinValue;

        public static bool isGetToday = false;

        /// <summary>
        /// True only when all of these hold: the first stroke of the day is recorded and falls
        /// today, no random award is held, the extra tries are below catDailyMaxExtend, and more
        /// than catIntervalTime seconds have passed since firstTime by server local time.
        /// </summary>
        public static bool isCanTryExtra
        {
            get
            {
                if (isGetToday && TimeManager.IsInTodayTimeLocal(firstTime) && randomAwardNum <= 0 && randomTimes < HotProjectDefined.catDailyMaxExtend && (TimeManager.GetServerLocalDateTime() - firstTime).TotalSeconds > HotProjectDefined.catIntervalTime)
                {
                    return true;
                }
                return false;
            }
        }

        public static int randomTimes = 0;

        public static int randomAwardNum = 0;

        private static float _refCatStrokeTime = 0;

        public static void Relogining()
        {
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            _refCatStrokeTime = 0;
        }

        /// <summary>
        /// c4292
        /// </summary>
        public static void RefCatStrokeInit()
        {
            // Clears local values first, so fields missing from the reply stay at their defaults
            // instead of keeping old data.
            firstTime = DateTime.MinValue;
            randomTimes = 0;
            randomAwardNum = 0;
            Action<SpRpcResult> successHandle = (SpRpcResult result) =>
            {
                if (result.Data["FirstTime"] != null)
                {
                    firstTime = TimeUtil.ToServerLocalDateTime(result.Data["FirstTime"].AsLong());
                }
                if (result.Data["RandomTimes"] != null)
                {
                    randomTimes = result.Data["RandomTimes"].AsInt();
                }
                if (result.Data["RandomAwardNum"] != null)
                {
                    randomAwardNum = result.Data["RandomAwardNum"].AsInt();
                }

                // isGetToday is derived from firstTime rather than sent, so a first time from an
                // earlier day counts as not done.
                isGetToday = TimeManager.IsInTodayTimeLocal(firstTime);

                DispatchCatStrokeInit();
            };

            SocketConnection.SendAsyncDiscRetry("c4292", null, successHandle);
            // Removing before adding keeps repeated init calls from stacking a second listener.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);

        }

        private static void TimeResetListener(TimeResetType obj)
        {
            // Only the zero-hour reset clears the daily counters. firstTime is left as it is, and
            // isGetToday stays false until a reply sets it again.
            if (obj == TimeResetType.Zero)
            {
                isGetToday = false;
                randomTimes = 0;
                randomAwardNum = 0;
                _refCatStrokeTime = 0;
                DispatchCatStrokeReset();
            }
        }

        /// <summary>
        /// c4291
        /// </summary>
        public static void RefCatStroke(bool isMask = true)
        {
            // Clearing the throttle stamp on failure lets the next call send at once.
            Action<SpRpcResult> failHandle = (SpRpcResult result) =>
            {
                _refCatStrokeTime = 0;
            };
            Action<SpRpcResult> successHandle = (SpRpcResult result) =>
            {
                _refCatStrokeTime = 0;
                byte type = 0;//0表示刷新，1表示是第一次完成 2表示获得额外随机奖励
                if (result.Data["FirstTime"] != null)
                {
                    // Code 1 is set only when today was not marked before this reply, so repeated
                    // refreshes report 0.
                    if (!isGetToday)
                    {
                        type = 1;
                    }
                    firstTime = TimeUtil.ToServerLocalDateTime(result.Data["FirstTime"].AsLong());

                    isGetToday = TimeManager.IsInTodayTimeLocal(firstTime);
                }
                if (result.Data["RandomTimes"] != null)
                {
                    randomTimes = result.Data["RandomTimes"].AsInt();
                }
                if (result.Data["RandomAwardNum"] != null)
                {
                    // Code 2 is set only when the award count moves from 0 to at least 1, and it
                    // overrides a code 1 set above.
                    var temp = randomAwardNum == 0;
                    randomAwardNum = result.Data["RandomAwardNum"].AsInt();
                    if(randomAwardNum>=1&& temp)
                    {
                        type = 2;
                    }
                }

                DispatchCatStrokeBack(type);
                PropertyManager.Clear();
            };

            // Drops calls made within 2 seconds of the last send by Unity's Time.time. Replies and
            // failures reset the stamp to 0, although while the stamp is 0 a call is still dropped
            // if Time.time itself is at most 2.
            if (UnityEngine.Time.time - _refCatStrokeTime <= 2)
            {
                return;
            }
            _refCatStrokeTime = UnityEngine.Time.time;

            // PropertyManager.OpenGet runs before the send, and PropertyManager.Clear runs in the
            // success handler after listeners have been notified.
            PropertyManager.OpenGet();
            // isMask picks between SendAsyncDiscRetry and ImplSendAsyncDiscRetry; both get the
            // same handlers.
            if (isMask)
            {
                SocketConnection.SendAsyncDiscRetry("c4291", null, successHandle, failHandle);
            }
            else
            {
                SocketConnection.ImplSendAsyncDiscRetry("c4291", null, successHandle, failHandle);
            }
        }

        public static Action OnCatStrokeReset;
        public static Action OnCatStrokeInit;
        public static Action<byte> OnCatStrokeBack;

        private static void DispatchCatStrokeReset()
        {
            if (OnCatStrokeReset != null)
            {
                OnCatStrokeReset();
            }
        }

        private static void DispatchCatStrokeInit()
        {
            if (OnCatStrokeInit != null)
            {
                OnCatStrokeInit();
            }
        }

        private static void DispatchCatStrokeBack(byte type)
        {
            if (OnCatStrokeBack != null)
            {
                OnCatStrokeBack(type);
            }
        }
    }
}
