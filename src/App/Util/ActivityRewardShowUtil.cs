/*
 * Maps an activity to a sequence number, and checks whether a string-keyed dictionary holds a
 * matching "sequence" entry. GetSequence and IsEqualSequce are independent static helpers that
 * share only the key constant.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Util
{
    public class ActivityRewardShowUtil
    {
        public const string sequence = "sequence";

        /// <summary>
        /// Returns 0 for null info. Doctor and carnival types defer to their handlers, and every
        /// other type returns 1. A pilePrize activity that has a related activity is judged by the
        /// related activity's type and id instead of its own.
        /// </summary>
        public static uint GetSequence(ActivityInfo info)
        {
            if(info != null)
            {
                var type = info.definition.type;
                var id = info.id;
                //如果是积天的活动优先找到对应的id去找对应的信息
                if(type == "pilePrize" && info.relationInfo != null)
                {
                    type = info.relationInfo.definition.type;
                    id = info.relationInfo.id;
                }
                if(type == "doctor")
                {
                    return HotActivityDoctorLabHandler.isSeques(id);
                }
                else if (type == "carnival")
                {
                    return HotActivityCarnivalHandler.isSeques(id);
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }

        public static bool IsEqualSequce(string sequence, Dictionary<string, string> dic)
        {
            string value;
            return dic != null && dic.TryGetValue(ActivityRewardShowUtil.sequence, out value) && sequence == value;
        }
    }
}
