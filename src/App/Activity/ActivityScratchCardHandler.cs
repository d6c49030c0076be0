/*
 * Tracks scratch-card progress. info.redIndex counts toward the Task child's costNum, and a
 * per-activity ActivityScratchCardInfo holds step3 and got3 for a Task3 child. InitJson restores
 * these values from "n", "n3" and "got3". JoinActivity, which runs only for scratchCardGroup,
 * walks the returned sub-ids, matches them to Award children, and advances or resets the counters
 * by group. It then raises OnJoinActivity with the param, or 1 when there is none.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityScratchCardHandler : BaseActivityHandler
    {
        public Action<uint, int, List<uint>> OnJoinActivity;
        private Dictionary<uint, ActivityScratchCardInfo> _dict = new Dictionary<uint, ActivityScratchCardInfo>();

        /// <summary>
        /// Lazily creates and stores the entry, so it never returns null.
        /// </summary>
        public ActivityScratchCardInfo GetInfo(uint id)
        {
            ActivityScratchCardInfo itemInfo;
            if (!_dict.TryGetValue(id, out itemInfo))
            {
                itemInfo = new ActivityScratchCardInfo();
                _dict[id] = itemInfo;
            }
            return itemInfo;
        }
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10065;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return false;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {

        }

        public override void InitJson(ActivityInfo info, string json)
        {
            if (info != null && !string.IsNullOrEmpty(json))
            {
                var hashTable = JsonUtil.jsonDecode(json) as Hashtable;
                if (hashTable != null)
                {
                    if (hashTable["n"] != null)
                    {
                        // This counter is stored on the ActivityInfo itself, not in _dict.
                        info.redIndex = Convert.ToInt32(hashTable["n"]);
                    }

                    // The entry is created even when neither "n3" nor "got3" is present.
                    var tempInfo = GetInfo(info.id);
                    if (hashTable["n3"] != null)
                    {
                        tempInfo.step3 = Convert.ToInt32(hashTable["n3"]);
                    }

                    if (hashTable["got3"] != null)
                    {
                        tempInfo.got3 = Convert.ToInt32(hashTable["got3"]);
                    }
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (info.definition.type == HotfixActivityType.scratchCardGroup)
            {
                if (joinResultList != null && joinResultList.Count > 0)
                {
                    ActivityScratchCardDefinition taskDef = null;
                    ActivityScratchCardDefinition task3Def = null;
                    ActivityScratchCardInfo task3Info = null;
                    Dictionary<uint, ActivityScratchCardDefinition> tempDict = new Dictionary<uint, ActivityScratchCardDefinition>();
                    // Sorts the children by type. If several Task or Task3 children exist, the
                    // last one wins. Award children are keyed by subId.
                    for (var i = 0; i < info.definition.childList.Count; i++)
                    {
                        var tempDef = info.definition.childList[i] as ActivityScratchCardDefinition;
                        if (tempDef != null)
                        {
                            if (tempDef.type == ActivityScratchCardDefinition.Task)
                            {
                                taskDef = tempDef;
                            }
                            else if (tempDef.type == ActivityScratchCardDefinition.Award)
                            {
                                tempDict[tempDef.subId] = tempDef;
                            }
                            else if (tempDef.type == ActivityScratchCardDefinition.Task3)
                            {
                                task3Def = tempDef;
                                task3Info = GetInfo(info.id);
                            }
                        }
                    }
                    // Advances only while the target is not yet reached. For example, with costNum
                    // 10 and redIndex 4, awards costing 3 and 5 from other groups give 7, then 12,
                    // and the loop stops. An award in the task's group resets the counter to 0 and
                    // the loop continues.
                    if (taskDef != null && taskDef.costNum > info.redIndex)
                    {
                        for (var i = 0; i < joinResultList.Count; i++)
                        {
                            ActivityScratchCardDefinition joinDef;
                            if (tempDict.TryGetValue(joinResultList[i], out joinDef))
                            {
                                if (joinDef.group == taskDef.group)
                                {
                                    info.redIndex = 0;
                                }
                                else
                                {
                                    info.redIndex = (int)(info.redIndex + joinDef.costNum);
                                    if (taskDef.costNum <= info.redIndex)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (task3Def != null)
                    {
                        // Uses the Task child's group and costNum, and carries over the remainder.
                        // For example, with costNum 10 and step3 8, an award costing 5 makes 13,
                        // which increments got3 by one and leaves step3 at 3. Each award adds at
                        // most one to got3.
                        for (var i = 0; i < joinResultList.Count; i++)
                        {
                            ActivityScratchCardDefinition joinDef;
                            if (tempDict.TryGetValue(joinResultList[i], out joinDef))
                            {
                                if (joinDef.group == taskDef.group)
                                {
                                    task3Info.step3 = 0;
                                }
                                else
                                {
                                    task3Info.step3 += (long)joinDef.costNum;
                                    if (taskDef.costNum <= task3Info.step3)
                                    {
                                        task3Info.got3 += 1;
                                        task3Info.step3 -= taskDef.costNum;
                                    }
                                }
                            }
                        }
                    }

                    // A missing param is reported to listeners as 1.
                    if (param.Equals(null) || !param.HasValue || param == null)
                    {
                        DispatchJoinActivity(info.id, 1, joinResultList);
                    }
                    else
                    {
                        DispatchJoinActivity(info.id, param.Value, joinResultList);
                    }
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        public override void OnLoginOut()
        {
            _dict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            _dict.Clear();
        }

        /// <summary>
        /// Passes the activity id, the count and the sub-ids unchanged. Nothing happens when no
        /// listener is attached.
        /// </summary>
        private void DispatchJoinActivity(uint activityId, int num, List<uint> subId)
        {
            if (OnJoinActivity != null)
            {
                OnJoinActivity(activityId, num, subId);
            }
        }
    }
}
