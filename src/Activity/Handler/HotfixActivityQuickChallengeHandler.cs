/*
 * Keeps per-activity daily counters of free and bought quick-challenge uses on the client.
 * ActivityQuickChallengeInfo stores the two counts with the time of their last update and zeroes
 * both once that time is no longer today. The handler keeps one such record per activity id in
 * _dict. InitJson loads counts and time from the activity's JSON, and AddFreeTimes and AddBuyTimes
 * bump a count and restamp the time. The GetLimit methods subtract the used counts from the first
 * child definition's limits, and Reset and OnLoginOut drop every record.
 */
using Qingame;
using Dalnoro;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Qingame.Utils;
using Qingame.Sproto;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.App.Activity;

namespace Activity.Handler
{
    public class ActivityQuickChallengeInfo
    {
        /// <summary>
        /// Time of the last count update; MinValue means it was never set, and then the counts are
        /// never auto-cleared.
        /// </summary>
        public DateTime time = DateTime.MinValue;

        /// <summary>
        /// Reading either count clears both when time falls on a day other than today, but time
        /// itself is left unchanged, so every later read keeps returning 0 until time is restamped.
        /// The setters store the value with no date check.
        /// </summary>
        private int _userFreeTimes; public int userFreeTimes
        {
            get
            {
                if (time != DateTime.MinValue
                    && !TimeManager.IsInTodayTimeLocal(time))
                {
                    _userFreeTimes = 0;
                    _userBuyTimes = 0;
                }
                return _userFreeTimes;
            }
            set
            {
                _userFreeTimes = value;
            }
        }

        private int _userBuyTimes; public int userBuyTimes
        {
            get
            {
                if (time != DateTime.MinValue
                    && !TimeManager.IsInTodayTimeLocal(time))
                {
                    _userFreeTimes = 0;
                    _userBuyTimes = 0;
                }
                return _userBuyTimes;
            }
            set
            {
                _userBuyTimes = value;
            }
        }

        /// <summary>
        /// Runs the same day check as the getters, explicitly, before an increment.
        /// </summary>
        public void CheckTime()
        {
            if (time != DateTime.MinValue
                && !TimeManager.IsInTodayTimeLocal(time))
            {
                _userFreeTimes = 0;
                _userBuyTimes = 0;
            }
        }
    }

    public class ActivityQuickChallengeHandler : BaseActivityHandler
    {
        /// <summary>
        /// One record per activity id; entries are created by Initialize or on first lookup and
        /// removed only by Reset or OnLoginOut.
        /// </summary>
        private Dictionary<uint, ActivityQuickChallengeInfo> _dict = new Dictionary<uint, ActivityQuickChallengeInfo>();

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        /// <summary>
        /// Adds an empty record for a new id and leaves an existing one untouched, so counts
        /// already loaded survive re-initialization.
        /// </summary>
        public override void Initialize(ActivityInfo activityInfo)
        {
            if (activityInfo != null && !_dict.ContainsKey(activityInfo.id))
            {
                _dict[activityInfo.id] = new ActivityQuickChallengeInfo();
            }
        }

        /// <summary>
        /// Get-or-create: a missing id gets a fresh zeroed record that is stored in _dict.
        /// </summary>
        private ActivityQuickChallengeInfo GetActivityQuickChallengeInfo(uint id)
        {
            ActivityQuickChallengeInfo info;
            if (!_dict.TryGetValue(id, out info))
            {
                info = new ActivityQuickChallengeInfo();
                _dict[id] = info;
            }
            return info;
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            if (info != null)
            {
                ActivityQuickChallengeInfo activityInfo = GetActivityQuickChallengeInfo(info.id);
                // Keys ft, bt and lt carry the free count, the buy count and the last-update time;
                // an absent key leaves that field unchanged. The counts are stored before lt is
                // applied, and since the setters skip the day check, a stale lt only takes effect
                // when the counts are next read.
                if (!string.IsNullOrEmpty(json))
                {
                    Hashtable informations = JsonUtil.jsonDecode(json) as Hashtable;
                    if (informations != null)
                    {
                        if (informations["ft"] != null)
                        {
                            activityInfo.userFreeTimes = Convert.ToInt32(informations["ft"]);
                        }
                        if (informations["bt"] != null)
                        {
                            activityInfo.userBuyTimes = Convert.ToInt32(informations["bt"]);
                        }

                        if (informations["lt"] != null)
                        {
                            activityInfo.time = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(informations["lt"]));
                        }
                    }
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        /// <summary>
        /// Drops all records so the next account starts from empty counts.
        /// </summary>
        public override void OnLoginOut()
        {
            _dict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            _dict.Clear();
        }

        /// <summary>
        /// aInfo must not be null; an activity with no record counts as 0 uses.
        /// </summary>
        public int GetUsedFreeTimes(ActivityInfo aInfo)
        {
            ActivityQuickChallengeInfo def;
            if (_dict.TryGetValue(aInfo.id, out def))
            {
                return def.userFreeTimes;
            }
            return 0;
        }

        /// <summary>
        /// Returns the remaining free uses for the current QuickChallenge activity, which is also
        /// passed out through aInfo. Example: freeTimes 3 with 5 used gives -2, clamped to 0; no
        /// activity or no child definitions gives 0.
        /// </summary>
        public int GetLimitFreeTimes(out ActivityInfo aInfo)
        {
            aInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.QuickChallenge, true);
            if (aInfo != null && aInfo.definition.childList.Count > 0)
            {
                int leftTimes = (aInfo.definition.childList[0] as ActivityQuickChallengeDefintion).freeTimes - GetUsedFreeTimes(aInfo);
                if (leftTimes < 0)
                {
                    leftTimes = 0;
                }
                return leftTimes;
            }
            return 0;
        }

        public int GetUserBuyTimes(ActivityInfo aInfo)
        {
            ActivityQuickChallengeInfo def;
            if (_dict.TryGetValue(aInfo.id, out def))
            {
                return def.userBuyTimes;
            }
            return 0;
        }

        /// <summary>
        /// Same as GetLimitFreeTimes, but against the buyTimes limit and the buy count.
        /// </summary>
        public int GetLimitBuyTimes(out ActivityInfo aInfo)
        {
            aInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.QuickChallenge, true);
            if (aInfo != null && aInfo.definition.childList.Count > 0)
            {
                int leftTimes = (aInfo.definition.childList[0] as ActivityQuickChallengeDefintion).buyTimes - GetUserBuyTimes(aInfo);
                if (leftTimes < 0)
                {
                    leftTimes = 0;
                }
                return leftTimes;
            }
            return 0;
        }

        /// <summary>
        /// CheckTime clears counts left from an earlier day before the increment, then time is
        /// restamped to server-local now. Example: 2 uses stamped yesterday become 0, then 1,
        /// stamped today. A null activity does nothing.
        /// </summary>
        public void AddFreeTimes(ActivityInfo activityInfo)
        {
            if (activityInfo != null)
            {
                var info = GetActivityQuickChallengeInfo(activityInfo.id);
                info.CheckTime();
                info.userFreeTimes++;
                info.time = TimeManager.GetServerLocalDateTime();
            }
        }

        /// <summary>
        /// Bought-use counterpart of AddFreeTimes, with the same reset, increment, stamp order.
        /// </summary>
        public void AddBuyTimes(ActivityInfo activityInfo)
        {
            if (activityInfo != null)
            {
                var info = GetActivityQuickChallengeInfo(activityInfo.id);
                info.CheckTime();
                info.userBuyTimes++;
                info.time = TimeManager.GetServerLocalDateTime();
            }
        }
    }
}
