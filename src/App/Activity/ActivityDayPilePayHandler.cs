/*
 * Tracks each activity's cumulative-payment progress in ActivityDayPilePayInfo entries keyed by
 * activity id. Static Init and Release hook ActivityManager.OnPayAmountEvent, which forwards each
 * paid amount to the shared handler's UpdatePayNum. That method adds the amount to the running
 * total. If today is not yet complete it also adds it to today's amount and, once the next day's
 * payNum is reached, marks today complete, advances day and raises OnPay. InitJson restores
 * amounts and times from server JSON, and Initialize sets day from the activity step; both then
 * call CheckGroup to choose the definition group. CanGetAward, ActivityIsToDay and GetTargetText
 * only read this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined.Hotfix;
using Dalnoro.Enums;
using wxb;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity {

    [AutoInitAndRelease]
    public class ActivityDayPilePayHandler : BaseActivityHandler {
        /// <summary>
        /// Entries are added by InitJson, Initialize and InitInfoDict. Reset clears them, while
        /// OnLoginOut leaves them in place.
        /// </summary>
        private Dictionary<uint, ActivityDayPilePayInfo> _infoDict = new Dictionary<uint, ActivityDayPilePayInfo>();

        /// <summary>
        /// Raised with the activity id each time a payment is added to today's amount, whether or
        /// not it completes the day.
        /// </summary>
        public Action<uint> OnPay;
        public override void Reset()
        {
            this._infoDict.Clear();
        }

        public override void OnLoginOut()
        {
        }

        /// <summary>
        /// Init and Release must be paired. Subscribing twice would add the delegate twice and
        /// count each payment twice.
        /// </summary>
        public static void Init()
        {
            ActivityManager.OnPayAmountEvent += ActivityManager_OnPayAmountEvent;
        }

        public static void Release()
        {
            ActivityManager.OnPayAmountEvent -= ActivityManager_OnPayAmountEvent;
        }

        /// <summary>
        /// Decode failures are swallowed, and a result that is not a Hashtable returns before any
        /// entry is created.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            if (info == null)
            {
                return;
            }
            Hashtable hash = null;
            try
            {
                hash = JsonUtil.jsonDecode(json) as Hashtable;
            }
            catch
            {

            }
            if (hash == null)
            {
                return;
            }
            ActivityDayPilePayInfo activityPrizeInfo;
            if (!this._infoDict.TryGetValue(info.id, out activityPrizeInfo))
            {
                activityPrizeInfo = new ActivityDayPilePayInfo();
                this._infoDict.Add(info.id, activityPrizeInfo);
            }
            if (hash != null && activityPrizeInfo != null)
            {
                // group is reset to 0 first, so a JSON without "g" leaves the entry in group 0.
                activityPrizeInfo.group = 0;
                if (hash["PileNum"] != null)
                {
                    activityPrizeInfo.pileAmount = Convert.ToInt32(hash["PileNum"]);
                }if (hash["pn"] != null)
                {
                    activityPrizeInfo.amount = Convert.ToInt32(hash["pn"]);
                }
                if (hash["lt"] != null)
                {
                    // Times are read through double, so numeric values in either integer or
                    // floating form are accepted.
                    long num = (long)Convert.ToDouble(hash["lt"]);
                    activityPrizeInfo.lastTime = TimeUtil.ToServerLocalDateTime(num);
                }
                if (hash["dt"] != null)
                {
                    long num = (long)Convert.ToDouble(hash["dt"]);
                    activityPrizeInfo.doneTime = TimeUtil.ToServerLocalDateTime(num);
                }
                if (hash["g"] != null)
                {
                    int group = Convert.ToInt32(hash["g"]);
                    activityPrizeInfo.group = group;
                }
                // Today's amount only counts if the last payment was today. For example, lt
                // yesterday with pn 30 gives amount 0.
                if (!TimeManager.IsInTodayTimeLocal(activityPrizeInfo.lastTime))
                {
                    activityPrizeInfo.amount = 0;
                }
                // The completion flag is recomputed on every parse, true only when doneTime falls
                // on today.
                if (TimeManager.IsInTodayTimeLocal(activityPrizeInfo.doneTime))
                {
                    activityPrizeInfo.isCompleteToDay = true;
                }
                else
                {
                    activityPrizeInfo.isCompleteToDay = false;
                }
            }
            this.CheckGroup(info, activityPrizeInfo);
        }

        /// <summary>
        /// An empty child list leaves the info unchanged. If the first child has group -1, the info
        /// is set to -1 and no switching happens. Otherwise, once step reaches the number of
        /// children in the current group and today is not complete, day restarts at 0 and group
        /// moves to the highest group. Example: group 0 has 7 children, the highest group is 1 and
        /// step is 7, so day becomes 0 and group becomes 1.
        /// </summary>
        public void CheckGroup(ActivityInfo activityInfo, ActivityDayPilePayInfo dayPilePrizeInfo)
        {
            List<ActivityDayPilePayDefinition> list = new List<ActivityDayPilePayDefinition>();
            if (activityInfo.definition.childList.Count == 0)
            {
                return;
            }
            if ((activityInfo.definition.childList[0] as ActivityDayPilePayDefinition).group == -1)
            {
                dayPilePrizeInfo.group = -1;
                return;
            }
            int maxGroup = 0;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityDayPilePayDefinition activityDayPilePayDefinition = activityInfo.definition.childList[i] as ActivityDayPilePayDefinition;
                if (activityDayPilePayDefinition.group > maxGroup)
                {
                    maxGroup = activityDayPilePayDefinition.group;
                }
                list.Add(activityDayPilePayDefinition);
            }
            List<ActivityDayPilePayDefinition> list2 = new List<ActivityDayPilePayDefinition>();
            for (int i = 0; i < list.Count; i++)
            {
                ActivityDayPilePayDefinition activityDayPilePayDefinition2 = list[i];
                if (activityDayPilePayDefinition2.group == dayPilePrizeInfo.group)
                {
                    list2.Add(activityDayPilePayDefinition2);
                }
            }
            if (activityInfo.step >= list2.Count && !dayPilePrizeInfo.isCompleteToDay)
            {
                dayPilePrizeInfo.day = 0;
                dayPilePrizeInfo.group = maxGroup;
            }
        }

        /// <summary>
        /// Does nothing for a null info. day is taken straight from the server step before
        /// CheckGroup decides whether that step has exhausted the current group.
        /// </summary>
        public override void Initialize(ActivityInfo info)
        {
            if (info == null)
            {
                return;
            }
            ActivityDayPilePayInfo activityDayPilePayInfo;
            if (!this._infoDict.TryGetValue(info.id, out activityDayPilePayInfo))
            {
                activityDayPilePayInfo = new ActivityDayPilePayInfo();
                this._infoDict.Add(info.id, activityDayPilePayInfo);
            }
            if (activityDayPilePayInfo != null)
            {
                activityDayPilePayInfo.day = (int)info.step;
            }
            this.CheckGroup(info, activityDayPilePayInfo);
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        /// <summary>
        /// Looked up by the definition's id. Returns 0 when no entry exists.
        /// </summary>
        public int ActivityDay(ActivityDayPilePayDefinition definition)
        {
            ActivityDayPilePayInfo activityPrizeInfo;
            if (this._infoDict.TryGetValue(definition.id, out activityPrizeInfo))
            {
                return activityPrizeInfo.day;
            }
            return 0;
        }

        public ActivityDayPilePayInfo GetDayPilePayInfo(uint id)
        {
            ActivityDayPilePayInfo result = null;
            _infoDict.TryGetValue(id, out result);
            return result;
        }

        public ActivityDayPilePayInfo GetInfo(ActivityInfo info)
        {
            if (info == null)
            {
                return null;
            }
            return GetDayPilePayInfo(info.id);
        }

        /// <summary>
        /// Claimable when an entry exists, the award has not been taken and the definition's
        /// pileDay is at most the reached day. With day 3, pileDay 1 to 3 qualify.
        /// </summary>
        public bool CanGetAward(ActivityDayPilePayDefinition definition)
        {
            ActivityDayPilePayInfo activityPrizeInfo;
            if (!this._infoDict.TryGetValue(definition.id, out activityPrizeInfo))
            {
                return false;
            }
            if (ActivityManager.IsGetAwardOver(definition))
            {
                return false;
            }
            if (definition.pileDay > activityPrizeInfo.day)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for the definition that is today's open target: the next day (day + 1) in the
        /// current group while today is still incomplete.
        /// </summary>
        public bool ActivityIsToDayNoComplete(ActivityDayPilePayDefinition definition)
        {
            ActivityDayPilePayInfo activityPrizeInfo;
            if (!this._infoDict.TryGetValue(definition.id, out activityPrizeInfo))
            {
                return false;
            }
            if (!activityPrizeInfo.isCompleteToDay && definition.pileDay == activityPrizeInfo.day + 1 && definition.group == activityPrizeInfo.group)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like ActivityIsToDayNoComplete, but once today is complete the definition for the
        /// just-reached day (pileDay == day) counts as today's instead.
        /// </summary>
        public bool ActivityIsToDay(ActivityDayPilePayDefinition definition)
        {
            ActivityDayPilePayInfo activityPrizeInfo;
            if (!this._infoDict.TryGetValue(definition.id, out activityPrizeInfo))
            {
                return false;
            }
            if (!activityPrizeInfo.isCompleteToDay && definition.pileDay == activityPrizeInfo.day + 1 && definition.group == activityPrizeInfo.group)
            {
                return true;
            }
            if (activityPrizeInfo.isCompleteToDay && definition.pileDay == activityPrizeInfo.day && definition.group == activityPrizeInfo.group)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns empty for a null definition or payNum 1. It shows "N/N" when the award is
        /// claimed or claimable, and the current amount for today's pending target. Example: payNum
        /// 60 with amount 25 gives "25/60". Every other case returns empty.
        /// </summary>
        public string GetTargetText(ActivityDayPilePayDefinition definition)
        {
            string empty = string.Empty;
            if (definition == null || definition.payNum == 1)
            {
                return empty;
            }
            if (ActivityManager.IsGetAwardOver(definition) || CanGetAward(definition))
            {
                empty = definition.payNum + "/" + definition.payNum;
            }
            else if (ActivityIsToDayNoComplete(definition))
            {
                ActivityDayPilePayInfo activityPrizeInfo;
                if (this._infoDict.TryGetValue(definition.id, out activityPrizeInfo))
                {
                    empty = activityPrizeInfo.amount + "/" + definition.payNum;
                }
            }
            return empty;
        }

        /// <summary>
        /// Creates an empty entry without parsing, so later payments to this id are tracked.
        /// </summary>
        public void InitInfoDict(uint id)
        {
            if (!_infoDict.ContainsKey(id))
            {
                ActivityDayPilePayInfo activityPrizeInfo = new ActivityDayPilePayInfo();
                _infoDict.Add(id, activityPrizeInfo);
            }
        }

        /// <summary>
        /// Non-positive amounts are ignored, and only activities whose open state is Ing are
        /// updated. When needCheckNoConfig is set, activities whose passHotData has "nopilepay" are
        /// skipped; the event path passes the default false. Example: day 2, the day-3 payNum is 60
        /// and amount is 40; paying 30 makes amount 70, so today is marked complete and day becomes
        /// 3.
        /// </summary>
        public void UpdatePayNum(int payNum, bool needCheckNoConfig = false)
        {
            if (payNum > 0)
            {
                foreach (uint key in this._infoDict.Keys)
                {
                    if (ActivityManager.GetActivityOpenState(key) == OpenState.Ing)
                    {
                        if (needCheckNoConfig)
                        {
                            Dalnoro.Defined.ActivityDefinition def = ActivityDefined.GetInstance().GetActivityDefinition(key);
                            if (def != null)
                            {
                                if (def.passHotData.ContainsKey("nopilepay"))
                                {
                                    continue;
                                }
                            }
                        }
                        // The total is increased even when today is already complete. Only the
                        // info objects change here, and no keys are added or removed during the
                        // loop.
                        this._infoDict[key].pileAmount += payNum;
                        if (!this._infoDict[key].isCompleteToDay)
                        {
                            this._infoDict[key].amount += payNum;
                            // The target is the definition for the next day, day + 1. A null
                            // result means no further day exists, so the day is never completed.
                            ActivityDayPilePayDefinition dayPilePayActivity = HotfixActivityDefined.GetDayPilePayActivity(key, this._infoDict[key].day + 1);
                            if (dayPilePayActivity != null && dayPilePayActivity.payNum <= this._infoDict[key].amount)
                            {
                                this._infoDict[key].isCompleteToDay = true;
                                this._infoDict[key].day++;
                            }
                            this.DispatchPay(key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static so it can be hooked from Init. It forwards to the shared handler instance held by
        /// HotfixActivityManager, not to a specific instance.
        /// </summary>
        private static void ActivityManager_OnPayAmountEvent(int obj)
        {
            HotfixActivityManager.activityDayPilePayHandler.UpdatePayNum(obj);
        }

        public override int GetNotifyType(Dalnoro.Defined.ActivityDefinition info)
        {
            return 10007;
        }

        private void DispatchPay(uint id)
        {
            if (this.OnPay != null)
            {
                this.OnPay(id);
            }
        }

        /// <summary>
        /// Only GotJson is read, and it is parsed with the DayPilePay type. Other pushed fields do
        /// not change the payment state here.
        /// </summary>
        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            if (info == null)
            {
                return;
            }
            if (obj != null && obj.Data["GotJson"] != null)
            {
                string str = obj.Data["GotJson"].AsString();
                ActivityManager.AnalysisActivityGotJsonBytype(HotfixActivityType.DayPilePay, info, str);
            }
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
        }
    }
}
