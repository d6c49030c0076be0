/*
 * Tracks three things for each activity id: a start date, a sequence number and an
 * ActivityDoctorLabExInfo. These live in static maps that InitJson fills from the activity's JSON
 * before it delegates to the stored handle. Without a server-set end time, the activity runs in
 * rolling 30-day windows from the stored start. When a window has passed, the reward data, award
 * flags and sequence are reset, either at InitJson or lazily in GetEndTime. OnLoginOut and Reset
 * clear all three maps before delegating.
 */
using Qingame.Sproto;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Qingame.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(global::Dalnoro.App.Activity.ActivityDoctorLabHandler))]
    internal class HotActivityDoctorLabHandler
    {
        private static wxb.Hotfix __Hotfix_InitJson;
        private static wxb.Hotfix __Hotfix_OnLoginOut;
        private static wxb.Hotfix __Hotfix_Reset;
        private static wxb.Hotfix __Hotfix_JoinActivity;

        private static Dictionary<uint, DateTime> _startTime = new Dictionary<uint, DateTime>();
        private static Dictionary<uint, uint> _squDic = new Dictionary<uint, uint>();
        private static Dictionary<uint, ActivityDoctorLabExInfo> _exInfoDict = new Dictionary<uint, ActivityDoctorLabExInfo>();

        /// <summary>
        /// Creates and stores an empty entry on first lookup, so callers always get a non-null
        /// object for any id.
        /// </summary>
        public static ActivityDoctorLabExInfo GetExInfo(uint id)
        {
            ActivityDoctorLabExInfo info = null;
            if (!_exInfoDict.TryGetValue(id, out info))
            {
                info = new ActivityDoctorLabExInfo();
                _exInfoDict[id] = info;
            }

            return info;
        }
        public static bool IsActivationGroup1(uint id)
        {
            return GetExInfo(id).IsActivationGroup1();
        }

        public static DateTime GetStartTime(ActivityInfo info)
        {
            if (info != null && _startTime.ContainsKey(info.id))
            {
                return _startTime[info.id];
            }

            // With no stored start, or a null info, the window starts at today's server-local
            // midnight.
            return Dalnoro.App.TimeDate.TimeManager.serverLocalTodayStart;
        }

        public static DateTime GetEndTime(ActivityInfo info)
        {
            // A server-configured end time takes precedence over the rolling window.
            if (info != null && info.severEndTime > DateTime.MinValue)
            {
                return info.severEndTime;
            }

            DateTime artTime = GetStartTime(info);
            if (info != null)
            {
                // At most one 30-day step per call. For example, with a start 65 days back, one
                // call moves it to 35 days back, and the next call, still at 30 days or more,
                // moves it again.
                if ((Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime() - artTime).TotalDays >= 30)
                {
                    artTime = artTime.AddDays(30);
                    _startTime[info.id] = artTime;
                    //重置时清空活动奖励标记
                    ActivityDoctorLabData data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(info.id);
                    if (data != null)
                    {
                        data.SetData(new Hashtable());
                        info.getAwardDict.Clear();
                    }

                    // A definition param of 0 maps to sequence 1, so a known activity never gets
                    // sequence 0.
                    uint defaultSequence = (uint)info.definition.param;
                    _squDic[info.id] = defaultSequence == 0 ? 1 : defaultSequence;
                }
            }

            // For example, a start on the 1st gives an end on the 31st.
            return artTime.AddDays(30);// 不足30天,向后推迟30天，这个配置项仅用于客户端倒计时
        }

        [ReplaceFunction]
        static new void InitJson(ActivityDoctorLabHandler source, ActivityInfo info, string json)
        {
            bool isReset = false;
            Hashtable table = JsonUtil.jsonDecode(json) as Hashtable;
            // The default sequence is set before the JSON is examined, so it remains when the JSON
            // does not decode to a table or lacks "sq".
            uint defaultSequence = (uint)info.definition.param;
            _squDic[info.id] = defaultSequence == 0 ? 1 : defaultSequence;
            if (table != null)
            {
                if (table["sq"] != null)
                {
                    _squDic[info.id] = Convert.ToUInt32(table["sq"]);
                }

                if (info.severEndTime == DateTime.MinValue)//活动不是在线配置时间的话，客户端根据存储的开启时间来判断是否重置
                {
                    if (table["st"] != null)
                    {
                        DateTime startTime = Dalnoro.App.TimeDate.TimeUtil.ToServerLocalDateTime(Convert.ToInt64(table["st"]));
                        // Cut to midnight, so with a start at 15:00 on the 1st, a reset triggers
                        // from 00:00 on the 31st.
                        startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
                        if ((Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime() - startTime).TotalDays >= 30)
                        {
                            isReset = true;
                            uint resetSequence = (uint)info.definition.param;
                            _squDic[info.id] = resetSequence == 0 ? 1 : resetSequence;
                        }
                        // The start date is stored even when a reset is flagged, so GetEndTime
                        // later moves it forward in 30-day steps.
                        _startTime[info.id] = startTime;
                    }
                    else
                    {
                        // Without "st", the server start time becomes the window start.
                        _startTime[info.id] = info.severStartTime;
                    }
                }

                ActivityDoctorLabExInfo exInfo = GetExInfo(info.id);
                if (table["maex"] != null)
                {
                    // maex, mbex and mcex go to slots 1, 2 and 3; only slot 1 is read by
                    // IsActivationGroup1.
                    exInfo.maexDic[1] = Convert.ToUInt32(table["maex"]);
                }
                if (table["mbex"] != null)
                {
                    exInfo.maexDic[2] = Convert.ToUInt32(table["mbex"]);
                }
                if (table["mcex"] != null)
                {
                    exInfo.maexDic[3] = Convert.ToUInt32(table["mcex"]);
                }
            }
            __Hotfix_InitJson.Invoke(source, info, json);
            // Runs after the delegated call, so the empty-table SetData and the cleared award and
            // ex-info maps are the final state for a reset activity, whatever that call set.
            if (isReset)
            {
                ActivityDoctorLabData data = source.GetDoctorLabData(info.id);
                if (data != null)
                {
                    data.SetData(new Hashtable());
                    info.getAwardDict.Clear();
                }
                // After this, IsActivationGroup1 returns false for the activity until maex arrives
                // again.
                GetExInfo(info.id).maexDic.Clear();
            }
        }

        [ReplaceFunction]
        static new void OnLoginOut(ActivityDoctorLabHandler source)
        {
            // Caches are emptied before delegating, so the next InitJson rebuilds each activity
            // from scratch.
            _squDic.Clear();
            _startTime.Clear();
            _exInfoDict.Clear();
            __Hotfix_OnLoginOut.Invoke(source);
        }

        [ReplaceFunction]
        static new void Reset(ActivityDoctorLabHandler source)
        {
            _squDic.Clear();
            _startTime.Clear();
            _exInfoDict.Clear();
            __Hotfix_Reset.Invoke(source);
        }

        /// <summary>
        /// Falls back to the definition's param (0 mapped to 1) and caches it. It returns 0 only
        /// when ActivityManager has no info for the id.
        /// </summary>
        public static uint isSeques(uint id)
        {
            if (_squDic.ContainsKey(id))
            {
                return _squDic[id];
            }
            else
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(id);
                if (info != null)
                {
                    uint defaultSequence = (uint)info.definition.param;
                    _squDic[info.id] = defaultSequence == 0 ? 1 : defaultSequence;
                    return _squDic[info.id];
                }
            }
            return 0;
        }

        [ReplaceFunction]
        public static new void JoinActivity(ActivityDoctorLabHandler source, SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList,
            int paramResult1, bool flag, object inside)
        {

        }
    }
}
