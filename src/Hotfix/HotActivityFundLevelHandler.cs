/*
 * Keeps per-activity fund state for ActivityFundLevelHandler in its hotfixExtendedDict under the
 * key "dic". That map goes from activity id to ActivityFundLevelData, which holds joined award ids
 * and claimed sub ids. Reset creates or empties the map; InitJson and InitGotJson fill an
 * activity's entry from server JSON; IsJoin and IsSubFinishNew answer from it. ForceGetData
 * creates the map and entry on demand but expects hotfixExtendedDict to be non-null, which Reset
 * ensures.
 */
using wxb;
using Qingame.Sproto;
using System.Collections.Generic;
using System.Collections;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Per-activity record: award ids the player joined and sub ids whose rewards were claimed.
    /// </summary>
    public class ActivityFundLevelData
    {
        public uint activityId;
        public List<uint> _activityJoinList = new List<uint>();
        public List<uint> _rewardGotList = new List<uint>();
    }
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityFundLevelHandler))]
    public static class HotActivityFundLevelHandler
    {
        static wxb.Hotfix __Hotfix_Reset;
        static wxb.Hotfix __Hotfix_InitJson;
        static wxb.Hotfix __Hotfix_InitGotJson;
        static wxb.Hotfix __Hotfix_IsJoin;
        static wxb.Hotfix __Hotfix_IsSubFinish;

        [ReplaceFunction]
        public static void Reset(ActivityFundLevelHandler source)
        {
            if(source.hotfixExtendedDict == null)
            {
                source.hotfixExtendedDict = new Dictionary<string, object>();
            }
            Dictionary<uint, ActivityFundLevelData> dic = null;
            if (!source.hotfixExtendedDict.ContainsKey("dic"))
            {
                dic = new Dictionary<uint, ActivityFundLevelData>();
                source.hotfixExtendedDict["dic"] = dic;
            }
            else
            {
                dic = source.hotfixExtendedDict["dic"] as Dictionary<uint, ActivityFundLevelData>;
            }
            // Clearing keeps the same dictionary instance stored in hotfixExtendedDict rather than
            // replacing it.
            dic.Clear();
        }

        /// <summary>
        /// Get-or-create: returns the existing entry for the activity, or inserts a new one with
        /// activityId set.
        /// </summary>
        public static ActivityFundLevelData ForceGetData(ActivityFundLevelHandler source, uint activityId)
        {
            Dictionary<uint, ActivityFundLevelData> dic = null;
            if (!source.hotfixExtendedDict.ContainsKey("dic"))
            {
                dic = new Dictionary<uint, ActivityFundLevelData>();
                source.hotfixExtendedDict["dic"] = dic;
            }
            else
            {
                dic = source.hotfixExtendedDict["dic"] as Dictionary<uint, ActivityFundLevelData>;
            }
            ActivityFundLevelData result;
            if (dic.TryGetValue(activityId, out result))
            {
                return result;
            }
            result = new ActivityFundLevelData();
            result.activityId = activityId;
            dic[activityId] = result;
            return result;
        }

        [ReplaceFunction]
        public static void InitJson(ActivityFundLevelHandler source, ActivityInfo info, string json)
        {
            ActivityFundLevelData data = ForceGetData(source,info.id);
            // Expects a JSON object with "aid"; each call appends, so the same aid can appear more
            // than once, which Contains in IsJoin tolerates.
            Hashtable tb = JsonUtil.jsonDecode(json) as Hashtable;
            if (tb != null && tb["aid"] != null)
            {
                data._activityJoinList.Add(System.Convert.ToUInt32(tb["aid"]));
            }
        }

        [ReplaceFunction]
        public static bool InitGotJson(ActivityFundLevelHandler source, ActivityInfo info, string gotJson)
        {
            ActivityFundLevelData data = ForceGetData(source, info.id);
            // Expects a JSON array of numbers; for example, "[3,7]" replaces the list with 3 and
            // 7. Anything else leaves the previous list, and the method returns true either way.
            ArrayList al = JsonUtil.jsonDecode(gotJson) as ArrayList;
            if (al != null)
            {
                uint[] tempList = new uint[al.Count];
                for (int i = 0; i < al.Count; i++)
                {
                    tempList[i] = System.Convert.ToUInt32(al[i]);
                }
                data._rewardGotList.Clear();
                data._rewardGotList.AddRange(tempList);
            }
            return true;
        }

        [ReplaceFunction]
        public static bool IsJoin(ActivityFundLevelHandler source, ActivityInfo info)
        {
            ActivityFundLevelData data = ForceGetData(source, info.id);
            // Checks the award id of the activity's first child definition against the joined
            // list.
            var def = info.definition.childList[0] as ActivityFundLevelDefinition;
            return data._activityJoinList.Contains(def.awarId);
        }

        [ReplaceFunction]
        public static bool IsSubFinish(ActivityFundLevelHandler source, uint subId)
        {
            Debug.LogError("弃用");
            return false;
        }
        public static bool IsSubFinishNew(this ActivityFundLevelHandler source, uint activityId, uint subId)
        {
            ActivityFundLevelData data = ForceGetData(source, activityId);
            return data._rewardGotList.Contains(subId);
        }
    }
}
