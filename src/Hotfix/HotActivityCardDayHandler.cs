/*
 * Replaces ActivityCardDayHandler.JoinActivity with an empty body and adds helpers that decide
 * whether a multi-day card activity is shown and can still be joined. The visibility checks run in
 * order, and the first match decides the result. LastJoinTime computes the joining deadline used
 * by both IsCanJoin and the visibility check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;
using UnityEngine;
using wxb;
using Dalnoro.App.Award;
using Dalnoro.App.TimeDate;
using Dalnoro.Utils;
using Dalnoro.App.Property;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Activity.ActivityCardDayHandler))]
    class HotActivityCardDayHandler
    {
        private static wxb.Hotfix __Hotfix_JoinActivity;

        /// <summary>
        /// The body is empty, so every argument is ignored and none of the original JoinActivity
        /// logic runs.
        /// </summary>
        [ReplaceFunction]
        static void JoinActivity(Dalnoro.App.Activity.ActivityCardDayHandler source, SpRpcResult sp, Dalnoro.App.Activity.ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            //不跳窗直接购买
        }

        /// <summary>
        /// A push without data or without Step leaves info.step unchanged.
        /// </summary>
        public static void OnHotActivityPush(Dalnoro.App.Activity.ActivityInfo info, SpRpcResult obj)
        {
            if (obj.Data != null && obj.Data["Step"] != null)
            {
                info.step = obj.Data["Step"].AsLong();
            }
        }

        
        /// <summary>
        /// Order matters. A related activity that is shown forces show, even if a later check would
        /// close this one.
        /// </summary>
        public static ActivityShowState NotNarrowActivityOpenRange(Dalnoro.App.Activity.ActivityInfo info)
        {
            if (info.definition.relationIds != null && info.definition.relationIds.Length != 0)
            {
                for (int i = 0; i < info.definition.relationIds.Length; i++)
                {
                    var _info = Dalnoro.App.Activity.ActivityManager.GetActivityInfo(info.definition.relationIds[i]);
                    if (_info != null && Dalnoro.App.Activity.ActivityManager.IsShowActivity(_info) == ActivityShowState.show)
                    {//关联几日基金显示，开放几日基金
                        return ActivityShowState.show;
                    }
                }
            }
            string param;
            // Applies only while step is 0. "param" holds comma-separated award ids. If any id
            // maps to a pay definition whose exchange times are above 0, the result is notOpen.
            // Example: with "5,7" and award 7 bought once, the result is notOpen.
            if (info.step == 0 && info.definition.passHotData.TryGetValue("param", out param))
            {
                uint[] ids = param.ToUintArray(',');
                if (ids != null)
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        PayDefinition def = PayDefined.GetInstance().GetPayDefinitionByAwardId(ids[i]);
                        if (def != null)
                        {
                            AwardTimesInfo atInfo = AwardManager.GetExchangeInfo(def.awardId);
                            if (atInfo != null && atInfo.times > 0)
                            {
                                return ActivityShowState.notOpen;
                            }
                        }
                    }
                }
            }

            // Skipped while endTime is unset (MinValue) or once step is nonzero.
            if (info.endTime != DateTime.MinValue && LastJoinTime(info) < TimeManager.GetServerLocalDateTime()
                && info.step == 0)
            {//可报名时间已过
                return ActivityShowState.closed;
            }

            if (info.definition.childList.Count <= 0)
            {
                UnityEngine.Debug.LogError("info.definition.childList.Count <= 0:" + info.id);
                return ActivityShowState.closed;
            }
            // Only the first child's preAwardId is consulted. Once the last alteration date of
            // that award has passed and step is not positive, the activity closes.
            var __dayDef = info.definition.childList[0] as ActivityCardDayDefinition;
            if (__dayDef.preAwardId != 0)
            {
                DateTime older = AwardManager.GetLastAlterDate(__dayDef.preAwardId);
                if (TimeManager.GetServerLocalDateTime() > older && info.step <= 0)
                {
                    return ActivityShowState.closed;
                }
            }
            return ActivityShowState.show;
        }

        //可参与时间判断
        public static bool IsCanJoin(Dalnoro.App.Activity.ActivityInfo activityInfo)
        {
            // Activities whose endTime is MinValue or MaxValue are always joinable.
            if (activityInfo.endTime == DateTime.MinValue || activityInfo.endTime == DateTime.MaxValue)
            {
                return true;
            }
            return LastJoinTime(activityInfo) > TimeManager.GetServerLocalDateTime();
        }
        /// <summary>
        /// Starts at MaxValue. With a nonzero joinTime and a real startTime, the deadline is
        /// startTime plus joinTime seconds. With a real endTime, a second deadline is midnight of
        /// endTime's date plus (2 − days) days minus one second, and the earliest of all candidates
        /// and endTime wins. Example: endTime on day D at 18:00 with 3 days gives day D−1 at 00:00
        /// minus one second.
        /// </summary>
        public static DateTime LastJoinTime(Dalnoro.App.Activity.ActivityInfo activityInfo)
        {
            var ret = DateTime.MaxValue;
            if (activityInfo.definition.joinTime != 0 && activityInfo.startTime != DateTime.MinValue && activityInfo.startTime != DateTime.MaxValue)
            {
                ret = activityInfo.startTime.AddSeconds(activityInfo.definition.joinTime);
            }
            if (activityInfo.endTime != DateTime.MinValue && activityInfo.endTime != DateTime.MaxValue)
            {
                int day = activityInfo.definition.childList.Count;
                // Any exception here, such as an empty childList or an unparsable totalDay, leaves
                // day at the child count; with no children that count is 0.
                try
                {
                    string value;
                    if ((activityInfo.definition.childList[0] as ActivityCardDayDefinition).passHotData.TryGetValue("totalDay", out value))
                    {
                        int day1 = value.ToInt32();
                        if (day1 > 0) day = day1;
                    }
                }
                catch
                {
                }
                DateTime today = new DateTime(activityInfo.endTime.Year, activityInfo.endTime.Month, activityInfo.endTime.Day);
                var ret2 = today.AddDays(-day + 2).AddSeconds(-1);
                if (ret > ret2)
                {
                    ret = ret2;
                }
                if (ret > activityInfo.endTime)
                {
                    ret = activityInfo.endTime;
                }
            }
            return ret;
        }
    }
}
