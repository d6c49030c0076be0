/*
 * Replaces parts of ActivityCarnivalHandler to track a start date and a sequence value for each
 * carnival activity in static maps keyed by activity id. InitJson records the start from the "st"
 * field or the account creation day, and the sequence from "sq" or the definition's first
 * parameter. GetEndTime rolls an old start forward in 30-day periods and queues the activity. When
 * ActivityManager next reports its activity list, OnGetActivityListInfo clears award state for the
 * queued entries and their related activities. Reset subscribes to that event and OnLoginOut
 * unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Login;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof (ActivityCarnivalHandler))]
    internal class HotActivityCarnivalHandler
    {
        private static wxb.Hotfix __Hotfix_Reset;
        private static wxb.Hotfix __Hotfix_OnLoginOut;
        /// <summary>
        /// Raised at the end of each ClearDate, after award state has been reset.
        /// </summary>
        public static Action act;
        private static wxb.Hotfix __Hotfix_InitJson;
        /// <summary>
        /// _creatTimeDic holds the current period start per activity id, _squDic the sequence value
        /// per id, and _dic the activities waiting to be cleared on the next activity-list event.
        /// </summary>
        private static Dictionary<uint, DateTime> _creatTimeDic = new Dictionary<uint, DateTime>();
        private static Dictionary<uint, uint> _squDic = new Dictionary<uint, uint>();
        private static List<CarnivalInfo> _dic = new List<CarnivalInfo>();

        [ReplaceFunction]
        private static void Reset(ActivityCarnivalHandler handler)
        {
            // Start times are cleared before the original Reset runs. Removing the handler before
            // adding it keeps a single subscription when Reset is called more than once.
            _creatTimeDic.Clear();
            __Hotfix_Reset.Invoke(handler);
            _dic.Clear();
            _squDic.Clear();
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }

        [ReplaceFunction]
        private static void OnLoginOut(ActivityCarnivalHandler handler)
        {
            __Hotfix_OnLoginOut.Invoke(handler);
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            // Start times are kept here; only Reset clears them.
            _dic.Clear();
            _squDic.Clear();
        }

        private static void OnGetActivityListInfo()
        {
            // Only entries flagged isRefresh are cleared, and the queue empties either way.
            if (_dic == null || _dic.Count <= 0)
                return;
            for (var index = 0; index < _dic.Count; ++index)
                if (_dic[index].isRefresh)
                    ClearDate(_dic[index].info);
            _dic.Clear();
        }


        /// <summary>
        /// An unknown id returns default(DateTime), which equals DateTime.MinValue, and GetEndTime
        /// relies on that to detect a missing start.
        /// </summary>
        public static DateTime GetTimeById(uint id)
        {
            DateTime dateTime;
            _creatTimeDic.TryGetValue(id, out dateTime);
            return dateTime;
        }

        /// <summary>
        /// Checks apply in order: null info gives MaxValue, a server end time wins, and a first
        /// parameter of 1 means no end (MaxValue). Only the rolling 30-day case sets isClear, and a
        /// missing start defaults to the account creation day at midnight.
        /// </summary>
        public static DateTime GetEndTime(ActivityInfo info, out bool isClear)
        {
            isClear = false;
            if (info == null)
                return DateTime.MaxValue;
            if (info.severEndTime > DateTime.MinValue)
            {
                return info.severEndTime;
            }

            if (info.definition.GetParam_Index_1() == 1)
            {
                return DateTime.MaxValue;
            }

            isClear = true;
            var timeById = GetTimeById(info.id);
            if (timeById == DateTime.MinValue)
                _creatTimeDic[info.id] = timeById = new DateTime(UserManager.createdTime.Year,
                    UserManager.createdTime.Month, UserManager.createdTime.Day, 0, 0, 0);
            if (info != null)
            {
                // Moves forward by every full 30-day step that has passed. For example, a start
                // 65 days ago becomes 5 days ago, so the end shown is 25 days ahead.
                var elapsedDays = (TimeManager.GetServerLocalDateTime() - timeById).TotalDays;
                if (elapsedDays >= 30.0)
                {
                    // The rolled start is stored and the activity is queued, so its award data is
                    // cleared on the next activity-list event. The sequence is reset to the
                    // definition's first parameter, with 0 treated as 1.
                    timeById = timeById.AddDays(Math.Floor(elapsedDays / 30.0) * 30.0);
                    _creatTimeDic[info.id] = timeById;
                    if (_dic == null)
                        _dic = new List<CarnivalInfo>();
                    var carnivalInfo = new CarnivalInfo();
                    carnivalInfo.isRefresh = true;
                    carnivalInfo.info = info;
                    _dic.Add(carnivalInfo);
                    var i = (uint) info.definition.GetParam_Index_0();
                    _squDic[info.id] = i == 0U ? 1U : i;
                }
            }

            // On this path the end is 30 days after the start, which may have been rolled forward.
            return timeById.AddDays(30.0);
        }

        /// <summary>
        /// Resets claim state for the activity and for each related id that ActivityManager
        /// resolves: getAwardDict is emptied and pile-prize quests are reset through SetGetTimes.
        /// The activity's entry in the carnival's _openPrivilege map is set to false if present,
        /// and then act is raised.
        /// </summary>
        private static void ClearDate(ActivityInfo _info)
        {
            if (_info.definition.relationIds != null && _info.definition.relationIds.Length > 0)
            {
                for (var index = 0; index < _info.definition.relationIds.Length; ++index)
                {
                    var activityInfo = ActivityManager.GetActivityInfo(_info.definition.relationIds[index]);
                    if (activityInfo != null)
                    {
                        activityInfo.getAwardDict.Clear();
                        SetGetTimes(activityInfo);
                    }
                }
            }

            var privateField =
                ActivityManager.activityCarnival.GetPrivateField("_openPrivilege") as Dictionary<uint, bool>;
            if (privateField != null && privateField.ContainsKey(_info.id))
                privateField[_info.id] = false;
            _info.getAwardDict.Clear();
            SetGetTimes(_info);
            if (act != null)
                act();
        }

        /// <summary>
        /// Marks every pile-prize quest recorded for the activity id as unclaimed with step 0; ids
        /// without pile-prize entries are left alone.
        /// </summary>
        public static void SetGetTimes(ActivityInfo aInfo)
        {
            List<PilePrizeInfo> pilePrizeInfoList;
            if (ActivityManager.activityPilePrizeHandler.pilePrizeDict.TryGetValue(aInfo.id, out pilePrizeInfoList))
            {
                for (var index = 0; index < pilePrizeInfoList.Count; ++index)
                {
                    QuestInfo pilePrizeInfo = pilePrizeInfoList[index];
                    pilePrizeInfo.hasGetAward = false;
                    pilePrizeInfo.CurrentStep = 0L;
                }
            }
        }

        [ReplaceFunction]
        private static void InitJson(ActivityCarnivalHandler handler, ActivityInfo info, string json)
        {
            // The original InitJson runs first. The json is then decoded again to read the "st"
            // start time and "sq" sequence, each with its own fallback when absent.
            __Hotfix_InitJson.Invoke(handler, info, json);
            var hashtable = JsonUtil.jsonDecode(json) as Hashtable;
            if (hashtable[(object) "st"] != null)
            {
                var time = Convert.ToInt64(hashtable[(object) "st"]);
                _creatTimeDic[info.id] = time.ToServerLocalDateTime();
            }
            else
            {
                _creatTimeDic[info.id] = new DateTime(UserManager.createdTime.Year, UserManager.createdTime.Month,
                    UserManager.createdTime.Day, 0, 0, 0);
            }

            if (hashtable[(object) "sq"] != null)
            {
                _squDic[info.id] = Convert.ToUInt32(hashtable[(object) "sq"]);
            }
            else
            {
                var u = (uint) info.definition.GetParam_Index_0();
                _squDic[info.id] = u == 0U ? 1U : u;
            }

            // Calling GetEndTime straight away rolls an old start forward and queues clearing when
            // 30 or more days have passed; the returned end time is discarded.
            GetEndTime(info, out var _);
        }

        /// <summary>
        /// Returns the cached sequence, or caches and returns the definition's first parameter
        /// (with 0 becoming 1) for a known activity. Unknown ids return 0 and are not cached.
        /// </summary>
        public static uint isSeques(uint id)
        {
            if (_squDic.ContainsKey(id))
                return _squDic[id];
            var activityInfo = ActivityManager.GetActivityInfo(id);
            if (activityInfo != null)
            {
                var u = (uint) activityInfo.definition.GetParam_Index_0();
                _squDic[activityInfo.id] = u == 0U ? 1U : u;
                return _squDic[activityInfo.id];
            }

            return 0;
        }
    }

    /// <summary>
    /// Queue entry pairing an activity with whether its award state should be cleared.
    /// </summary>
    internal class CarnivalInfo
    {
        public bool isRefresh;
        public ActivityInfo info;
    }
}
