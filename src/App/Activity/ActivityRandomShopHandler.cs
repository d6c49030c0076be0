/*
 * Keeps random-shop state for each activity (the offered sub-ids, a refresh count and the last
 * refresh time) in a dictionary filled on demand by GetRandomShopInfo. InitJson restores this
 * state from the server json keys "l", "rt" and "n". JoinActivity updates it after a join with
 * param 1 or 2 and raises OnJoinActivityEvent. OnActivityPush re-parses claimed awards through
 * ActivityManager, and Reset and OnLoginOut drop all state.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityRandomShopHandler : BaseActivityHandler
    {
        /// <summary>
        /// Receives the activity id and whether the join was a refresh (param 2).
        /// </summary>
        public Action<uint, bool> OnJoinActivityEvent;
        private Dictionary<uint, ActivityRandomShopInfo> _dict = new Dictionary<uint, ActivityRandomShopInfo>();
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 9;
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
            if (info == null || string.IsNullOrEmpty(json))
            {
                return;
            }

            var hashTable = JsonUtil.jsonDecode(json) as Hashtable;
            if (hashTable != null)
            {
                // The entry is created even if none of the keys below is present.
                var itemInfo = GetRandomShopInfo(info.id);
                if (hashTable["l"] != null)
                {
                    var arrayList = hashTable["l"] as ArrayList;
                    if (arrayList != null)
                    {
                        var tempList = new List<uint>();
                        for (var i = 0; i < arrayList.Count; i++)
                        {
                            // Zero sub-ids are dropped, so for example [3, 0, 7] becomes [3, 7].
                            // The new list replaces the old one rather than being merged into it.
                            var subId = Convert.ToUInt32(arrayList[i]);
                            if (subId != 0)
                            {
                                tempList.Add(subId);
                            }
                        }
                        itemInfo.subIdList = tempList;
                    }
                }
                if (hashTable["rt"] != null)
                {
                    // Converts the server timestamp to server-local time. This runs before the "n"
                    // check below, which relies on it.
                    itemInfo.refreshTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(hashTable["rt"]));
                }

                if (hashTable["n"] != null)
                {
                    itemInfo.times = Convert.ToInt32(hashTable["n"]);

                    // Resets the refresh count when the last refresh time is in the past and not
                    // today. If "rt" never arrived, the comparison uses whatever refreshTime
                    // already holds, which is DateTime.MinValue for a new entry.
                    if (!TimeManager.IsInTodayTimeLocal(itemInfo.refreshTime) && itemInfo.refreshTime < TimeManager.GetServerLocalDateTime())
                    {
                        itemInfo.times = 0;
                    }
                }
            }
        }

        public ActivityRandomShopInfo GetRandomShopInfo(uint id)
        {
            ActivityRandomShopInfo itemInfo;
            if (!_dict.TryGetValue(id, out itemInfo))
            {
                itemInfo = new ActivityRandomShopInfo();
                _dict[id] = itemInfo;
            }
            return itemInfo;
        }
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            // Only param 1 and param 2 change state. A null param or any other value is ignored.
            if (!object.Equals(param, null) && param.HasValue)
            {
                if (param.Value == 1 || param.Value == 2)
                {
                    var isRefresh = false;
                    var itemInfo = GetRandomShopInfo(info.id);
                    if (param.Value == 2)
                    {
                        isRefresh = true;

                        // Only a refresh (param 2) increases the count. Both kinds of join stamp
                        // the current server-local time below.
                        itemInfo.times++;
                    }
                    itemInfo.refreshTime = TimeManager.GetServerLocalDateTime();

                    if (joinResultList != null && joinResultList.Count > 0)
                    {
                        // A non-empty result means a new offer, so claimed awards are cleared and
                        // the caller's list is stored by reference.
                        info.getAwardDict.Clear();
                        itemInfo.subIdList = joinResultList;
                    }
                    else
                    {
                        // Empties the existing list in place, so anything else holding that list
                        // sees it emptied too.
                        itemInfo.subIdList.Clear();
                    }

                    if (OnJoinActivityEvent != null)
                    {
                        OnJoinActivityEvent(info.id, isRefresh);
                    }
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            // Clears the claimed awards before re-parsing, so claims missing from the new GotJson
            // do not remain.
            if (obj.Data["GotJson"] != null)
            {
                info.getAwardDict.Clear();
                ActivityManager.AnalysisActivityGotJsonBytype(info.definition.type,info, obj.Data["GotJson"].AsString());
            }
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
    }

    /// <summary>
    /// Per-activity shop state. A refreshTime of DateTime.MinValue means no refresh time has been
    /// recorded yet.
    /// </summary>
    public class ActivityRandomShopInfo
    {
        public int times;
        public List<uint> subIdList = new List<uint>();
        public DateTime refreshTime = DateTime.MinValue;
    }
}
