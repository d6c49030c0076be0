/*
 * Keeps a per-activity reward count in the static _dicTimes, keyed by activity id. InitJson loads
 * it from the json "at" field, and AddAwardTimes raises it and advances info.step after a sign
 * action. GetAwardTimes reads the count, giving 0 for unknown ids, and Reset clears it after the
 * hooked reset. GetDay gives the activity's 1-based day number.
 */
using wxb;
using Dalnoro.App.Activity;
using System.Collections.Generic;
using System.Collections;
using Qingame.Utils;
using System;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityLoginDayHandler))]
    public class HotActivityLoginDayHandler
    {
        private static wxb.Hotfix __Hotfix_Reset;
        private static wxb.Hotfix __Hotfix_InitJson;

        private static Dictionary<uint, uint> _dicTimes = new Dictionary<uint, uint>();

        [ReplaceFunction]
        private static void Reset(ActivityLoginDayHandler handler)
        {
            __Hotfix_Reset.Invoke(handler);
            _dicTimes.Clear();
        }



        [ReplaceFunction]
        private static void InitJson(ActivitySigninHandler handler, ActivityInfo info, string json)
        {
            __Hotfix_InitJson.Invoke(handler, info, json);
            if (info != null && !string.IsNullOrEmpty(json))
            {
                // Only a non-null "at" entry is stored; an existing id is overwritten, so the last
                // json loaded wins.
                Hashtable dataTable = JsonUtil.jsonDecode(json) as Hashtable;
                if (dataTable["at"] != null)
                {
                    var at = Convert.ToUInt32(dataTable["at"]);
                    if (_dicTimes.ContainsKey(info.id))
                    {
                        _dicTimes[info.id] = at;
                        return;
                    }
                    _dicTimes.Add(info.id, at);
                }
            }
        }

        public static uint GetAwardTimes(uint id)
        {
            if (_dicTimes.TryGetValue(id, out var time))
            {
                return time;
            }
            return 0; 
        }


        public const string sign = "sign";
        /// <summary>
        /// Only the "sign" param counts. If the first child definition names an awardId that
        /// AwardDefined does not know, the call returns without touching step or the count; without
        /// an awardId this check is skipped.
        /// </summary>
        public static void AddAwardTimes(uint id, string param)
        {
            if (param != sign) return;


            ActivityInfo info = ActivityManager.GetActivityInfo(id);
            if (info.definition != null && info.definition.childList != null && info.definition.childList.Count > 0)
            {
                var def = info.definition.childList[0] as ActivityLoginDayDefinition;
                if(def != null && def.passHotData != null && def.passHotData.TryGetValue("awardId", out string awardIdStr) )
                {
                    var awardId = awardIdStr.ToUInt32();
                    if (AwardDefined.GetInstance().GetAwardDefinition(awardId) == null)
                        return;
                }
            }

            // step is capped by GetDay: on day 3, a step of 3 stays 3 while the count still rises.
            if (info.step < GetDay(info))
            {
                info.step += 1;
            }

            if (_dicTimes.ContainsKey(id))
            {
                _dicTimes[id] += 1;
                return;
            }
            _dicTimes[id] = 1;
        }

        /// <summary>
        /// The start is the earlier of severStartTime and definition.startDt, with startDt ignored
        /// when it is DateTime.MinValue. The method returns elapsed days plus one, truncated: 2.5
        /// days after the start gives (uint)3.5 = 3, and the first day is 1. It returns 0 for a
        /// missing info or definition.
        /// </summary>
        public static uint GetDay(ActivityInfo info)
        {
            if (info == null || info.definition == null)
                return 0;
            DateTime now = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            DateTime startTime = info.severStartTime;
            if (startTime > info.definition.startDt && info.definition.startDt != DateTime.MinValue)
            {
                startTime = info.definition.startDt;
            }

            return (uint)(Math.Abs((now - startTime).TotalDays) + 1);
        }
    }
}
