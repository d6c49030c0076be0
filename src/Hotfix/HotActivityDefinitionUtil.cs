/*
 * Extension methods that return the first or second integer of an ActivityDefinition's param
 * entry, which HotActivityDefinition's ParseExtend stores in passHotData.
 */
using Qingame.Utils;
using Qingame.Sproto;
using wxb;

namespace Dalnoro.Hotfix
{
    public static class HotActivityDefinitionUtil
    {
        public static int GetParam_Index_0(this Dalnoro.Defined.ActivityDefinition def)
        {
            string str;
            // Returns 0 when param is absent, when ToIntArray gives null, or when the array is too
            // short for the index.
            if(def.passHotData.TryGetValue("param", out str))
            {
                int[] paramArr = str.ToIntArray();
                if (paramArr != null && (paramArr.Length>0))
                    return paramArr[0];
            }
            return 0;
        }
        public static int GetParam_Index_1(this Dalnoro.Defined.ActivityDefinition def)
        {
            string str;
            if (def.passHotData.TryGetValue("param", out str))
            {
                int[] paramArr = str.ToIntArray();
                if (paramArr != null && (paramArr.Length > 1))
                    return paramArr[1];
            }
            return 0;
        }
    }
}
