/*
 * Tracks, for each gem-replace activity and each of its sub-entries, a chosen selectId, a times
 * counter and a cost list. Lookups create missing levels on demand, so GetInfoById and
 * GetInfoByIdAndSubId never return null. InitJson rebuilds the sub-entries from server JSON.
 * JoinActivity applies select results (param 1) and refine results (param 2) and fires
 * OnHopeSelect or OnDrawComplete. GetOtherSelect counts the items already held in the cost lists
 * of the other sub-entries. Logout drops all state; Reset leaves it untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityGemReplaceInfo
    {
        /// <summary>
        /// Keyed by subId.
        /// </summary>
        public Dictionary<uint, ActivityGemReplaceSubInfo> infoDict = new Dictionary<uint, ActivityGemReplaceSubInfo>();
    }
    public class ActivityGemReplaceSubInfo
    {
        /// <summary>
        /// 0 means nothing has been selected yet; JoinActivity uses this to zero times on the first
        /// selection.
        /// </summary>
        public uint selectId;
        public int times;
        /// <summary>
        /// May hold the same id more than once; GetOtherSelect counts each occurrence.
        /// </summary>
        public List<uint> costList = new List<uint>();
    }
    public class ActivityGemReplaceHandler : BaseActivityHandler
    {
        /// <summary>
        /// Keyed by activity id.
        /// </summary>
        public Dictionary<uint, ActivityGemReplaceInfo> infoDict = new Dictionary<uint, ActivityGemReplaceInfo>();
        /// <summary>
        /// Compared with JoinActivity's param to tell a select request from a refine request.
        /// </summary>
        public static byte SelectHope = 1;
        public static byte Refining = 2;

        public System.Action<uint, uint> OnHopeSelect = null;
        public System.Action<uint, uint> OnDrawComplete = null;

        public ActivityGemReplaceSubInfo GetInfoByIdAndSubId(uint id, uint subId)
        {
            ActivityGemReplaceInfo activityInfo = GetInfoById(id);
            return GetInfoByInfoAndSubId(activityInfo, subId);
        }

        /// <summary>
        /// Creates and stores the sub-entry when it is missing; info must not be null.
        /// </summary>
        public ActivityGemReplaceSubInfo GetInfoByInfoAndSubId(ActivityGemReplaceInfo info, uint subId)
        {

            ActivityGemReplaceSubInfo subInfo = null;
            if (!info.infoDict.TryGetValue(subId, out subInfo))
            {
                subInfo = new ActivityGemReplaceSubInfo();
                info.infoDict[subId] = subInfo;
            }

            return subInfo;
        }

        /// <summary>
        /// Collects the cost lists of every sub-entry except subId into one ItemGetInfo per
        /// distinct id, incrementing its count once per occurrence. If sub 2 holds [5,5,7] and sub
        /// 3 holds [7], a query for sub 1 gives an entry for 5 incremented twice and one for 7
        /// incremented twice. An unknown activity id is created empty and gives an empty list.
        /// </summary>
        public List<ItemGetInfo> GetOtherSelect(uint id, uint subId)
        {
            List<ItemGetInfo> otherSelect = new List<ItemGetInfo>();
            var info = GetInfoById(id);
            foreach (var item in info.infoDict)
            {
                if (item.Key != subId)
                {
                    for (int i = 0; i < item.Value.costList.Count; i++)
                    {
                        uint s = item.Value.costList[i];
                        // Linear search of the result list for an entry with the same item id.
                        ItemGetInfo getInfo = otherSelect.Find((p) => { return p.id == s; });
                        if (getInfo == null)
                        {
                            getInfo = new ItemGetInfo();
                            getInfo.id = s;
                            otherSelect.Add(getInfo);
                        }

                        getInfo.count++;
                    }
                }
            }

            return otherSelect;
        }

        public ActivityGemReplaceInfo GetInfoById(uint id)
        {
            ActivityGemReplaceInfo activityInfo = null;
            if (!infoDict.TryGetValue(id, out activityInfo))
            {
                activityInfo = new ActivityGemReplaceInfo();
                infoDict[id] = activityInfo;
            }

            return activityInfo;
        }

        /// <summary>
        /// Empties every cost list in every activity but keeps selectId and times.
        /// </summary>
        public void ClearSelect()
        {
            foreach (var item in infoDict)
            {
                foreach (var i in item.Value.infoDict)
                {
                    i.Value.costList.Clear();
                }
            }
        }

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

        public override void Initialize(ActivityInfo activityInfo)
        {

        }

        public override void InitJson(ActivityInfo info, string json)
        {

            if (info != null)
            {
                ActivityGemReplaceInfo activityInfo = GetInfoById(info.id);
                // Sub-entries are cleared before reloading, so entries missing from the JSON
                // disappear. The keys are subIds, and key 0 is skipped. Each value may carry "ts"
                // (times) and "h" (selectId); {"1":{"ts":3,"h":12}} gives sub 1 times 3 and
                // selectId 12.
                activityInfo.infoDict.Clear();
                if (!string.IsNullOrEmpty(json))
                {
                    Hashtable hash = JsonUtil.jsonDecode(json) as Hashtable;
                    if (hash != null)
                    {
                        foreach (DictionaryEntry kp in hash)
                        {
                            uint subId = Convert.ToUInt32(kp.Key);
                            if (subId == 0)
                            {
                                continue;
                            }
                            ActivityGemReplaceSubInfo subInfo = GetInfoByInfoAndSubId(activityInfo, subId);

                            Hashtable subHash = kp.Value as Hashtable;
                            if (subHash != null)
                            {
                                if (subHash["ts"] != null)
                                {
                                    subInfo.times = Convert.ToInt32(subHash["ts"]);
                                }

                                if (subHash["h"] != null)
                                {
                                    subInfo.selectId = Convert.ToUInt32(subHash["h"]);
                                }
                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes the sub-entry through HotfixActivityManager.activityGemReplaceHandler
        /// rather than through this instance's own dictionary.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {

            if (!Equals(param, null) && param != null && param.HasValue)
            {
                if (param.Value == SelectHope)
                {
                    if (param2 != null && param2.HasValue && !Equals(param2, null))
                    {
                        ActivityGemReplaceSubInfo subInfo = HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(info.id, subId);
                        // The first selection (selectId still 0) resets times to 0; replacing an
                        // existing selection keeps the count.
                        if (subInfo.selectId == 0)
                        {
                            subInfo.times = 0;
                        }

                        subInfo.selectId = (uint)param2.Value;
                        DispatchHopeSelect(info.id, subId);
                    }
                }
                else if (param.Value == Refining)
                {
                    ActivityGemReplaceSubInfo subInfo = HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(info.id, subId);
                    // A refine takes times from the server's paramResult1 and empties that
                    // sub-entry's cost list.
                    subInfo.times = paramResult1;
                    subInfo.costList.Clear();
                    DispatchDrawComplete(info.id, subId);
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        public override void OnLoginOut()
        {
            
            infoDict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
            
        }

        public override void Reset()
        {
            
        }

        /// <summary>
        /// Both dispatch helpers do nothing when no listener is attached.
        /// </summary>
        void DispatchHopeSelect(uint id, uint subId)
        {
            if (OnHopeSelect != null)
            {
                OnHopeSelect(id, subId);
            }
        }

        void DispatchDrawComplete(uint id, uint subId)
        {
            if (OnDrawComplete != null)
            {
                OnDrawComplete(id, subId);
            }
        }
    }
}
