/*
 * Stores the maxUseNum value that ParseExtend reads from a BS2Info node in the definition's
 * passHotData dictionary, and adds small helpers that read the definition. GetUseTimes reads that
 * stored string back and falls back to the project-wide bagMaxOpenCount. So a definition only
 * reflects its table use count after ParseExtend has run on it.
 */
using Qingame.Utils;
using Dalnoro;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using wxb;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ItemDefinition))]
    class HotItemDefinition
    {
        private static wxb.Hotfix __Hotfix_ParseExtend;

        #region  ItemDefinition
        
        [ReplaceFunction]
        private static void ParseExtend(ItemDefinition def, BS2Info bS2Info, int[] node)
        {

            string maxUseTime;
            bS2Info.TryGetValue(node, "maxUseNum", out maxUseTime);
            def.passHotData["maxUseNum"] = maxUseTime;
           

        }
        public static bool NeedChangeByCustomShop(ItemDefinition def)
        {
            return def != null && !string.IsNullOrEmpty(def.customShop);
        }

        public static string GetCustomShop(ItemDefinition def)
        {
            return def.customShop;
        }

        #endregion
        public static bool ShowEndTime(ItemDefinition def)
        {
            // Both conditions are needed: a timed type whose parameter is 0 does not show an end
            // time.
            if (def != null && def.timeOutType != TimeOutType.NotTime && def.timeOutPara != 0)
            {
                return true;
            }
            return false;
        }
    }

    public static class HotItemDefinitionEx
    {
        /// <summary>
        /// 从配置表里读取使用次数，如果没有，则返回默认值，默认值从程序配置里查询
        /// </summary>
        public static int GetUseTimes(this ItemDefinition def)
        {
            if (def.passHotData.TryGetValue("maxUseNum", out string useNum))
            {
                int times = useNum.ToInt32();
                // Zero or negative parsed counts fall through to the default, so a stored "0"
                // yields bagMaxOpenCount.
                if (times > 0)
                {
                    return times;
                }
            }
            return ProjectDefined.GetInstance().bagMaxOpenCount;
        }
    }

}
