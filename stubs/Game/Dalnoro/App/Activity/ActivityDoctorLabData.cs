// Stand-in for the client's class ActivityDoctorLabData: kept to what the hot-fix uses; one doctor-lab activity's level, experience
// and meals as the server sends them. src names the second and third meal slots' keys ("mb"/"mbt", "mc"/"mct"); the level, the
// experience and the first slot are read under the stand-in's own keys "lv", "exp", "ma" and "mat" (after "maex" in src).
// The client's numbers for MEAL_NONE and MEAL_NORMAL appear nowhere in src: no meal is 0, a normal meal 1.
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabData
    {
        public uint activityId;
        public float curExp;
        public uint level;
        public static uint MEAL_NONE = 0;
        public static int MEAL_NORMAL = 1;

        // src sets these by name (SetPrivateProperty) when a tab or tier is chosen.
        public ActivityDoctorLabExtendDefinition def { get; private set; }
        public byte meal { get; private set; }
        public long time { get; private set; }

        // The three meal slots the server sends, and each one's time (server-local timestamps).
        private readonly byte[] _meals = new byte[3];
        private readonly long[] _times = new long[3];

        public void SetData(Hashtable p1)
        {
            level = p1["lv"] != null ? Convert.ToUInt32(p1["lv"]) : 0;
            curExp = p1["exp"] != null ? Convert.ToSingle(p1["exp"]) : 0;
            string[] mealKeys = { "ma", "mb", "mc" };
            for (int i = 0; i < mealKeys.Length; i++)
            {
                _meals[i] = p1[mealKeys[i]] != null ? Convert.ToByte(p1[mealKeys[i]]) : (byte)0;
                object t = p1[mealKeys[i] + "t"];
                _times[i] = t != null ? DateTimeExtend.ToTimestamp(TimeUtil.ToServerLocalDateTime(Convert.ToInt64(t))) : 0;
            }
            def = ActivityExtendDefined.GetInstance().GetDoctorLabExtendDef(activityId);
            SetMealParam(0);
        }

        // The chosen slot's meal and time become the data's.
        public void SetMealParam(int p1)
        {
            meal = _meals[p1];
            time = _times[p1];
        }
    }
}
