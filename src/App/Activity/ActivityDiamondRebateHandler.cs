/*
 * Tracks, for each diamond-rebate activity, how many diamonds the player spent on each activity
 * day, the rebate rate for that day and the rebate already recorded. Reset subscribes to the
 * pay-amount and diamond-change events. Spending (a negative diamond change) adds to the current
 * day's saved amount. A payment raises the activity's step and can raise that day's rate through
 * the definition's payNum thresholds. InitJson and InitGotJson load server state keyed by day,
 * counting from 1, and the public getters read it back. Event-driven updates notify listeners
 * through OnActivityDataChange with the activity id and day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Activity
{
    public class ActivityDiamondRebateHandler : BaseActivityHandler
    {
        /// <summary>
        /// State per activity id, created on demand by GetData with force set, and emptied on Reset
        /// and on logout.
        /// </summary>
        public Dictionary<uint, ActivityDiamondRebateData> datas = new Dictionary<uint, ActivityDiamondRebateData>();

        /// <summary>
        /// Raised with (activity id, day) after a spending or payment update; day is the 1-based
        /// activity day computed from server local time.
        /// </summary>
        public System.Action<uint, uint> OnActivityDataChange;

        /// <summary>
        /// Per-activity record whose three dictionaries are all keyed by activity day, with 1 for
        /// the first day.
        /// </summary>
        public class ActivityDiamondRebateData
        {
            public uint id;

            public ActivityInfo ActivityInfo
            {
                get
                {
                    // Looked up again on every access rather than cached in the record.
                    return ActivityManager.GetActivityInfo(id);
                }
            }

            //档次储蓄金额
            public Dictionary<uint, long> save = new Dictionary<uint, long>();
            /// <summary>
            /// Rebate per day as loaded by InitGotJson; a day with no entry counts as nothing
            /// recorded, which GetDayRebate reports as -1.
            /// </summary>
            public Dictionary<uint, long> rebate = new Dictionary<uint, long>();
            //储蓄返利率
            public Dictionary<uint, float> saveRate = new Dictionary<uint, float>();
        }
        /// <summary>
        /// Returns the amount saved on that day, or 0 when the activity has no record or nothing
        /// was saved that day.
        /// </summary>
        public long GetDaySave(uint activityId, uint day)
        {
            ActivityDiamondRebateData data = GetData(activityId);
            if (data != null)
                if (data.save.TryGetValue(day, out long saved))
                    return saved;
            return 0;
        }
        /// <summary>
        /// Sums each day's saved amount times that day's rate, flooring each day before adding: 150
        /// at 0.3 gives 45 and 99 at 0.3 gives 29 (29.7 floored), so the total is 74. Every day in
        /// save needs a matching saveRate entry; DiamondCost sets one when it first records a day.
        /// </summary>
        public long GetAllSave(uint activityId)
        {
            long total = 0;
            ActivityDiamondRebateData data = GetData(activityId);
            if (data != null)
            {
                foreach (var item in data.save)
                {
                    total += (long)Math.Floor(data.save[item.Key] * data.saveRate[item.Key]);
                }
            }
            return total;
        }
        /// <summary>
        /// Returns the stored rate for the day if there is one. Otherwise it returns the highest
        /// rate stored for any day, but never less than the definition's first rebate tier. With
        /// tier 0 at 0.1 and stored rates {1: 0.2, 2: 0.15}, day 3 gets 0.2.
        /// </summary>
        public float GetDaySaveRate(uint activityId, uint day)
        {
            ActivityDiamondRebateData data = GetData(activityId);
            if (data != null)
                if (data.saveRate.TryGetValue(day, out float rate))
                    return rate;
            // The tier tables are read only from the first child definition.
            ActivityDiamondRebateDefintion def = ActivityManager.GetActivityInfo(activityId).definition.childList[0] as ActivityDiamondRebateDefintion;
            float c = def.rebate[0];
            if (data != null)
                foreach (var item in data.saveRate)
                {
                    if (item.Value > c)
                        c = item.Value;
                }
            return c;
        }
        public long GetDayRebate(uint activityId, uint day)
        {
            ActivityDiamondRebateData data = GetData(activityId);
            if (data != null)
                if (data.rebate.TryGetValue(day, out long rebate))
                    return rebate;
            // -1 separates "no rebate recorded" from a recorded rebate of 0.
            return -1;
        }
        /// <summary>
        /// Empties all state and subscribes both handlers again; removing each one before adding it
        /// keeps repeated Reset calls from registering it twice.
        /// </summary>
        public override void Reset()
        {
            datas.Clear();
            ActivityManager.OnPayAmountEvent -= OnPayAmount;
            ActivityManager.OnPayAmountEvent += OnPayAmount;
            HotUserManager.DiamondChange -= DiamondCost;
            HotUserManager.DiamondChange += DiamondCost;
        }

        /// <summary>
        /// Unsubscribes as well as clearing, so no spending or payment is counted until the next
        /// Reset.
        /// </summary>
        public override void OnLoginOut()
        {
            datas.Clear();
            ActivityManager.OnPayAmountEvent -= OnPayAmount;
            HotUserManager.DiamondChange -= DiamondCost;
        }

        /// <summary>
        /// obj is the diamond delta. Only a negative delta (spending) counts, and its size is added
        /// to the current day of each diamond-rebate activity in the returned list.
        /// </summary>
        private void DiamondCost(long obj)
        {
            if (obj < 0)
            {
                foreach (var item in ActivityManager.GetActivityListByType(HotfixActivityType.diamondRebate, true))
                {
                    ActivityDiamondRebateData data = GetData2(item, true);
                    if (item.definition != null)
                    {
                        ActivityDiamondRebateDefintion def = item.definition.childList[0] as ActivityDiamondRebateDefintion;
                        // The day is the ceiling of the days elapsed since startTime: 0.3 days
                        // after the start gives day 1, and 1.2 days gives day 2.
                        uint day = (uint)Math.Ceiling((TimeManager.GetServerLocalDateTime() - item.startTime).TotalDays);
                        // Spending is recorded only up to def.addLastDay; the notification below
                        // fires even after that day.
                        if (def.addLastDay >= day)
                        {
                            if (data.save.ContainsKey(day))
                            {
                                data.save[day] += -obj;
                            }
                            else
                            {
                                // The first spend of a day also fixes that day's rate when no
                                // payment has set one yet. It takes GetDaySaveRate's fallback,
                                // which is the highest rate stored so far or the first tier.
                                data.save[day] = -obj;
                                if (!data.saveRate.ContainsKey(day))
                                {
                                    data.saveRate[day] = GetDaySaveRate(item.id, day);
                                }
                            }
                        }
                        OnActivityDataChange?.Invoke(item.id, day);
                    }
                }
            }
        }
        /// <summary>
        /// obj is a payment amount. For each activity still within addLastDay, the payment is added
        /// to the activity's step. The day's rate then becomes the rebate of the last tier, in
        /// array order, whose payNum the step reaches. With payNum {10, 50, 100}, rebate {0.1, 0.2,
        /// 0.3} and a step of 60, the rate is set to 0.2. payNum must be at least as long as
        /// rebate.
        /// </summary>
        void OnPayAmount(int obj)
        {
            foreach (var item in ActivityManager.GetActivityListByType(HotfixActivityType.diamondRebate, true))
            {
                ActivityDiamondRebateData data = GetData2(item, true);
                if (item.definition != null)
                {
                    uint day = (uint)Math.Ceiling((TimeManager.GetServerLocalDateTime() - item.startTime).TotalDays);
                    ActivityDiamondRebateDefintion def = item.definition.childList[0] as ActivityDiamondRebateDefintion;
                    if (def.addLastDay >= day)
                    {
                        // The step accumulates over the whole activity, not per day, so tiers
                        // reached earlier stay reached on later days.
                        item.step += obj;
                        for (int i = 0; i < def.rebate.Length; i++)
                        {
                            if (item.step >= def.payNum[i])
                            {
                                data.saveRate[day] = def.rebate[i];
                            }
                        }
                        OnActivityDataChange?.Invoke(item.id, day);
                    }
                }
            }
        }
        /// <summary>
        /// Acts only when arg1 equals 2 and arg2 is negative. It then adds the decrease to the
        /// current day's save for each diamond-rebate activity within addLastDay, which requires
        /// that day to already have an entry.
        /// </summary>
        void OnCountItemChange(uint arg1, long arg2)
        {
            if (arg1 == 2)
            {
                if (arg2 < 0)
                {
                    foreach (var item in ActivityManager.GetActivityListByType(HotfixActivityType.diamondRebate, true))
                    {
                        ActivityDiamondRebateData data = GetData2(item, true);
                        if (item.definition != null)
                        {
                            ActivityDiamondRebateDefintion def = item.definition.childList[0] as ActivityDiamondRebateDefintion;
                            uint day = (uint)Math.Ceiling((TimeManager.GetServerLocalDateTime() - item.startTime).TotalDays);
                            if (def.addLastDay >= day)
                            {
                                data.save[day] += -arg2;
                            }
                            OnActivityDataChange?.Invoke(item.id, day);
                        }
                    }
                }
            }
        }
        void OnItemChange()
        {

        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {

        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        /// <summary>
        /// Loads server state. "re" is a list of per-day rates and "cd" a list of per-day saved
        /// amounts, and list index 0 becomes day 1. {"re":[0.1,0.2],"cd":[300]} gives saveRate
        /// {1:0.1, 2:0.2} and save {1:300}. The dictionaries are not cleared first, so days that
        /// are not in the lists keep their old values.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            ActivityDiamondRebateData data = GetData2(info, true);
            Hashtable table = JsonUtil.jsonDecode(json) as Hashtable;
            if (table != null && table.Count > 0)
            {
                if (table["re"] != null)
                {
                    ArrayList rates = table["re"] as ArrayList;
                    if (rates != null)
                    {
                        for (uint i = 0; i < rates.Count; i++)
                        {
                            float rate = Convert.ToSingle(rates[(int)i]);
                            data.saveRate[i + 1] = rate;
                        }
                    }
                }
                if (table["cd"] != null)
                {
                    ArrayList saves = table["cd"] as ArrayList;
                    if (saves != null)
                    {
                        for (uint i = 0; i < saves.Count; i++)
                        {
                            long saved = Convert.ToInt64(saves[(int)i]);
                            data.save[i + 1] = saved;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads an object that maps a day, written as a key, to a rebate amount; {"3":500} stores
        /// rebate[3] = 500 and overwrites any earlier value for that day.
        /// </summary>
        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            ActivityDiamondRebateData data = GetData2(info, true);
            Hashtable table = JsonUtil.jsonDecode(gotJson) as Hashtable;
            if (table != null && table.Count > 0)
            {
                foreach (DictionaryEntry item in table)
                {
                    uint day = Convert.ToUInt32(item.Key);
                    long rebate = Convert.ToInt64(item.Value);
                    data.rebate[day] = rebate;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the stored record for id. With force set, a missing record is created with its
        /// id and stored; without it, an unknown id gives null.
        /// </summary>
        private ActivityDiamondRebateData GetData(uint id, bool force = false)
        {
            if (datas.TryGetValue(id, out ActivityDiamondRebateData data))
            {
                return data;
            }
            else if (force)
            {
                data = new ActivityDiamondRebateData();
                data.id = id;
                datas[id] = data;
                return data;
            }
            return null;
        }

        private ActivityDiamondRebateData GetData2(ActivityInfo info, bool force = false)
        {
            return GetData(info.id, force);
        }

        /// <summary>
        /// Creates the record up front so the event handlers and getters find it.
        /// </summary>
        public override void Initialize(ActivityInfo activityInfo)
        {
            GetData2(activityInfo, true);
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 9;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }
    }

}
