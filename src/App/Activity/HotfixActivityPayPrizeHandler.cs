/*
 * Stores the time each pay-prize activity first met its payment target, in a static dictionary
 * keyed by activity id. AddStep walks every payPrize activity, adds an empty entry for new ids,
 * and stamps the current server time once step reaches the first child's payNum. Later calls keep
 * the first stamp. InitJson instead sets the time from the server's lt value shifted by the server
 * time zone, and Reset clears everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class HotfixActivityPayPrizeHandler
    {
        //时间
        public static Dictionary<uint, DateTime> timeDic = new Dictionary<uint, DateTime>();

        public static void Reset()
        {
            timeDic.Clear();
        }

        /// <summary>
        /// default(DateTime) doubles as the not-reached marker that AddStep checks.
        /// </summary>
        public static DateTime GetCompleteTime(uint id)
        {
            timeDic.TryGetValue(id, out DateTime time);//key不存在时返回default(DateTime)
            return time;
        }

        public static void AddStep(long payNum)
        {
            List<ActivityInfo> l = ActivityManager.GetActivityListByType("payPrize", true); //MarginGift
            if (l != null)
            {
                for (int i = 0; i < l.Count; i++)
                {
                    ActivityInfo tmpInfo = l[i];
                    //时间还没有
                    if (!timeDic.TryGetValue(tmpInfo.id, out var _))
                    {
                        timeDic.Add(tmpInfo.id, new DateTime());
                    }

                    var def = tmpInfo.definition.childList[0] as ActivityPayPrizeDefinition;
                    // Example: payNum 600 with step 600 meets the target, and the time is written
                    // only while the entry is still default.
                    if (tmpInfo.step >= (long) def.payNum)
                    {
                        if (timeDic[tmpInfo.id] == default(DateTime))
                        {
                            SetActivityTime(tmpInfo, TimeManager.GetServerLocalDateTime());
                        }
                    }
                }
            }
        }

        public static void InitJson(ActivityInfo info, string json)
        {
            Hashtable m = JsonUtil.jsonDecode(json) as Hashtable;
            if (m != null && m["lt"] != null)
            {
                // lt must be stored as a long for this cast; the zone offset is added before
                // conversion to DateTime.
                var time = (long)m["lt"];
                time += TimeManager.serverTimeZone;
                SetActivityTime(info, time);
            }
        }

        private static void SetActivityTime(ActivityInfo info, long lt)
        {
            SetActivityTime(info, lt.ToDateTime());
        }

        /// <summary>
        /// Creates the entry when missing and then overwrites it, so InitJson replaces any earlier
        /// time.
        /// </summary>
        private static void SetActivityTime(ActivityInfo info, DateTime t)
        {
		    //时间还没有
		    if (!timeDic.TryGetValue(info.id, out var _))
		    {
			    timeDic.Add(info.id, new DateTime());
		    }
		    timeDic[info.id] = t;
        }
    }
}
