/*
 * Holds love-gift activity state for each activity: the award id list, purchase counters, the
 * claimed step count and the cost taken from the first child definition. InitJson loads this from
 * the server JSON. JoinActivity applies each operation result by its code and raises the matching
 * event. GetInfoList lazily pairs award ids with child definitions and caches the result until
 * Reset clears it.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using System;
using System.Collections;
using Dalnoro.Defined;
using Qingame.Utils;

namespace Dalnoro.App.Activity
{
    /// <summary>
    /// One award slot, linking an id from the award list to its child definition.
    /// </summary>
    public class ActivityLoveGiftSubInfo
    {
        public ActivityLoveGiftDefinition def;  // 子活动信息
        public uint subId;    // 子活动id
        /// <summary>
        /// Position of the id in the award list.
        /// </summary>
        public int sort;

        public ActivityLoveGiftSubInfo(uint subId, ActivityLoveGiftDefinition def, int sort)
        {
            this.subId = subId;
            this.def = def;
            this.sort = sort;
        }
    }

    public class ActivityLoveGiftInfo
    {
        public uint activityId;             // 活动id
        public List<uint> list = new List<uint>(); // 获奖列表数组
        public uint buyTimes;               // 购买次数
        public uint buyLoveTimes;           // 购买爱心次数
        public int step;                   // 已领取次数
        public uint costId;                 // 花费货币id
        /// <summary>
        /// Keeps 1 when the first child is not a love-gift definition.
        /// </summary>
        public int costNum = 1;         // 一次花费

        /// <summary>
        /// GetInfoList reads its child definitions.
        /// </summary>
        private ActivityInfo activity;
        /// <summary>
        /// Cache built by GetInfoList. An empty list means it must be rebuilt.
        /// </summary>
        private List<ActivityLoveGiftSubInfo> _infoList = new List<ActivityLoveGiftSubInfo>();
        /// <summary>
        /// Subset of _infoList without group 1 entries, sorted by subId.
        /// </summary>
        public List<ActivityLoveGiftSubInfo> sList = new List<ActivityLoveGiftSubInfo>();

        public ActivityLoveGiftInfo(ActivityInfo activity)
        {
            this.activity = activity;
            activityId = activity.id;
            // Only the first child's costId and costNum are used.
            if (activity.definition.childList.Count > 0)
            {
                ActivityLoveGiftDefinition def = activity.definition.childList[0] as ActivityLoveGiftDefinition;
                if (def != null)
                {
                    costId = def.costId;
                    costNum = def.costNum;
                }
            }
        }

        public List<ActivityLoveGiftSubInfo> GetInfoList()
        {
            // Rebuilds only when the cache is empty, so edits to list show up only after Reset
            // clears _infoList.
            if (_infoList.Count == 0)
            {
                _infoList.Clear();
                sList.Clear();
                List<BaseChildActivityDefinition> subList =
                    new List<BaseChildActivityDefinition>();
                // Works on a copy so matched definitions can be removed without touching the
                // activity definition. Example: list [5, 5] with one child of subId 5 gives one
                // slot, and the second 5 is skipped.
                subList.AddRange(activity.definition.childList);
                for (int i = 0; i < list.Count; i++)
                {
                    uint rid = list[i];
                    int index = subList.FindIndex(p => p.subId == rid);
                    if (index != -1)
                    {
                        ActivityLoveGiftSubInfo info = new ActivityLoveGiftSubInfo(rid,
                            subList[index] as ActivityLoveGiftDefinition, i);
                        subList.RemoveAt(index);
                        _infoList.Add(info);
                        if (info.def != null && info.def.group != 1)
                        {
                            sList.Add(info);
                        }
                    }
                }

                // Sorted by definition subId, not by position in the award list.
                sList.Sort(ActivityLoveGiftHandler.onCustomSort);
            }
            return _infoList;
        }

        /// <summary>
        /// Clears the award list, both caches and step. buyTimes, buyLoveTimes and the cost fields
        /// are kept.
        /// </summary>
        public void Reset()
        {
            list.Clear();
            _infoList.Clear();
            sList.Clear();
            step = 0;
        }
    }

    public class ActivityLoveGiftHandler : BaseActivityHandler
    {
        /// <summary>
        /// Operation codes compared with param in JoinActivity.
        /// </summary>
        public static byte ResetActivity = 1;
        public static byte ResetCost = 2;
        public static byte GetAward = 3;
        public static byte BuyCost = 4;
        public static byte BuyLove = 5;
        public static int One = 1;
        public static int Ten = 10;
        public static int Grid = 10;  // 次数切换一次按钮
        public static int Max = 100;     // 最大购买次数，硬编码

        /// <summary>
        /// One entry per activity id, found by linear search in GetInfo.
        /// </summary>
        private List<ActivityLoveGiftInfo> _infoList = new List<ActivityLoveGiftInfo>();

        public Action<uint> ActivityLoveGiftResetActivity;
        public Action<uint> ActivityLoveGiftResetCost;
        public Action<uint> ActivityLoveGiftGetAward;
        public Action<uint> ActivityLoveGiftBuyCost;
        public Action<uint> ActivityLoveGiftBuyLove;
        /// <summary>
        /// Ascending by def.subId. def must be non-null, which holds for sList entries.
        /// </summary>
        public static int onCustomSort(ActivityLoveGiftSubInfo x, ActivityLoveGiftSubInfo y)
        {
            if (x.def.subId > y.def.subId)
            {
                return 1;
            }
            else if (x.def.subId < y.def.subId)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        public override void Reset()
        {
            _infoList.Clear();
        }

        /// <summary>
        /// Reset runs before loading, so the award list is replaced, not appended. Missing "t1" or
        /// "t2" keys leave the previous counters in place.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            if (info == null)
            {
                return;
            }
            ActivityLoveGiftInfo lgInfo = GetInfo(info);
            lgInfo.Reset();
            // step is taken from the server activity info, not from the JSON.
            lgInfo.step = (int)info.step;
            if (!string.IsNullOrEmpty(json))
            {
                var jsonhash = JsonUtil.jsonDecode(json) as Hashtable;
                // "sl" holds award ids. A value that is not an ArrayList is ignored.
                if (jsonhash["sl"] != null)
                {
                    ArrayList ls = jsonhash["sl"] as ArrayList;

                    if (ls != null)
                    {
                        for (int i = 0; i < ls.Count; i++)
                        {
                            uint id = Convert.ToUInt32(ls[i]);
                            lgInfo.list.Add(id);
                        }
                    }
                }
                // "t1" and "t2" set buyTimes and buyLoveTimes.
                if (jsonhash["t1"] != null)
                {
                    lgInfo.buyTimes = Convert.ToUInt32(jsonhash["t1"]);
                }
                if (jsonhash["t2"] != null)
                {
                    lgInfo.buyLoveTimes = Convert.ToUInt32(jsonhash["t2"]);

                }
            }
        }

        private void DispatchResetActivity(uint id)
        {
            ActivityLoveGiftResetActivity?.Invoke(id);
        }

        private void DispatchResetCost(uint id)
        {
            ActivityLoveGiftResetCost?.Invoke(id);
        }

        private void DispatchGetAward(uint id)
        {
            ActivityLoveGiftGetAward?.Invoke(id);
        }

        private void DispatchBuyCost(uint id)
        {
            ActivityLoveGiftBuyCost?.Invoke(id);
        }

        private void DispatchBuyLove(uint id)
        {
            ActivityLoveGiftBuyLove?.Invoke(id);
        }

        /// <summary>
        /// Applies one operation chosen by param. A null param does nothing.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp,
            ActivityInfo info,
            uint subId,
            int? param,
            int? param2,
            List<uint> joinResultList,
            int paramResult1,
            bool flag,
            object inside = null)
        {
            if (info == null)
            {
                return;
            }

            ActivityLoveGiftInfo lgInfo = GetInfo(info);
            // Codes 3–5 require param2, because .Value throws when it is null.
            if (param != null)
            {
                if (param == ResetActivity)
                {
                    // Codes 1 and 2 replace the award list with joinResultList and zero step.
                    // Reset also empties the caches, so the next GetInfoList call rebuilds them.
                    lgInfo.Reset();
                    if (joinResultList != null)
                    {
                        lgInfo.list.AddRange(joinResultList);
                    }
                    DispatchResetActivity(info.id);
                }
                else if (param == ResetCost)
                {
                    lgInfo.Reset();
                    if (joinResultList != null)
                    {
                        lgInfo.list.AddRange(joinResultList);
                    }
                    DispatchResetCost(info.id);
                }
                else if (param == GetAward)
                {
                    // Example: step 2 plus param2 1 gives 3.
                    lgInfo.step += param2.Value;
                    DispatchGetAward(info.id);
                }
                else if (param == BuyCost)
                {
                    // Example: buyTimes 4 plus param2 10 gives 14.
                    lgInfo.buyTimes += (uint)param2.Value;
                    DispatchBuyCost(info.id);
                }
                else if (param == BuyLove)
                {
                    lgInfo.buyLoveTimes += (uint)param2.Value;
                    DispatchBuyLove(info.id);
                }
            }
        }

        /// <summary>
        /// 获取活动信息
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public ActivityLoveGiftInfo GetInfo(ActivityInfo activity)
        {
            // Creates and caches the state on first use, reading cost from the definition.
            var info = _infoList.Find(p => p.activityId == activity.id);
            if (info == null)
            {
                info = new ActivityLoveGiftInfo(activity);
                info.Reset();
                _infoList.Add(info);
            }
            return info;
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10099;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        /// <summary>
        /// Drops the state of every activity.
        /// </summary>
        public override void OnLoginOut()
        {
            Reset();
        }

        public override void Initialize(ActivityInfo activityInfo)
        {

        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }
    }
}
