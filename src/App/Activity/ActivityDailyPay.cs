/*
 * Tracks a paid-amount activity whose progress (info.step) builds up during one server day and
 * resets at the next. DailyPayInfo pairs each activity with the last time progress was stamped,
 * keyed by activity id. Pay-amount events add to the step of every daily pay activity, and both
 * the zero-hour time reset and CheckInfo clear step and claimed awards when that stamp is from
 * before today's midnight. InitJson restores the stamp from the key lt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Activity {

    public class DailyPayInfo {
        public ActivityInfo info;
        public DateTime lastTime;
    }

    public class ActivityDailyPayHandler : BaseActivityHandler {

        Dictionary<uint, DailyPayInfo> infoDic = new Dictionary<uint, DailyPayInfo>();

        public override void Reset() {
            this.infoDic.Clear();
            ActivityManager.OnPayAmountEvent -= ActivityManager_OnPayAmountEvent;
            // Removing before adding keeps a single subscription if Reset runs again; the same
            // applies to the time reset listener.
            ActivityManager.OnPayAmountEvent += ActivityManager_OnPayAmountEvent;

            TimeManager.RemoveTimeResetListener(OnTimeReset);
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        public override void InitJson(ActivityInfo info, string json) {
            if (info == null) {
                return;
            }
            Hashtable decode = null;
            decode = JsonUtil.jsonDecode(json) as Hashtable;

            DailyPayInfo tempInfo; ;
            if (!this.infoDic.TryGetValue(info.id, out tempInfo)) {
                tempInfo = new DailyPayInfo();
                tempInfo.info = info;
                this.infoDic.Add(info.id, tempInfo);
            }

            if (decode != null && tempInfo != null && decode["lt"] != null) {
                // Converts through double so the timestamp is accepted in either integer or
                // floating form.
                var lt = (long)Convert.ToDouble(decode["lt"]);
                tempInfo.lastTime = TimeUtil.ToServerLocalDateTime(lt);
                // Rechecks at once, so a stamp from an earlier day zeroes the progress restored
                // for this activity.
                CheckInfo(info.id);
            }
        }

        public override void Initialize(ActivityInfo info) {
            if (info == null) {
                return;
            }
            DailyPayInfo tempInfo;
            if (!this.infoDic.TryGetValue(info.id, out tempInfo)) {
                tempInfo = new DailyPayInfo();
                tempInfo.info = info;
                this.infoDic.Add(info.id, tempInfo);
            }
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson) {
                return true;
        }

        public DailyPayInfo GetDailyPayInfo(uint id) {
            DailyPayInfo info;
            infoDic.TryGetValue(id, out info);
            return info;
        }

        /// <summary>判断是否最后一次登陆是否天前</summary>
        public void CheckInfo(uint id) {
            DailyPayInfo info;
            if (infoDic.TryGetValue(id, out info)) {
                if (LastTimeIsYestarday(info)) {
                    info.info.step = 0;
                    info.info.getAwardDict.Clear();
                }
            }
        }

        public bool CanGetAward(ActivityDailyPayDefinition definition) {
            DailyPayInfo info;
            // Looked up by the definition's id. Example: payNum 60 with step 30 is refused until
            // step reaches 60.
            if (!infoDic.TryGetValue(definition.id, out info)) {
                return false;
            }
            if (ActivityManager.IsGetAwardOver(definition)) {
                return false;
            }
            if (definition.payNum > info.info.step) {
                return false;
            }
            return true;
        }

        public bool HasAward(ActivityInfo info) {
            if (info == null) {
                return false;
            }
            if (info.definition.childList.Count == 0) {
                return false;
            }
            var childList = info.definition.childList;
            for (int i = 0; i < childList.Count; i++) {
                var tempDef = childList[i] as ActivityDailyPayDefinition;
                // Relies on childList ascending by payNum: the loop stops at the first unreached
                // tier. Example: step 50 with tiers 30, 60, 100 returns true only if tier 30 is
                // unclaimed.
                if (info.step >= tempDef.payNum && !ActivityManager.IsGetAwardOver(tempDef)) {
                    return true;
                } else {
                    if (info.step < tempDef.payNum) {
                        break;
                    }
                }
            }
            return false;
        }

        public bool IsGetedAllAwardOver(ActivityInfo info) {
            if (info == null) {
                return true;
            }
            var count = info.definition.childList.Count;
            if (count == 0) {
                return true;
            }
            // Only the last tier is checked for completion; a null activity or an empty tier list
            // counts as finished.
            return ActivityManager.IsGetAwardOver(info.definition.childList[count - 1]);
        }

        public bool LastTimeIsYestarday(uint id) {
            DailyPayInfo info;
            infoDic.TryGetValue(id, out info);
            return LastTimeIsYestarday(info);
        }
        public bool LastTimeIsYestarday(DailyPayInfo info) {
            if (info == null) {
                return false;
            }
            var dateStart = TimeManager.serverLocalTodayStart;
            // A new entry still has lastTime at DateTime.MinValue, so it counts as from before
            // today; a null entry does not.
            return info.lastTime < dateStart;
        }

        public void AddStep(int add) {
            var tempList = ActivityManager.GetActivityListByType(HotfixActivityType.DailyPay, true);
            if (tempList != null) {
                for (int i = 0; i < tempList.Count; i++) {
                    // Zeroes yesterday's progress before adding. Example: step 100 from yesterday
                    // and a payment of 30 today leave step 30.
                    CheckInfo(tempList[i].id);
                    tempList[i].step += add;
                    DailyPayInfo info;
                    if (!infoDic.TryGetValue(tempList[i].id, out info)) {//向前兼容，没有推进来的添加数据
                        info = new DailyPayInfo();
                        info.info = tempList[i];
                        infoDic.Add(tempList[i].id, info);
                    }
                    //如果是对应服务器时间的0点，或者跨天，才重置时间
                    if (LastTimeIsYestarday(info)) {
                        // The stamp is set only on the first payment of a day, so later payments
                        // that day keep the earlier time.
                        info.lastTime = TimeManager.GetServerLocalDateTime();
                    }
                }
            }
        }

        void OnTimeReset(TimeResetType type) {
            // Only the zero-hour reset type clears progress, and only for entries last stamped
            // before today's midnight.
            if (TimeResetType.Zero == type) {
                foreach (var value in infoDic) {
                    if (LastTimeIsYestarday(value.Value)) {
                        value.Value.info.step = 0;
                        value.Value.info.getAwardDict.Clear();
                    }
                }
            }
        }

        void ActivityManager_OnPayAmountEvent(int obj) {
            AddStep(obj);
        }

        public override int GetNotifyType(ActivityDefinition info) {
            return 10038;
        }

        public override void OnLoginOut() {
            this.infoDic.Clear();
            ActivityManager.OnPayAmountEvent -= ActivityManager_OnPayAmountEvent;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj) {
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null) {
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info) {
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside) {
        }
    }
}
