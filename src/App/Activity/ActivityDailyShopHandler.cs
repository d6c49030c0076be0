/*
 * Keeps daily shop state for each activity in DailyShopInfo records. GetDailyShopInfo creates
 * these records on first use from the activity's child definitions and caches them in _infoList
 * until logout or reset. InitJson fills a record from server JSON: claim counts, last sub id and
 * last time. JoinActivity updates the record after a free-daily or pile-award child is joined.
 * OnActivityPush reparses claim records and raises OnDailyShopStepUpdate only when the pushed step
 * differs from the stored one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.Defined.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityDailyShopHandler : BaseActivityHandler
    {
        /// <summary>
        /// Type codes for ActivityDailyShopDefinition.type. In this class only DayFreeAward and
        /// PileAward are compared against a definition's type.
        /// </summary>
        public static byte NomalShopItem = 1;

        public static byte DayFreeAward = 3;

        public static byte BuyAll = 2;

        /// <summary>
        /// Raised with the activity id when a push changes the activity's step.
        /// </summary>
        public Action<uint> OnDailyShopStepUpdate;

        public static byte PileAward = 4;

        /// <summary>
        /// Holds one record per activity id, found by a linear search in GetDailyShopInfo.
        /// </summary>
        private List<DailyShopInfo> _infoList = new List<DailyShopInfo>();

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(Dalnoro.Defined.ActivityDefinition info)
        {
            return 10101;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        /// <summary>
        /// Does nothing for a null info. For an empty json the record is still created, so later
        /// calls see the computed maxDay.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            if (info != null)
            {
                DailyShopInfo dailyShopInfo = GetDailyShopInfo(info);
                if (!string.IsNullOrEmpty(json))
                {
                    // Expected shape, for example {"get":{"3":1},"s":5,"lt":t}, which gives
                    // getAwardDict[3]=1, lastSubId=5 and lastTime converted from t. JSON object
                    // keys arrive as strings, so Convert.ToUInt32 turns "3" into 3.
                    Hashtable hashtable = JsonUtil.jsonDecode(json) as Hashtable;
                    if (hashtable["get"] != null)
                    {
                        Hashtable hashtable2 = hashtable["get"] as Hashtable;
                        if (hashtable2 != null)
                        {
                            foreach (DictionaryEntry dictionaryEntry in hashtable2)
                            {
                                uint num = Convert.ToUInt32(dictionaryEntry.Key);
                                int value = Convert.ToInt32(dictionaryEntry.Value);
                                // The indexer overwrites an existing count and leaves other keys
                                // in place, so repeated calls merge into the dictionary rather
                                // than replace it.
                                dailyShopInfo.getAwardDict[num] = value;
                            }
                        }
                    }
                    if (hashtable["s"] != null)
                    {
                        dailyShopInfo.lastSubId = Convert.ToUInt32(hashtable["s"]);
                    }
                    if (hashtable["lt"] != null)
                    {
                        dailyShopInfo.lastTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(hashtable["lt"]));
                    }
                }
            }
        }

        /// <summary>
        /// Scans every child whose subId matches. A DayFreeAward child records one claim through
        /// ActivityManager and returns at once. A PileAward child adds its day to the record. Any
        /// other type changes nothing.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                if (info.definition.childList[i].subId == subId)
                {
                    ActivityDailyShopDefinition activityDailyShopDefinition = info.definition.childList[i] as ActivityDailyShopDefinition;
                    if (activityDailyShopDefinition.type == DayFreeAward)
                    {
                        ActivityManager.TryAddGetAwardRecord(info, subId, 1);
                        return;
                    }
                    else if (activityDailyShopDefinition.type == PileAward)
                    {
                        DailyShopInfo dailyShopInfo = GetDailyShopInfo(info);
                        dailyShopInfo.AddGetDay(activityDailyShopDefinition.day);
                        // Example: pile children with days 1, 3 and 7 give maxDay 7, so only
                        // joining the day-7 child stores its subId as lastSubId.
                        if (activityDailyShopDefinition.day == dailyShopInfo.maxDay)
                        {
                            dailyShopInfo.lastSubId = activityDailyShopDefinition.subId;
                        }
                    }
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            if (obj.Data["GotJson"] != null)
            {
                // Claim records are cleared first so the GotJson parse rebuilds them rather than
                // adding to stale entries.
                info.getAwardDict.Clear();
                ActivityManager.AnalysisActivityGotJsonBytype(info.definition.type, info, obj.Data["GotJson"].AsString());
            }
            if (obj.Data["Step"] != null)
            {
                long step = info.step;
                info.step = obj.Data["Step"].AsLong();
                // Comparing with the previous value means a repeated push of the same step fires
                // no event.
                if (step != info.step)
                {
                    DispatchDailyShopStepUpdate(info.id);
                }
            }
        }

        /// <summary>
        /// Returns the cached record, or builds one whose maxDay is the largest day among PileAward
        /// children (0 if there are none). maxDay is computed only when the record is created, so
        /// later definition changes show only after _infoList is cleared.
        /// </summary>
        public DailyShopInfo GetDailyShopInfo(ActivityInfo info)
        {
            DailyShopInfo dailyShopInfo = _infoList.Find((DailyShopInfo p) => {
                return p.id == info.id;
            });
            if (dailyShopInfo == null)
            {
                dailyShopInfo = new DailyShopInfo();
                dailyShopInfo.id = info.id;
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    ActivityDailyShopDefinition activityDailyShopDefinition = info.definition.childList[i] as ActivityDailyShopDefinition;
                    if (activityDailyShopDefinition != null && activityDailyShopDefinition.type == PileAward && activityDailyShopDefinition.day > dailyShopInfo.maxDay)
                    {
                        dailyShopInfo.maxDay = activityDailyShopDefinition.day;
                    }
                }
                _infoList.Add(dailyShopInfo);
            }
            return dailyShopInfo;
        }

        public override void OnLoginOut()
        {
            _infoList.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            _infoList.Clear();
        }

        private void DispatchDailyShopStepUpdate(uint id)
        {
            // The null check skips the call when nothing has subscribed.
            if (OnDailyShopStepUpdate != null)
            {
                OnDailyShopStepUpdate(id);
            }
        }
    }
}
