/*
 * Models one shop row of a replace-style activity, built from either a single definition or a
 * merged set of definitions, and keeps the whole group the row came from. The row reads the
 * activity's award counts (getAwardDict, keyed by subId) to work out how many times it was used,
 * how many uses remain and, for Exclusion-type groups, which group entry the player already
 * claimed. Once CheckExclusion records a claimed entry, that entry overrides def and locks every
 * row that does not contain it. The chosen target id is stored separately and checked against
 * targetIdList on each read.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityReplaceShopInfo
    {
        public ActivityInfo activityInfo;
        /// <summary>
        /// Group entry already claimed in an Exclusion group; it is set only by CheckExclusion and
        /// never cleared here, so from then on it overrides def.
        /// </summary>
        private ActivityReplaceDefinition _exclusionDef;
        /// <summary>
        /// Selected definition while no exclusion entry is recorded; it starts as the single def
        /// and stays null for merged rows until set through def.
        /// </summary>
        private ActivityReplaceDefinition _def;
        /// <summary>
        /// Candidate targets copied from the first definition; merged rows can use defList[0]
        /// because the panel merges only definitions with identical targetId arrays.
        /// </summary>
        public List<UInt32> targetIdList;
        /// <summary>
        /// 0 means no target is selected.
        /// </summary>
        private UInt32 _targetId;
        public List<ActivityReplaceDefinition> defList;
        public List<ActivityReplaceDefinition> groupList;

        /// <summary>
        /// Single-definition row: defList holds just def, and no exclusion check runs here.
        /// </summary>
        public ActivityReplaceShopInfo(ActivityInfo activityInfo, ActivityReplaceDefinition def, List<ActivityReplaceDefinition> groupList)
        {
            this.activityInfo = activityInfo;
            this.defList = new List<ActivityReplaceDefinition>() { def };
            this._def = def;
            this.targetIdList = new List<UInt32>(def.targetId);

            this.groupList = groupList;
        }

        /// <summary>
        /// Merged row: defList must be non-empty because defList[0] is read, and CheckExclusion
        /// runs at once so a claimed entry is known before first display.
        /// </summary>
        public ActivityReplaceShopInfo(ActivityInfo activityInfo, List<ActivityReplaceDefinition> defList, List<ActivityReplaceDefinition> groupList)
        {
            this.activityInfo = activityInfo;
            this.defList = defList;
            this.targetIdList = new List<UInt32>(defList[0].targetId);
            this.groupList = groupList;

            CheckExclusion();
        }

        /// <summary>
        /// Scans groupList in order only for Exclusion rows with nothing recorded, and records the
        /// first entry with a positive award count; it returns true only on the call that records
        /// one.
        /// </summary>
        public bool CheckExclusion()
        {
            if (_exclusionDef == null && type == ActivityReplaceDefinition.Exclusion)
            {
                for (int i = 0; i < groupList.Count; i++)
                {
                    ActivityReplaceDefinition item = groupList[i];
                    int num;
                    if (activityInfo.getAwardDict.TryGetValue(item.subId, out num) && num > 0)
                    {
                        _exclusionDef = item;
                        return true;
                    }
                }
            }
            return false;
        }

        public ActivityReplaceDefinition exclusionDef
        {
            get
            {
                return _exclusionDef;
            }
        }

        public ActivityReplaceDefinition def
        {
            get
            {
                if (_exclusionDef != null)
                    return _exclusionDef;
                return _def;
            }
            set
            {
                // Writes are ignored once an exclusion entry exists; null is accepted only for
                // merged rows (more than one def), so a single-definition row keeps its def.
                if (_exclusionDef == null && (value != null || (defList != null && defList.Count > 1)))
                    _def = value;
            }
        }

        public UInt32 targetId
        {
            get
            {
                // Auto-selects when exactly one candidate exists: targetIdList {7} yields 7, while
                // {7, 9} stays 0 until set.
                if (_targetId == 0)
                {
                    if (targetIdList.Count == 1)
                        _targetId = targetIdList[0];
                }
                else if (!targetIdList.Contains(_targetId))
                {
                    // A stored id no longer in the list is cleared, then the single-candidate rule
                    // is applied again.
                    _targetId = 0;
                    if (targetIdList.Count == 1)
                        _targetId = targetIdList[0];
                }
                return _targetId;
            }
            set
            {
                // Values outside targetIdList clear the selection to 0.
                if (targetIdList.Contains(value))
                {
                    _targetId = value;
                }
                else
                {
                    _targetId = 0;
                }
            }
        }

        public Byte type
        {
            get
            {
                // The row's type comes from its first definition, or is 0 when defList is null.
                if (defList != null)
                    return defList[0].type;
                return 0;
            }
        }

        public Int32 useTimes
        {
            get
            {
                Int32 num = 0;
                // Mutual groups share one use count: positive award counts of every group entry
                // are summed, so counts 2 and 3 give 5.
                if (type == ActivityReplaceDefinition.Mutual)
                {
                    for (int i = 0; i < groupList.Count; i++)
                    {
                        ActivityReplaceDefinition item = groupList[i];
                        Int32 num2;
                        if (activityInfo.getAwardDict.TryGetValue(item.subId, out num2) && num2 > 0)
                            num += num2;
                    }
                    return num;
                }
                // Otherwise only the current def's count is read; a missing key leaves num at 0.
                if (def != null)
                    activityInfo.getAwardDict.TryGetValue(def.subId, out num);
                return num;
            }
        }

        /// <summary>
        /// Locked when another offer in the group was already taken. A row whose offers include
        /// the recorded exclusion choice stays open.
        /// </summary>
        public bool isLock
        {
            get
            {
                if (_exclusionDef != null && !defList.Contains(_exclusionDef))
                    return true;
                return false;
            }
        }

        public Int32 leftTimes
        {
            get
            {
                Int32 useTimes = this.useTimes;
                // The limit is the first GetLimit value of the first definition; usage above it is
                // clamped so the result is never negative, e.g. limit 3 and 5 uses give 0.
                Int32 num = defList[0].GetLimit()[0];
                if (useTimes > num)
                    useTimes = num;
                return num - useTimes;
            }
        }
    }
}
