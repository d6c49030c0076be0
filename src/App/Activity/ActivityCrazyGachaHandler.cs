/*
 * Handles a gacha activity with several sub-activities, mapping each activity id to an
 * ActivityCrazyGachaInfo whose sub-entries hold the last draw, the saved results, the draw count
 * and the selected index. InitJson loads that state from server JSON. After that, JoinActivity
 * applies one operation per reply, chosen by param (draw, save, give up or claim), and raises the
 * matching callback. IsCanGet and IsGeted decide whether a reward can be claimed, using saved
 * results, the activity day, a linked pile-prize step and the activity's getAwardDict.
 * NotNarrowActivityOpenRange decides whether the activity is shown, based on its end time.
 */
using System.Collections;
using System.Collections.Generic;
using Qingame;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Account;
using Dalnoro.App.Report;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using System;
using Dalnoro.App.Property;

namespace Dalnoro.App.Activity
{
    public class ActivityCrazyGachaHandler:BaseActivityHandler
    {
        Dictionary<uint, ActivityCrazyGachaInfo> _dict = new Dictionary<uint, ActivityCrazyGachaInfo>();
        public ActivityCrazyGachaDefinition tempDef;
       
        /// <summary>
        /// Operation codes compared against the param passed to JoinActivity.
        /// </summary>
        public static int Gacha = 1;
        public static int Save = 2;
        public static int GiveUp = 3;
        public static int GetAward = 4;

        public System.Action<uint, uint> OnGachaBack;
        public System.Action<uint, uint> OnGachaSave;
        public System.Action<uint, uint> OnGachaGiveUp;
        public System.Action<uint, uint> OnGachaGetAward;
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10122;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {

        }

        /// <summary>
        /// Resolves the id through ActivityManager, so an unknown activity yields null.
        /// </summary>
        public ActivityCrazyGachaInfo GetInfo(uint id)
        {
            return GetInfo(ActivityManager.GetActivityInfo(id));
        }

        /// <summary>
        /// A null ActivityInfo returns null without creating anything. Otherwise the entry is
        /// created on first use together with the activity definition.
        /// </summary>
        public ActivityCrazyGachaInfo GetInfo(ActivityInfo aInfo)
        {
            if(aInfo == null)
            {
                return null;
            }
            ActivityCrazyGachaInfo info = null;
            
            if (!_dict.TryGetValue(aInfo.id, out info))
            {
                info = new ActivityCrazyGachaInfo(aInfo.id, aInfo.definition);
                _dict[aInfo.id] = info;
                
            }
            return info;
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            if(info != null && !string.IsNullOrEmpty(json))
            {
                var subInfo = GetInfo(info);

                // Each table is keyed by sub id. "p" replaces the last draw, "l" replaces the
                // saved results with one list, "t" sets draw counts, "g" replaces the saved
                // results with several lists and "m" sets the selected index. Because "g" is read
                // after "l" and also clears the saved results, "g" wins when both carry the same
                // sub id.
                Hashtable result = JsonUtil.jsonDecode(json) as Hashtable;
                //上次抽奖结果
                if (result["p"] != null)
                {
                    Hashtable pTable = result["p"] as Hashtable;
                    foreach (DictionaryEntry entry in pTable)
                    {
                        uint id = Convert.ToUInt32(entry.Key);
                        ArrayList pArrayList = entry.Value as ArrayList;
                        if (pArrayList != null)
                        {
                            var cGInfo = subInfo.GetSubInfo(id);
                            cGInfo.ClearLast();
                            List<uint> list = new List<uint>();
                            for (int i = 0; i < pArrayList.Count; i++)
                            {
                                list.Add(Convert.ToUInt32(pArrayList[i]));
                            }
                            cGInfo.AddGacha(list, false);
                        }
                    }
                }

                if (result["l"] != null)
                {
                    Hashtable lTable = result["l"] as Hashtable;
                    foreach (DictionaryEntry entry in lTable)
                    {
                        uint id = Convert.ToUInt32(entry.Key);
                        ArrayList lArrayList = entry.Value as ArrayList;
                        if (lArrayList != null)
                        {
                            var cGInfo = subInfo.GetSubInfo(id);
                            cGInfo.ClearSave();

                            List<uint> list = new List<uint>();
                            for (int i = 0; i < lArrayList.Count; i++)
                            {
                                list.Add(Convert.ToUInt32(lArrayList[i]));
                            }
                            cGInfo.AddGacha(list, true);
                        }

                    }
                }

                //召唤次数
                if (result["t"] != null)
                {
                    Hashtable iTable = result["t"] as Hashtable;
                    foreach (DictionaryEntry entry in iTable)
                    {
                        uint id = Convert.ToUInt32(entry.Key);
                        subInfo.GetSubInfo(id).times = Convert.ToInt32(entry.Value);
                    }
                }

                if (result["g"] != null)
                {
                    Hashtable gTable = result["g"] as Hashtable;
                    foreach (DictionaryEntry entry in gTable)
                    {
                        uint id = Convert.ToUInt32(entry.Key);
                        ArrayList gArrayList = entry.Value as ArrayList;
                        if (gArrayList != null)
                        {
                            
                            var cGInfo = subInfo.GetSubInfo(id);
                            cGInfo.ClearSave();
                            for (int i = 0; i < gArrayList.Count; i++)
                            {
                                ArrayList arrayList = gArrayList[i] as ArrayList;
                                List<uint> list = new List<uint>();
                                for (int j = 0; j < arrayList.Count; j++)
                                {
                                    list.Add(Convert.ToUInt32(arrayList[j]));
                                }
                                cGInfo.AddGacha(list, true);
                            }
                        }

                    }
                }

                if (result["m"] != null)
                {
                    Hashtable mTable = result["m"] as Hashtable;
                    foreach (DictionaryEntry entry in mTable)
                    {
                        uint id = Convert.ToUInt32(entry.Key);
                        int selectIdx = Convert.ToInt32(entry.Value);//服务器从1次开始所以要减一
                        subInfo.GetSubInfo(id).selectIndex = selectIdx - 1;
                    }
                }

            }
            
        }

        /// <summary>
        /// Checks run in order: already claimed, no saved results, then the day not yet reached,
        /// each returning false. After that, no linked relation returns true, and a relation
        /// returns true only when the linked pile prize's step is complete. With isShow set, each
        /// failure shows a tip, except a missing pile-prize list or entry, which returns false
        /// silently. For example, def.day 3 on activity day 2 fails with the condition tip.
        /// </summary>
        public bool IsCanGet(ActivityCrazyGachaSubInfo info, ActivityCrazyGachaDefinition def, bool isShow = false)
        {
            if (IsGeted(def))
            {
                if (isShow)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取领取"), 1);
                }
                return false;
            }

            if(info.saveDict.Count > 0)
            {
                if (def.day <= GetActiviyDay(def.id)) //是否达到领取时间
                {

                    if(def.relationId == 0)
                    {
                        return true;
                    }
                    else
                    {
                        List<PilePrizeInfo> list;
                         
                        if(ActivityManager.activityPilePrizeHandler.pilePrizeDict.TryGetValue(def.relationId, out list))
                        {
                            var pInfo = list.Find((p) => p.Definition.subId == def.relationSubId);

                            if (pInfo != null)
                            {
                                if (pInfo.IsStepComplete)
                                {
                                    return true;
                                }
                                else
                                {
                                    if (isShow)
                                    {
                                        UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件,无法领取"), 1);
                                    }
                                }
                            }
                        }
                        return false;
                    }
                        
                }    
                else
                {
                    if (isShow)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件,无法领取"), 1);
                    }
                }
            }
            else
            {
                if (isShow)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未保存过召唤结果,无法领取"), 1);
                }
            }
            
           
            return false;
        }

        /// <summary>
        /// Counts days from midnight of the server start date, rounded up. For example, a start at
        /// 15:00 on one day, checked at 09:00 two days later, gives 2.375 days, which rounds up to
        /// day 3, and any time during the start day itself counts as day 1. An unknown activity
        /// returns 1.
        /// </summary>
        public int GetActiviyDay(uint id)
        {
            var info = ActivityManager.GetActivityInfo(id);
            if (info != null)
            {
                var time = info.severStartTime;
                time = new DateTime(time.Year, time.Month, time.Day);
                return (int)Math.Ceiling((TimeManager.GetServerLocalDateTime()- time).TotalDays); 
            }

            return 1;
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (param != null && param.HasValue && param.HasValue)
            {
                if(param == Gacha)
                {
                    // A draw raises the count and replaces the last draw with the server's result
                    // list.
                    var subInfo = GetInfo(info).GetSubInfo(subId);
                    subInfo.times++;
                    subInfo.ClearLast();
                    subInfo.AddGacha(joinResultList, false);
                    DispatchGachaBack(info.id, subId);
                }else if (param == Save)
                {
                    // Saving replaces the saved results with the last draw, and only afterwards is
                    // the last draw cleared.
                    var subInfo = GetInfo(info).GetSubInfo(subId);
                    subInfo.ClearSave();
                    subInfo.AddGacha(subInfo.lastList, true);
                    subInfo.ClearLast();
                    DispatchGachaSave(info.id, subId);
                }
                else if (param == GiveUp)
                {
                    var subInfo = GetInfo(info).GetSubInfo(subId);
                    subInfo.ClearLast();
                    DispatchGachaGiveUp(info.id, subId);
                }
                else if (param == GetAward)
                {
                    // A grouped definition stores the claimed subId under its group key, so one
                    // claim marks the whole group for IsGeted. An ungrouped one, or a child that
                    // is not a gacha definition, stores 1 under its own subId.
                    var def = info.definition.childList.Find(p => p.subId == subId);
                    if (def != null && def is ActivityCrazyGachaDefinition)
                    {
                        var gDef = (ActivityCrazyGachaDefinition)def;
                        if(gDef.group != 0)
                        {
                            info.getAwardDict[gDef.group] = (int)subId;
                        }
                        else
                        {
                            info.getAwardDict[subId] = 1;
                        }
                    }
                    else
                    {
                        info.getAwardDict[subId] = 1;
                    }

                    var subInfo = GetInfo(info).GetSubInfo(subId);
                    // param2 carries a 1-based choice, so 2 is stored as selectIndex 1.
                    if (param2 != null && param2.HasValue && param2.HasValue)
                    {
                        subInfo.selectIndex = param2.Value - 1;
                    }
                    DispatchGachaGetAward(info.id, subId);
                }


            }
        }

        /// <summary>
        /// A grouped definition counts as claimed when its group key holds a nonzero entry in
        /// getAwardDict. An ungrouped one counts as claimed when ActivityManager reports no claims
        /// left.
        /// </summary>
        public bool IsGeted(ActivityCrazyGachaDefinition def)
        {
            var info = ActivityManager.GetActivityInfo(def.id);
            if (def.group != 0)
            {
                int idx = 0;
                info.getAwardDict.TryGetValue(def.group, out idx);
                if (idx != 0)
                {
                    return true;
                }
            }
            else
            {
                bool canGet;
                if (ActivityManager.GetAwardLeftTimes(info, def, out canGet) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            
        }

        public override void OnLoginOut()
        {
            tempDef = null;
            _dict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
            
        }

        public override void Reset()
        {
            _dict.Clear();
        }

        void DispatchGachaBack(uint id, uint subId)
        {
            if(OnGachaBack!= null)
            {
                OnGachaBack(id, subId);
            }
        }

        void DispatchGachaSave(uint id, uint subId)
        {
            if (OnGachaSave != null)
            {
                OnGachaSave(id, subId);
            }
        }

        void DispatchGachaGiveUp(uint id, uint subId)
        {
            if (OnGachaGiveUp != null)
            {
                OnGachaGiveUp(id, subId);
            }
        }

        void DispatchGachaGetAward(uint id, uint subId)
        {
            if (OnGachaGetAward != null)
            {
                OnGachaGetAward(id, subId);
            }
        }

        /// <summary>
        /// The activity is shown once the player has drawn at least once. Otherwise it is shown
        /// only if any child definition passes the per-day check below.
        /// </summary>
        public ActivityShowState NotNarrowActivityOpenRange(ActivityInfo info)
        {
            var aInfo = GetInfo(info);
            if (aInfo.isJoin) //是否参与过
            {
                return ActivityShowState.Show;
            }

            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                var def = info.definition.childList[i] as ActivityCrazyGachaDefinition;
                if (NotNarrowActivityOpenRange(info, def) == ActivityShowState.Show)
                {
                    return ActivityShowState.Show;
                }
            }
            return ActivityShowState.NotShow;
        }

        /// <summary>
        /// Activities whose end time is DateTime.MinValue or MaxValue, and definitions with day 0
        /// or less, are always shown. Otherwise the midnight of the start date plus day − 1 days
        /// must fall before the end time. For example, with day 3 that point is two days after the
        /// start date's midnight, and an end at or before it hides the definition.
        /// </summary>
        public ActivityShowState NotNarrowActivityOpenRange(ActivityInfo info, ActivityCrazyGachaDefinition def)
        {
            if (info.severEndTime == DateTime.MinValue || info.severEndTime == DateTime.MaxValue)
            {
                return ActivityShowState.Show;
            }
            if (def.day <= 0) 
            {
                return ActivityShowState.Show;
            }
            var dt = info.severStartTime;
            dt = new DateTime(dt.Year, dt.Month, dt.Day);
            dt = dt.AddDays(def.day - 1);

            if (dt < info.severEndTime)
            {
                return ActivityShowState.Show;
            }
            return ActivityShowState.NotShow;
        }
    }
}
