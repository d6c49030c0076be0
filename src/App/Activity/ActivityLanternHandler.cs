/*
 * Counts, for each activity, the steps of two lantern tracks, a left win streak and a right loss
 * streak, in a dictionary keyed by track id. InitJson loads the counts from the "n" object, whose
 * keys are track ids written as strings. JoinActivity adds one to the track named by param.
 * GetOrGetNewData creates entries on demand, and Reset and logout drop them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame;
using Qingame.Sproto;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{

    public static class ActivityLanternType
    {
        //左边连胜的段位
        public static byte Left = 1;
        //右边连败的段位
        public static byte Right = 2;
        //左边总连胜次数解锁对应词条
        public static byte LeftTotal = 3;
        //右边总连败次数解锁对应词条
        public static byte RightTotal = 4;
    }

    public class ActivityLanternData
    {
        public uint activityId;

        /// <summary>
        /// Keyed by ActivityLanternType values. The constructor seeds Left and Right with 0 so the
        /// += in JoinActivity always finds its key.
        /// </summary>
        public Dictionary<uint, int> steps = new Dictionary<uint, int>();

        public ActivityLanternData(uint activityId)
        {
            this.activityId = activityId;

            steps[ActivityLanternType.Left] = 0;
            steps[ActivityLanternType.Right] = 0;
        }
    }



    public class ActivityLanternHandler : BaseActivityHandler
    {

        public Dictionary<uint, ActivityLanternData> datasDic = new Dictionary<uint, ActivityLanternData>();
        /// <summary>
        /// Always returns an entry, adding a new zeroed one on a miss.
        /// </summary>
        public ActivityLanternData GetOrGetNewData(uint activityId)
        {
            if (datasDic.ContainsKey(activityId))
            {
                return datasDic[activityId];
            }
            else
            {
                datasDic[activityId] = new ActivityLanternData(activityId);
                return datasDic[activityId];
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

            ActivityLanternData data = this.GetOrGetNewData(info.id);

            // If "n" is missing or not an object, the previous counts stay.
            Hashtable table = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
            if (table != null && table["n"] != null)
            {
                Hashtable ncount = table["n"] as Hashtable;
                // Looked up as "1" and "2" because the decoded JSON object uses string keys.
                if (ncount != null && ncount[ActivityLanternType.Left.ToString()] != null)
                {
                    data.steps[ActivityLanternType.Left] = Convert.ToInt32(ncount[ActivityLanternType.Left.ToString()]);
                }
                if (ncount != null && ncount[ActivityLanternType.Right.ToString()] != null)
                {
                    data.steps[ActivityLanternType.Right] = Convert.ToInt32(ncount[ActivityLanternType.Right.ToString()]);
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2,
            List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            ActivityLanternData data = this.GetOrGetNewData(info.id);

            if (param != null)
            {
                // Only params 1 and 2 count; for example, param 2 raises Right by one. Any other
                // value is ignored, though the entry is still created.
                if (param >= ActivityLanternType.Left && param <= ActivityLanternType.Right)
                {
                    data.steps[(byte)param] += 1;
                }
            }
        }

        //听交友那边说 我请求了活动 后面都主动传的活动数据 我就不处理了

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

        public override void Reset()
        {
            datasDic.Clear();
        }
    }
}
