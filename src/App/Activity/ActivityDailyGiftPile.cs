/*
 * Keeps per-activity state for a daily gift activity, where each day has a paid gift and free
 * gifts and the days are grouped into cycles. The handler keeps one ActivityDailyGiftPileData per
 * ActivityInfo and creates it when first needed. Server pushes feed InitJson (free claims, stored
 * group) and then InitGotJson (paid claims). RefreshData, run for every entry when the activity
 * list arrives, finds today's definition and its group, and rebuilds the week list, start date and
 * next claimable paid award. InitGotJson and the paid checks depend on realGroup and currentDayDef
 * set by the last RefreshData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Defined.Hotfix;
using Dalnoro.Utils;
using UnityEngine;

namespace Dalnoro.App.Activity {

    /// <summary>热更-每日礼包</summary>
    public class ActivityDailyGiftPileData {
        public ActivityInfo info;
        //以活动开启时间为准
        public DateTime startTime;  //活动开启时间(0零点)
        public DateTime lastFreeTime;   //免费类型的上次零点时间

        //********定义数据
        public ActivityDailyGiftPileDefinition currentAwardDef; //当前下一个可以领取的数据
        public ActivityDailyGiftPileDefinition currentDayDef;   //当前天数数据(1-30天)
        public List<ActivityDailyGiftPileDefinition> currentWeekDefList = new List<ActivityDailyGiftPileDefinition>();  //当前当日所在组
        public int realGroup = 0;   //当天所处组

        //********数据
        public int dataGroup = 0;   //数据所处组
        List<uint> _receivedIds = new List<uint>();   //付费id
        public List<uint> _getedFreeAwards = new List<uint>();   //领取过的免费id
        List<uint> _receiveFreeAwardIds = new List<uint>();   //最后一次领取的免费

        /// <summary>剩余时间</summary>
        public TimeSpan StillTime() {
            // Falls back to a 7-day cycle while no award definition is known. The result goes
            // negative once the cycle end has passed.
            int cycle = 7;
            if (currentAwardDef != null) {
                cycle = currentAwardDef.cycle;
            }
            DateTime endTime = startTime.AddDays((double)cycle);
            return endTime - TimeManager.GetServerLocalDateTime();
        }
        /// <summary>是否已经领取</summary>
        public bool HasGetAward(uint subId) {
            return _receivedIds.Contains(subId);
        }
        /// <summary>当日的免费是否可以领取</summary>
        public bool IsAllowGetFree() {
            // The free gift is claimable when today's day definition exists, its freeType is 0,
            // and the last free claim happened before today's midnight; a never-set lastFreeTime
            // (MinValue) passes.
            return currentDayDef != null && currentDayDef.freeType == 0 && TimeManager.serverLocalTodayStart > lastFreeTime;
        }
        public bool IsGettedFree2(uint subId) {
            return _getedFreeAwards.Contains(subId) ? true : false;
        }
        public bool IsAllowGetFree2(uint subId) {
            // Compares realDay values from the current week list. Whether the id was already
            // claimed is answered separately by IsGettedFree2.
            var def = FindSubIdDay(subId);
            if (def.freeType == 1) {
                if (currentDayDef.realDay >= def.realDay) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>当日的付费是否可以领取</summary>
        public bool IsAllowGetBuy() {
            // info.step is the paid progress count that RefreshData also uses to pick
            // currentAwardDef. With realDay 3 and step 2 the paid gift is claimable, and with step
            // 3 it is not.
            return currentDayDef != null && info != null && currentDayDef.realDay > info.step;
        }
        public bool IsAllowGetBuy2(ActivityDailyGiftPileDefinition def) {
            return def != null && info != null && currentDayDef.realDay >= def.realDay;
        }
        /// <summary>是否能领取累计礼包(附加)</summary>
        public bool CanGetExtraAward(uint subId) {
            if (HasGetAward(subId)) return false;
            // This local shadows the field: it holds the definition for subId, not today's
            // definition.
            var currentDayDef = FindSubIdDay(subId);
            // An extra award needs paid progress that has reached the award's day and no earlier
            // claim recorded in _receivedIds.
            if (currentDayDef != null && info.step >= currentDayDef.realDay) {
                return true;
            }
            return false;
        }

        public void Init(ActivityInfo activityInfo) {
            info = activityInfo;
            startTime = DateTime.MinValue;
            lastFreeTime = DateTime.MinValue;
            dataGroup = 0;
            _receivedIds.Clear();
        }

        public int GetCurrentDay() {
            DateTime time = DateTime.MinValue;
            // Picks the reference start: the definition's startDt when set, else the activity's
            // own startTime, else the server opening time.
            if (info.definition.startDt != DateTime.MinValue && info.definition.startDt != default(DateTime)) {
                time = info.definition.startDt;
            } else {
                if (info.startTime == DateTime.MinValue || info.startTime == default(DateTime)) {
                    time = TimeManager.openServerDateTime;
                } else {
                    time = info.startTime;
                }
            }
            TimeSpan timeSpan = TimeManager.GetServerLocalDateTime() - time;
            // Rounds elapsed days up, so 0.3 days gives day 1, 1.2 days gives day 2, and exactly
            // zero elapsed gives 0.
            return Mathf.CeilToInt((float)timeSpan.TotalDays);
        }

        /// <summary>获取当前是几日</summary>
        private ActivityDailyGiftPileDefinition GetAndCheckCurrentDayDefinition(out int group) {
            var currentDay = GetCurrentDay();
            Debugger.Log("ActivityDailyGiftPileDefinition.GetCurrentDayDefinition:" + currentDay);
            var childList = info.definition.childList;
            // After the configured days run out, the last configured group repeats. The returned
            // definition comes from that last group, while the out group keeps growing, so each
            // repeat is seen as a new group.
            if (currentDay > HotfixActivityDefined.MaxDailyGiftPileDay) {
                var lastDayDef = childList[childList.Count - 1] as ActivityDailyGiftPileDefinition;
                var subDay = currentDay - HotfixActivityDefined.MaxDailyGiftPileDay;
                var newDay = (subDay - 1) % lastDayDef.cycle + 1;
                // Example with a maximum of 30, cycle 7 and last group 5: day 39 gives subDay 9,
                // newDay (8 % 7) + 1 = 2, and group 5 + 8 / 7 + 1 = 7.
                group = lastDayDef.group + (subDay - 1) / lastDayDef.cycle + 1;
                for (int i = 0; i < childList.Count; i++) {
                    var item = childList[i] as ActivityDailyGiftPileDefinition;
                    if (item.group == lastDayDef.group && newDay == item.realDay) {
                        return item;
                    }
                }
            } else {
                for (int i = 0; i < childList.Count; i++) {
                    var item = childList[i] as ActivityDailyGiftPileDefinition;
                    if (item.day == currentDay) {
                        group = item.group;
                        return item;
                    }
                }
            }
            // Reached when no definition matches the day, including a match that fails in the
            // repeat branch; group 0 and null are returned.
            group = 0;
            return null;
        }

        /// <summary>免费</summary>
        public void InitJson(string json) {
            // Resets the free-side state first, so an empty or missing json leaves the defaults in
            // place.
            lastFreeTime = DateTime.MinValue;
            _getedFreeAwards.Clear();
            dataGroup = 0;
            startTime = DateTime.MinValue;
            if (!string.IsNullOrEmpty(json)) {
                var decode = JsonUtil.jsonDecode(json) as Hashtable;
                // Reads the keys ft (last free claim timestamp), g (stored group) and fn (list of
                // claimed free ids).
                if (decode["ft"] != null) {
                    lastFreeTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(decode["ft"]));
                }
                if (decode["g"] != null) {
                    dataGroup = Convert.ToInt32(decode["g"]);
                }
                if (decode["fn"] != null) {
                    var tempFn = decode["fn"] as ArrayList;
                    if (tempFn != null) {
                        for (int i = 0; i < tempFn.Count; i++) {
                            // Free-claim ids are appended to the list cleared above.
                            _getedFreeAwards.Add(Convert.ToUInt32(tempFn[i]));
                        }
                    }
                }
            }
        }
        /// <summary>数据刷新</summary>
        public void RefreshData() {
            var currentDayDef = GetAndCheckCurrentDayDefinition(out realGroup);
            // With no definition for today, every derived field keeps its previous value.
            if (currentDayDef == null) {
                return;
            }
            if (dataGroup == 0) {
                // A stored group of 0 means no group was recorded, so the current group is adopted
                // and progress is not reset.
                dataGroup = realGroup;
            }
            this.currentDayDef = currentDayDef;
            currentWeekDefList.Clear();
            var childList = info.definition.childList;
            for (int i = 0; i < childList.Count; i++) {
                var item = childList[i] as ActivityDailyGiftPileDefinition;
                // Groups by the definition's configured group, not realGroup, so a repeated cycle
                // reuses the last group's entries.
                if (item.group == currentDayDef.group) currentWeekDefList.Add(item);
            }
            for (int i = 0; i < currentWeekDefList.Count; i++) {
                var def = currentWeekDefList[i];
                if (def.type != 1) {  //非付费
                    // Entries that are not type 1 copy realDay from the type-1 entry with the same
                    // day. This writes into the shared definition objects.
                    def.realDay = FindDay(def.day).realDay;
                }
            }
            //计算活动开始日期
            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            // Example: today's realDay 3 puts startTime at midnight two days ago, which StillTime
            // then measures the cycle from.
            this.startTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day).AddDays(-(currentDayDef.realDay - 1));
            //如果新数据
            if (dataGroup != realGroup) {
                info.step = 0;
                _receivedIds.Clear();
            }

            var writeDay = (int)info.step + 1;
            // When today's paid gift is not yet claimable, the pointer stays on the last reached
            // day. Example: step 2 on realDay 2 gives writeDay 3 and then 2; with step 0, day 1 is
            // kept.
            if (!IsAllowGetBuy() && writeDay > 1) writeDay--;
            this.currentAwardDef = FindRealDay(writeDay);
            Qingame.Utils.Debugger.Log("++++ActivityDailyGiftPileDefinition.RefreshData:" + currentAwardDef.subId + "|" + currentDayDef.subId + "|" + dataGroup + "|" + realGroup + "|" + info.step);
        }

        /// <summary>
        /// FindDay and FindRealDay search only type-1 entries of the current week. FindSubIdDay
        /// accepts any type. All three return null on no match.
        /// </summary>
        ActivityDailyGiftPileDefinition FindDay(int day) {
            for (int i = 0; i < currentWeekDefList.Count; i++) {
                var item = currentWeekDefList[i];
                if (item.type == 1 && item.day == day) {
                    return item;
                }
            }
            return null;
        }
        ActivityDailyGiftPileDefinition FindRealDay(int realDay) {
            for (int i = 0; i < currentWeekDefList.Count; i++) {
                var item = currentWeekDefList[i];
                if (item.type == 1 && item.realDay == realDay) {
                    return item;
                }
            }
            return null;
        }
        ActivityDailyGiftPileDefinition FindSubIdDay(uint subId) {
            for (int i = 0; i < currentWeekDefList.Count; i++) {
                var item = currentWeekDefList[i];
                if (item.subId == subId) {
                    return item;
                }
            }
            return null;
        }

        /// <summary>付费</summary>
        public void InitGotJson(string gotJson) {
            _receivedIds.Clear();
            // Paid ids are loaded only when the stored group matches today's group, so claims from
            // a previous cycle are not restored.
            if (!string.IsNullOrEmpty(gotJson) && dataGroup == realGroup) {
                var decode = JsonUtil.jsonDecode(gotJson) as ArrayList;
                if (decode != null && decode.Count > 0) {
                    for (int i = 0; i < decode.Count; i++) {
                        _receivedIds.Add(Convert.ToUInt32(decode[i]));
                    }
                }
            }
        }

        /// <summary>添加领取奖励</summary>
        public void AddGotAward(uint subId) {
            // Searches the whole definition list, not only the current week.
            var def = info.definition.childList.Find((x) => {
                return x.subId == subId;
            }) as ActivityDailyGiftPileDefinition;
            if (def != null) {
                // With freeType 0, an entry that is not type 1 goes into the paid claim list. A
                // type-1 entry stamps lastFreeTime instead, which blocks IsAllowGetFree until the
                // next midnight.
                if (def.freeType == 0) {
                    if (def.type != 1) {
                        _receivedIds.Add(subId);
                    } else {
                        if (def.type == 1) {
                            this.lastFreeTime = TimeManager.GetServerLocalDateTime();
                        }
                    }
                } else if (def.freeType == 1) {
                    if (def.type == 1) {
                        _getedFreeAwards.Add(subId);
                    }
                }
            }
        }
    }

    public class ActivityDailyGiftPileHandler : BaseActivityHandler {
        public const int Gift = 1;
        public const int Pile = 2;
        public const int BigGift = 3;

        public Action<uint, uint> OnPayRmb;

        List<ActivityDailyGiftPileData> _dailyGiftDataList = new List<ActivityDailyGiftPileData>();

        public Action OnGetActivityListInfo;

        public override void Reset() {
            _dailyGiftDataList.Clear();
            AwardManager.OnAwardValueChanged -= AwardManager_OnAwardValueChanged;
            // Removing before adding leaves exactly one subscription even if Reset runs more than
            // once.
            AwardManager.OnAwardValueChanged += AwardManager_OnAwardValueChanged;
            ActivityManager.OnGetActivityListInfo -= HandleOnGetActivityListInfo;
            ActivityManager.OnGetActivityListInfo += HandleOnGetActivityListInfo;
        }

        void AwardManager_OnAwardValueChanged(AwardTimesInfo info) {
            for (int i = 0; i < _dailyGiftDataList.Count; i++) {
                var tempData = _dailyGiftDataList[i];
                // Only the first entry whose next paid award uses the changed award raises
                // OnPayRmb, passing that definition's id and subId.
                if (tempData.currentAwardDef != null && tempData.currentAwardDef.awardId == info.definition.id) {
                    if (OnPayRmb != null) OnPayRmb(tempData.currentAwardDef.id, tempData.currentAwardDef.subId);
                    break;
                }
            }
        }

        public override void OnLoginOut() {
            _dailyGiftDataList.Clear();
            AwardManager.OnAwardValueChanged -= AwardManager_OnAwardValueChanged;
            ActivityManager.OnGetActivityListInfo -= HandleOnGetActivityListInfo;
        }

        void HandleOnGetActivityListInfo() {
            for (int i = 0; i < _dailyGiftDataList.Count; i++) {
                // Refreshes every entry before notifying, so listeners read recomputed days and
                // awards.
                _dailyGiftDataList[i].RefreshData();
            }
            if (OnGetActivityListInfo != null) OnGetActivityListInfo();
        }

        public override void Initialize(ActivityInfo activityInfo) {
            // Find compares ActivityInfo by reference, so a different object with the same id gets
            // its own entry.
            var data = Find(activityInfo);
            if (data == null) {
                data = new ActivityDailyGiftPileData();
                _dailyGiftDataList.Add(data);
                data.Init(activityInfo);
            }
        }

        public override void InitJson(ActivityInfo info, string json) {
            var data = Find(info);
            if (data == null) {
                data = new ActivityDailyGiftPileData();
                data.Init(info);
                _dailyGiftDataList.Add(data);
            }
            data.InitJson(json);
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson) {
            var data = Find(info);
            if (data == null) {
                data = new ActivityDailyGiftPileData();
                data.Init(info);
                _dailyGiftDataList.Add(data);
            }
            data.InitGotJson(gotJson);
            return true;
        }

        public override int GetNotifyType(ActivityDefinition info) {
            return 10009;
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj) {
            if (obj.Data["Step"] != null) {
                // Applies Step before Json and GotJson. InitJson runs before InitGotJson so the
                // stored group is set before the paid ids are checked against it.
                info.step = obj.Data["Step"].AsLong();
            }
            if (obj.Data["Json"] != null) {
                var json = obj.Data["Json"].AsString();
                InitJson(info, json);
            }
            if (obj.Data["GotJson"] != null) {
                var gotJson = obj.Data["GotJson"].AsString();
                InitGotJson(info, gotJson);
            }
            HotfixEventUtil.DispatchEvent("ActivitDailyGiftPilePush", info);
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null) {
            var data = Find(info);
            if (data == null) {
                data = new ActivityDailyGiftPileData();
                data.Init(info);
                _dailyGiftDataList.Add(data);
            }
            data.AddGotAward(subId);
        }

        //对外提供数据接口
        public ActivityDailyGiftPileData GetDailyGiftData(uint id) {
            for (int i = 0; i < _dailyGiftDataList.Count; i++) {
                if (_dailyGiftDataList[i].info != null && _dailyGiftDataList[i].info.id == id) {
                    return _dailyGiftDataList[i];
                }
            }
            // Matches by id here and, when nothing matches, creates and stores a new entry, so
            // this method never returns null.
            var info = ActivityManager.GetActivityInfo(id);
            var data = new ActivityDailyGiftPileData();
            data.Init(info);
            _dailyGiftDataList.Add(data);
            return data;
        }

        public List<uint> GetDailyGiftIds() {
            List<uint> idList = new List<uint>();
            for (int i = 0; i < _dailyGiftDataList.Count; i++) {
                // Only activities whose open state is Opened are listed.
                if (_dailyGiftDataList[i].info != null && ActivityManager.GetActivityOpenState(_dailyGiftDataList[i].info) == ActivityOpenState.Opened) {
                    idList.Add(_dailyGiftDataList[i].info.id);
                }
            }
            return idList;
        }

        ActivityDailyGiftPileData Find(ActivityInfo info) {
            if (_dailyGiftDataList != null && _dailyGiftDataList.Count > 0) {
                for (int i = 0; i < _dailyGiftDataList.Count; i++) {
                    if (_dailyGiftDataList[i].info == info) {
                        return _dailyGiftDataList[i];
                    }
                }
            }
            return null;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info) {
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside) {
        }
    }
}
