/*
 * Tracks tour purchases for an activity, keeping one ActivityTourInfo per activity id, created
 * lazily by GetActivityTourInfo. InitJson loads the purchase times, the join-award flag, the last
 * purchase time and the daily count from server JSON. JoinActivity updates the same data after a
 * purchase, an award claim or a join-award claim. ActivityTourInfo.GetTourTime finds the current
 * unclaimed purchase, and NotNarrowActivityOpenRange combines it with GetJoinEndTime to choose the
 * activity's show state.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Scene;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Property;

namespace Dalnoro.App.Activity
{    
	/// <summary>
    /// 处理议仙会活动
    /// </summary>
    public class ActivityTourHandler : BaseActivityHandler
    {
        /// <summary>
        /// Codes compared with param in JoinActivity to pick purchase, award claim or join-award
        /// handling.
        /// </summary>
        public static int Buy = 1;
        public static int GetAward = 2;
        public static int GetJoinAward = 3;

        private Dictionary<uint, ActivityTourInfo> _dict = new Dictionary<uint, ActivityTourInfo>();
        public Action<uint> OnTimeLeft;

		/// <summary>
        /// 根据活动获取活动数据
		/// </summary>
        public ActivityTourInfo GetActivityTourInfo(ActivityInfo info)
        {
            ActivityTourInfo temp = null;
            if (!_dict.TryGetValue(info.id, out temp))
            {
                temp = new ActivityTourInfo();
                temp.activityInfo = info;
                _dict[info.id] = temp;
            }
            return temp;
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            
        }

        /// <summary>
        /// 获取显示活动标志位
        /// </summary>
        /// <param name="info">指定活动</param>
        /// <returns>标记位</returns>
        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10115;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            
        }

        /// <summary>
        /// A tour can be bought only if it would finish at least 5 seconds before the activity
        /// ends. Example: def.time 3600 with the end 3000 seconds away returns false. An activity
        /// with no end time always returns true.
        /// </summary>
        public bool IsBuyTime(ActivityInfo info, ActivityTourDefinition def)
        {
            DateTime dateTime = TimeManager.GetServerLocalDateTime().AddSeconds(def.time + 5);
            if (info.endTime != DateTime.MinValue && info.endTime <= dateTime)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取活动可参与结束时间
        /// </summary>
        /// <returns>返回结束时间</returns>
        public DateTime GetJoinEndTime(ActivityInfo info)
        {
            if (info.endTime == DateTime.MinValue || info.endTime == DateTime.MaxValue)
            {
                return DateTime.MinValue;
            }
            if (info.definition.joinTime > 0)
            {
                return info.endTime.AddSeconds(-info.definition.joinTime);
            }
            long max = 0;
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                ActivityTourDefinition def = info.definition.childList[i] as ActivityTourDefinition;
                if (max == 0 || max > def.time)
                {
                    max = def.time;
                }
            }
            return info.endTime.AddSeconds(-max);
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            if (info == null || string.IsNullOrEmpty(json))
                return;
            Hashtable hashtable = JsonUtil.jsonDecode(json) as Hashtable;
            if (hashtable != null)
            {
                ActivityTourInfo att = GetActivityTourInfo(info);
                //lt 购买信息  buyTimeDict
                if (hashtable["lt"] != null)
                {
                    // The lt table replaces all stored purchase times rather than merging with
                    // them.
                    att.buyTime.Clear();
                    Hashtable tempHashtable = hashtable["lt"] as Hashtable;
                    foreach (DictionaryEntry buy in tempHashtable)
                    {
                        att.buyTime[Convert.ToUInt32(buy.Key)] = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(buy.Value));
                    }
                }
                //get 是否领取入场奖励   getedJoin
                if (hashtable["get"] != null)
                {
                    att.getedJoin = Convert.ToInt32(hashtable["get"]) == 1;
                }
                //rt 最近购买日期  lastTime
                if (hashtable["rt"] != null)
                {
                    att.lastTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(hashtable["rt"]));
                }
                //ts 今日购买次数  times
                if (hashtable["ts"] != null)
                {
                    att.times = Convert.ToInt32(hashtable["ts"]);
                    // rt is read before ts, so this check uses the new lastTime. The count is
                    // zeroed when the last purchase was on an earlier day, but kept when lastTime
                    // lies in the future.
                    if (!TimeManager.IsInTodayTimeLocal(att.lastTime) && att.lastTime <= TimeManager.GetServerLocalDateTime())
                    {
                        att.times = 0;
                    }
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (!object.Equals(param, null) && param != null)
            {
                ActivityTourInfo data = GetActivityTourInfo(info);
                if (param == Buy)
                {
                    // The purchase time is stored both as lastTime and under the sub id, with the
                    // same value; GetTourTime matches on that equality. Clearing getAwardDict
                    // resets the award counts for the new tour.
                    data.lastTime = TimeManager.GetServerLocalDateTime();
                    data.buyTime[subId] = data.lastTime;
                    data.times++;
                    data.activityInfo.getAwardDict.Clear();
                }
                else if (param == GetAward)
                {
                    // Counts claims per sub id, starting at 1 on the first claim.
                    if (info.getAwardDict.ContainsKey(subId))
                    {
                        info.getAwardDict[subId]++;
                    }
                    else
                    {
                        info.getAwardDict[subId] = 1;
                    }
                }
                else if (param == GetJoinAward)
                {
                    data.getedJoin = true;
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        /// <summary>
        /// Logging out and Reset both drop all cached tour data, so it is rebuilt on the next
        /// lookup or InitJson.
        /// </summary>
        public override void OnLoginOut()
        {
            _dict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        public override void Reset()
        {
            _dict.Clear();
        }

        /// <summary>
        /// 获取活动显示状态
        /// </summary>
        public ActivityShowState NotNarrowActivityOpenRange(ActivityInfo info)
        {
            uint subId = 0;
            GetActivityTourInfo(info).GetTourTime(out subId);
            if (subId != 0)
            {
                return ActivityShowState.Process;
            }
            DateTime joinEndTime = GetJoinEndTime(info);
            if (joinEndTime != DateTime.MinValue && joinEndTime <= TimeManager.GetServerLocalDateTime())
            {
                return ActivityShowState.OverDue;
            }
            return ActivityShowState.Process;
        }

        public void DispatchTimeLeft(uint id)
        {
            if (OnTimeLeft != null)
            {
                OnTimeLeft(id);
            }
        }
    }

    /// <summary>
    /// 登仙会活动数据
    /// </summary>
    public class ActivityTourInfo
    {
        public ActivityInfo activityInfo;

        /// <summary>
        /// 充值id，时间。相应的充值成功的时间
        /// </summary>
        public Dictionary<uint, DateTime> buyTime = new Dictionary<uint, DateTime>();

        /// <summary>
        /// 是否领取入场奖励
        /// </summary>
        public bool getedJoin;

        /// <summary>
        /// 最近购买时间
        /// </summary>
        public DateTime lastTime = DateTime.MinValue;

        /// <summary>
        /// Purchase count for the day of lastTime; InitJson zeroes it when lastTime falls on an
        /// earlier day.
        /// </summary>
        public int times;

        /// <summary>
        /// 是否能领取入门奖励
        /// </summary>
        public bool canGetJoin
        {
            get
            {
                if (getedJoin == true)
                    return false;
                // Only the first child definition is checked, and a join award exists only when
                // its joinItemId is nonzero.
                if (activityInfo == null || activityInfo.definition.childList.Count <= 0)
                    return false;
                ActivityTourDefinition definiton = activityInfo.definition.childList[0] as ActivityTourDefinition;
                if (definiton == null || definiton.joinItemId == 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Looks for the purchase whose time equals lastTime and whose sub id has no claimed award,
        /// and returns that time plus the tour's duration. Example: bought at 10:00 with time 3600
        /// gives 11:00. When nothing matches, subId is 0 and MinValue is returned.
        /// </summary>
        public DateTime GetTourTime(out uint subId)
        {
            foreach (KeyValuePair<uint, DateTime> item in buyTime)
            {
                int hasGetAward;
                activityInfo.getAwardDict.TryGetValue(item.Key, out hasGetAward);
                if (item.Value == lastTime && hasGetAward == 0)
                {
                    BaseChildActivityDefinition daily = activityInfo.definition.childList.Find(p => p.subId == item.Key);
                    if (daily != null)
                    {
                        ActivityTourDefinition definition = daily as ActivityTourDefinition;
                        subId = item.Key;
                        DateTime time = item.Value;
                        time = time.AddSeconds(definition.time);
                        return time;
                    }
                }
            }
            subId = 0;
            return DateTime.MinValue;
        }
    }
}
