/*
 * Caches per-activity meal and time values for three slots, plus per-award level counts, whenever
 * SetData is called for an activity's data. SetData first calls the stored handle. It then puts
 * the data object's own meal and time in slot 0, and values from the "mb"/"mbt" and "mc"/"mct"
 * table keys in slots 1 and 2. SetMealParam copies one slot back into the data object's private
 * meal and time. GetMealParam and GetLevelNum read from the cache. All of them find nothing until
 * SetData has run for that activity id, and Release empties the shared cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(global::Dalnoro.App.Activity.ActivityDoctorLabData))]
    public class HotActivityDoctorLabData
    {
        private static wxb.Hotfix __Hotfix_SetData;

        private static Dictionary<uint, MealParam> mealParms = new Dictionary<uint, MealParam>();

        [ReplaceFunction]
        public static new void SetData(global::Dalnoro.App.Activity.ActivityDoctorLabData data, Hashtable table)
        {
            // Called before caching, so data.meal and data.time read below are the values left by
            // this call.
            __Hotfix_SetData.Invoke(data, table);
            MealParam mealParam = null;
            if (mealParms.ContainsKey(data.activityId))
            {
                mealParam = mealParms[data.activityId];
            }
            else
            {
                mealParam = new MealParam();
                mealParms.Add(data.activityId, mealParam);
            }

            // Cleared on every call, so award counts missing from this table do not carry over
            // from an earlier call.
            mealParam.upgradeLevelNums.Clear();

            mealParam.meals[0] = data.meal;
            mealParam.times[0] = data.time;

            // Slots 1 and 2 fall back to 0 when their keys are absent, so older values are
            // overwritten rather than kept.
            mealParam.meals[1] = 0;
            if (table["mb"] != null)
            {
                mealParam.meals[1] = Convert.ToByte(table["mb"]);
            }
            mealParam.times[1] = 0;
            if (table["mbt"] != null)
            {
                // The raw long goes through the server-local DateTime conversion and back to a
                // timestamp before it is stored.
                mealParam.times[1] =
                    DateTimeExtend.ToTimestamp(TimeUtil.ToServerLocalDateTime(Convert.ToInt64(table["mbt"])));
            }
            mealParam.meals[2] = 0;
            if (table["mc"] != null)
            {
                mealParam.meals[2] = Convert.ToByte(table["mc"]);
            }
            mealParam.times[2] = 0;
            if (table["mct"] != null)
            {
                mealParam.times[2] =
                    DateTimeExtend.ToTimestamp(TimeUtil.ToServerLocalDateTime(Convert.ToInt64(table["mct"])));
            }

            if (table["aw"] != null)
            {
                Hashtable awardHs = table["aw"] as Hashtable;
                // Each entry maps an award id key to an int count; for example {"7": 2} stores
                // upgradeLevelNums[7] = 2.
                foreach (DictionaryEntry awardId in awardHs)
                {
                    mealParam.upgradeLevelNums[Convert.ToUInt32(awardId.Key)] = Convert.ToInt32(awardId.Value);
                }
            }
        }

        public static void SetMealParam(global::Dalnoro.App.Activity.ActivityDoctorLabData data, int selectIdx)
        {
            MealParam mealParam = null;
            if (mealParms.TryGetValue(data.activityId, out mealParam))
            {
                // selectIdx picks a slot filled by SetData (0, 1 or 2). When the activity has no
                // cached entry, the data object is left unchanged.
                ClassPrivateTool.SetPrivateProperty(data, "meal", mealParam.meals[selectIdx]);
                ClassPrivateTool.SetPrivateProperty(data, "time", mealParam.times[selectIdx]);
            }
        }

        public static bool GetMealParam(uint activityId, int idx, out int meal)
        {
            MealParam mealParam = null;
            meal = 0;
            if (mealParms.TryGetValue(activityId, out mealParam))
            {
                meal = mealParam.meals[idx];
                // meal is written even when it is 0, but the result is true only for a positive
                // meal.
                return meal > 0;
            }

            return false;
        }
        
        public static int GetLevelNum(uint activityId,uint awardId, int totalNum)
        {
            // A negative total is handed back unchanged, before any cache lookup.
            if (totalNum < 0)
            {
                return totalNum;
            }
            MealParam mealParam = null;
            if (mealParms.TryGetValue(activityId, out mealParam))
            {
                int levelNum = 0;
                mealParam.upgradeLevelNums.TryGetValue(awardId,out levelNum);
                // Subtracts the cached count for this award, or 0 if the award is absent, and
                // clamps at 0. For example, total 5 with cached 3 gives 2, and total 5 with cached
                // 7 gives 0.
                levelNum = totalNum - levelNum;
                levelNum = UnityEngine.Mathf.Max(0, levelNum);
                return levelNum;
            }
            // An activity with no cached entry yields 0, not totalNum.
            return 0;
        }
        
        public static new void Release()
        {
            mealParms.Clear();
        }
        
    }
}
