/*
 * Keeps per-activity lucky-draw records of which sub-items were drawn, in two lists: group 1 is
 * seeded from the got json and group 2 from the "gl" array of the init json. Each draw reply names
 * the drawn subId in paramResult1. JoinActivity looks it up among the activity's children, records
 * it in the matching list and notes it in LastDrawSubId and LastDrawGroup. A big-group draw or a
 * special item clears group 1. Reset, which also runs on logout, clears the records and the last
 * draw.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Module;
using System.Collections.Generic;
using Qingame.Sproto;
using System;
using Qingame.Utils;
using UnityEngine;
using System.Collections;

namespace Dalnoro.App.Activity
{
    public class ActivityLuckDrawData
    {
        public ActivityInfo info;
        public List<uint> haveGetedGroup1 = new List<uint>();
        public List<uint> haveGetedGroup2 = new List<uint>();
    }

    public class AcivityLuckDrawHandler : BaseActivityHandler
    {
        /// <summary>
        /// Keyed by activity id, with entries created on the first GetData.
        /// </summary>
        public Dictionary<uint, ActivityLuckDrawData> _activityDataDic = new Dictionary<uint, ActivityLuckDrawData>();

        public uint LastDrawSubId = 0;
        public uint LastDrawGroup = 0; //1 第一组 2 第二组
        public override void Reset()
        {
            LastDrawSubId = 0;
            LastDrawGroup = 0;
            _activityDataDic.Clear();
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return (int)ClientOperatingType.ACTIVITY_LUCK_DRAW;
        }

        /// <summary>
        /// Creates and stores an entry for an id not seen before, so it never returns null.
        /// </summary>
        public ActivityLuckDrawData GetData(ActivityInfo info)
        {
            if (_activityDataDic.TryGetValue(info.id, out ActivityLuckDrawData data))
            {
                return data;
            }
            data = new ActivityLuckDrawData();
            data.info = info;
            _activityDataDic.Add(info.id, data);

            return data;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            ActivityLuckDrawData data = this.GetData(info);

            ArrayList gotList = JsonUtil.jsonDecode(gotJson) as ArrayList;
            if (gotList != null)
            {
                foreach (object o in gotList)
                {
                    data.haveGetedGroup1.Add(System.Convert.ToUInt32(o));
                }
            }
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            // Only ensures an entry exists for the activity.
            ActivityLuckDrawData data = this.GetData(activityInfo);
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            ActivityLuckDrawData data = this.GetData(info);

            Hashtable table = JsonUtil.jsonDecode(json) as Hashtable;
            if (table != null && table["gl"] != null)
            {
                ArrayList gotList = table["gl"] as ArrayList;
                if (gotList != null)
                {
                    foreach (object o in gotList)
                    {
                        data.haveGetedGroup2.Add(System.Convert.ToUInt32(o));
                    }
                }
            }
        }

        /// <summary>
        /// True if the subId is in either list; an unknown activity gets an empty entry.
        /// </summary>
        public bool HaveGetedItem(ActivityInfo info, uint subId)
        {
            ActivityLuckDrawData data = this.GetData(info);
            if (data.haveGetedGroup1.Contains(subId))
            {
                return true;
            }
            if (data.haveGetedGroup2.Contains(subId))
            {
                return true;
            }

            return false;
        }

        public override void JoinActivity(SpRpcResult spObject, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            Debug.Log("-1--paramResult1:" + paramResult1);
            // A value of 0 or below means there is no draw result, and nothing changes.
            if (paramResult1 > 0)
            {
                foreach (BaseChildActivityDefinition child in info.definition.childList)
                {
                    ActivityLuckDrawDefintion def = child as ActivityLuckDrawDefintion;
                    if (def != null)
                    {
                        // The first child with a matching subId ends the search; with no match,
                        // the last-draw fields stay as they were.
                        if (def.subId == paramResult1)
                        {
                            this.LastDrawSubId = def.subId;
                            // A small-group, non-special draw is added to group 1 once.
                            if (def.group == ActivityLuckDrawPanel.GroupSmall && !def.isSpecial)
                            {
                                this.LastDrawGroup = def.group;
                                ActivityLuckDrawData data = this.GetData(info);
                                if (!data.haveGetedGroup1.Contains(def.subId))
                                {
                                    data.haveGetedGroup1.Add(def.subId);
                                }
                                return;
                            }
                            else if (def.group == ActivityLuckDrawPanel.GroupBig)
                            {
                                this.LastDrawGroup = ActivityLuckDrawPanel.GroupBig;
                                ActivityLuckDrawData data = this.GetData(info);
                                if (!data.haveGetedGroup2.Contains(def.subId))
                                {
                                    data.haveGetedGroup2.Add(def.subId);
                                }
                                // A big-group draw is recorded in group 2, and then group 1 is
                                // emptied.
                                data.haveGetedGroup1.Clear();
                                return;
                            }
                            else
                            {
                                // Other special items set LastDrawGroup to the big group and empty
                                // group 1 without being recorded; other non-special items only
                                // update LastDrawSubId.
                                if (def.isSpecial)
                                {
                                    this.LastDrawGroup = ActivityLuckDrawPanel.GroupBig;
                                    ActivityLuckDrawData data = this.GetData(info);
                                    data.haveGetedGroup1.Clear();
                                }
                            }
                            return;
                        }
                    }
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        public override void OnLoginOut()
        {
            Reset();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }
    }
}
