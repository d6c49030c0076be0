/*
 * Counts limited-ticket draws per gacha definition id in a static dictionary. Init seeds a count
 * from the server table's "dt" field after running the original Init. SetLimitTimes adds draws,
 * GetUseTimes reads the count, and Reset replaces the whole dictionary.
 */
using wxb;
using Dalnoro.App.Activity;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityGachaData))]
    public class HotActivityGachaData
    {
        static wxb.Hotfix __Hotfix_Init;

        public static Dictionary<uint, uint> dic = new Dictionary<uint, uint>(); 
        [ReplaceFunction]
        static void Init(ActivityGachaData data, Hashtable tb)
        {
            __Hotfix_Init.Invoke(data, tb);
            if (data != null && data.def != null && dic != null)
            {
                // A missing "dt" seeds 0, and any count already held for that id is overwritten.
                dic[data.def.id] = tb["dt"] != null ? System.Convert.ToUInt32(tb["dt"]) : (uint)0;
            }
        }

        public static void SetLimitTimes(uint id, uint num)
        {
            if (dic == null)
            {
                return;
            }
            if (!dic.ContainsKey(id))
            {
                dic[id] = num;
                return;
            }
            // Adds to the running count; for example, an existing 3 plus num 10 gives 13.
            dic[id] += num;
        }

        public static void Reset()
        {
            dic = new Dictionary<uint, uint>();
        }

        /// <summary>
        /// Returns 0 for ids with no recorded count.
        /// </summary>
        public static uint GetUseTimes(uint activityId)
        {
            if (dic == null)
            {
                return 0;
            }
            if (dic.ContainsKey(activityId))
            {
                return dic[activityId];
            }
            return 0;
        }
    }
}
