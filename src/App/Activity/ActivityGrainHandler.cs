/*
 * Tracks a planting activity for each activity id: which item is planted, which reward tiers exist
 * for that item, which of them were claimed, and the largest step target across all tiers.
 * ActivityGrainHandler keeps one ActivityGrainData per id, creating it on the first Initialize,
 * InitJson or InitGotJson. It forwards pushes, plant results and claimed awards to that data.
 * ActivityGrainData.Init has to run first because the other members read
 * info.definition.childList. The step property and IsCanPlant feed IsHotfixAddStep, which says
 * whether progress may still grow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame;
using Qingame.Sproto;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityGrainData
    {
        /// <summary>
        /// Set by Init; every other member reads its definition and step.
        /// </summary>
        public ActivityInfo info { get; private set; }
        /// <summary>
        /// Item id of the current planting. A value of 0 means nothing is planted, which makes
        /// IsCanPlant return true.
        /// </summary>
        public uint currentItem { get; private set; }
        /// <summary>
        /// Holds one definition per distinct itemId, keeping the first child seen for each, in
        /// child order.
        /// </summary>
        public List<ActivityGrainDefinition> flowerSubList = new List<ActivityGrainDefinition>();
        /// <summary>
        /// Sub ids already claimed. Cleared when a new item is planted and rebuilt from GotJson.
        /// </summary>
        List<uint> _gotSubIds = new List<uint>();
        /// <summary>
        /// Children whose itemId equals currentItem, sorted by target in ascending order.
        /// </summary>
        public List<ActivityGrainDefinition> currentSubList = new List<ActivityGrainDefinition>();
        /// <summary>
        /// Highest target over the children of every item; used to cap the step property.
        /// </summary>
        public long stepMax { get; private set; }


        public void Init(ActivityInfo info)
        {
            this.info = info;
            currentItem = 0;
            _gotSubIds.Clear();
            currentSubList.Clear();
            stepMax = 0;
            flowerSubList.Clear();

            // Each child is cast with as and then read without a null check, so every child has to
            // be an ActivityGrainDefinition.
            List<BaseChildActivityDefinition> childList = info.definition.childList;
            for (int i = 0; i < childList.Count; i++)
            {
                bool isAdd = true;
                ActivityGrainDefinition def = childList[i] as ActivityGrainDefinition;
                // Removes duplicates by itemId with a linear scan. For example, children (A,10),
                // (A,20), (B,5) give flowerSubList [(A,10), (B,5)] and stepMax 20.
                for (int j = 0; j < flowerSubList.Count; j++)
                {
                    if (flowerSubList[j].itemId == def.itemId)
                    {
                        isAdd = false;
                        break;
                    }
                }
                if (isAdd)
                {
                    flowerSubList.Add(def);
                }
                if (stepMax < def.target)
                {
                    stepMax = def.target;
                }
            }
        }

        public void InitJson(string json)
        {
            // Cleared first, so a json without "itemid" leaves no current planting.
            currentItem = 0;
            currentSubList.Clear();
            if (!string.IsNullOrEmpty(json))
            {
                Hashtable table = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
                if (table["itemid"] != null)
                {
                    currentItem = Convert.ToUInt32(table["itemid"]);
                    ResetCurrentSubList();
                }
            }
        }

        /// <summary>
        /// GotJson is expected to be a JSON array of sub ids; any other shape leaves the claimed
        /// list empty.
        /// </summary>
        public void InitGotJson(string gotJson)
        {
            _gotSubIds.Clear();
            if (!string.IsNullOrEmpty(gotJson))
            {
                ArrayList array = Qingame.Utils.JsonUtil.jsonDecode(gotJson) as ArrayList;
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                    {
                        _gotSubIds.Add(Convert.ToUInt32(array[i]));
                    }
                }
            }
        }

        public void AddAward(uint subId)
        {
            // The id is appended as is, with no check for an earlier copy.
            _gotSubIds.Add(subId);
        }

        /// <summary>
        /// Finds the child with this subId and takes its itemId. An unknown subId keeps the
        /// previous item and tiers, but the claims and info.step are still cleared.
        /// </summary>
        public void Plant(uint subId)
        {
            ActivityGrainDefinition childDef = null;
            List<BaseChildActivityDefinition> childList = info.definition.childList;
            for (int i = 0; i < childList.Count; i++)
            {
                if (childList[i].subId == subId)
                {
                    childDef = childList[i] as ActivityGrainDefinition;
                    break;
                }
            }
            if (childDef != null)
            {
                currentItem = childDef.itemId;
                ResetCurrentSubList();
            }
            _gotSubIds.Clear();
            // Zeroes the shared activity progress so the new planting starts counting from 0.
            info.step = 0;
        }

        void ResetCurrentSubList()
        {
            currentSubList.Clear();
            List<BaseChildActivityDefinition> childList = info.definition.childList;
            for (int i = 0; i < childList.Count; i++)
            {
                ActivityGrainDefinition def = childList[i] as ActivityGrainDefinition;
                if (def.itemId == currentItem)
                {
                    currentSubList.Add(def);
                }
            }
            //排序
            for (int i = 0; i < currentSubList.Count; i++)
            {
                // Exchange sort: for each position i, any later j with a smaller target is swapped
                // in, so i ends up holding the smallest remaining target. For example, targets
                // 30,10,20 become 10,30,20 after i=0 and 10,20,30 after i=1.
                for (int j = i; j < currentSubList.Count; j++)
                {
                    if (currentSubList[i].target > currentSubList[j].target)
                    {
                        ActivityGrainDefinition def = currentSubList[i];
                        currentSubList[i] = currentSubList[j];
                        currentSubList[j] = def;
                    }
                }
            }
        }

        /// <summary>
        /// True only for an unclaimed sub id among the current item's tiers whose target info.step
        /// has reached. Tiers that belong to other items are never receivable.
        /// </summary>
        public bool IsCanReceive(uint subId)
        {
            if (IsReceived(subId))
            {
                return false;
            }
            for (int i = 0; i < currentSubList.Count; i++)
            {
                if (currentSubList[i].subId == subId)
                {
                    return info.step >= currentSubList[i].target;
                }
            }
            return false;
        }

        public bool IsReceived(uint subId)
        {
            for (int i = 0; i < _gotSubIds.Count; i++)
            {
                if (_gotSubIds[i] == subId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when nothing is planted, or when every tier of the current item is claimed. For
        /// that, the claimed count must be at least the tier count and every claimed id must belong
        /// to the current item. With tiers {11,12}, claimed {11,12} gives true, {11} gives false,
        /// and {11,12,30} gives false because 30 is not a current tier.
        /// </summary>
        public bool IsCanPlant()
        {
            if (currentItem == 0)
            {
                return true;
            }
            if (_gotSubIds.Count < currentSubList.Count)
            {
                return false;
            }
            for (int i = 0; i < _gotSubIds.Count; i++)
            {
                bool isCurrent = false;
                for (int j = 0; j < currentSubList.Count; j++)
                {
                    if (currentSubList[j].subId == _gotSubIds[i])
                    {
                        isCurrent = true;
                        break;
                    }
                }
                if (!isCurrent)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Progress as displayed: 0 while planting is open, otherwise info.step capped at stepMax.
        /// For example, stepMax 20 and info.step 25 give 20.
        /// </summary>
        public long step
        {
            get
            {
                if (IsCanPlant())
                {
                    return 0;
                }
                if (info.step <= stepMax)
                {
                    return info.step;
                }
                return stepMax;
            }
        }
    }

    public class ActivityGrainHandler : BaseActivityHandler
    {
        /// <summary>
        /// Searched with a linear scan in GetData.
        /// </summary>
        List<ActivityGrainData> _dataList = new List<ActivityGrainData>();
        /// <summary>
        /// Matched against JoinActivity's param; only Plant has a branch.
        /// </summary>
        public static int Plant = 1;
        public static int Buy = 2;
        public override void Reset()
        {
            _dataList.Clear();
        }

        public override void OnLoginOut()
        {
            _dataList.Clear();
        }

        /// <summary>
        /// Creates and initializes data only when it is missing, so existing data keeps its state.
        /// </summary>
        public override void Initialize(ActivityInfo activityInfo)
        {
            ActivityGrainData data = GetData(activityInfo.id);
            if (data == null)
            {
                data = new ActivityGrainData();
                _dataList.Add(data);
                data.Init(activityInfo);
            }
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            // Creates the data when InitJson arrives before Initialize, then replaces the current
            // item from the json.
            ActivityGrainData data = GetData(info.id);
            if (data == null)
            {
                data = new ActivityGrainData();
                data.Init(info);
                _dataList.Add(data);
            }
            data.InitJson(json);
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            // Always returns true.
            bool isCanGet = true;
            ActivityGrainData data = GetData(info.id);
            if (data == null)
            {
                data = new ActivityGrainData();
                data.Init(info);
                _dataList.Add(data);
            }
            data.InitGotJson(gotJson);
            return isCanGet;
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            // Each key is optional. Step is written first, then Json, then GotJson, and the last
            // two create data if it is missing.
            if (obj.Data["Step"] != null)
            {
                info.step = obj.Data["Step"].AsLong();
            }
            if (obj.Data["Json"] != null)
            {
                InitJson(info, obj.Data["Json"].AsString());
            }
            if (obj.Data["GotJson"] != null)
            {
                InitGotJson(info, obj.Data["GotJson"].AsString());
            }
        }
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            // Only plant results change state here; subId is the tier whose item gets planted.
            if (param != null && param.Value == Plant)
            {
                ActivityGrainData data = GetData(info.id);
                if (data != null)
                {
                    data.Plant(subId);
                }
            }
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            ActivityGrainData data = GetData(info.id);
            if (data != null)
            {
                data.AddAward(subId);
            }
        }

        /// <summary>
        /// Returns null when no data exists, unlike the Initialize and InitJson paths, which create
        /// it.
        /// </summary>
        public ActivityGrainData GetData(uint id)
        {
            for (int i = 0; i < _dataList.Count; i++)
            {
                if (_dataList[i].info.id == id)
                {
                    return _dataList[i];
                }
            }
            return null;
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10113;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        /// <summary>
        /// True only while a planting is in progress, meaning not every tier is claimed, and the
        /// displayed step is still below stepMax.
        /// </summary>
        public bool IsHotfixAddStep(ActivityInfo relationInfo)
        {
            ActivityGrainData data = GetData(relationInfo.id);
            if (data == null)
            {
                return false;
            }
            if (data.IsCanPlant())
            {
                return false;
            }
            if (data.step >= data.stepMax)
            {
                return false;
            }
            return true;
        }
    }
}
