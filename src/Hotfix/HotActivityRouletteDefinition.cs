/*
 * Parses extra ActivityRouletteDefinition fields: costNum is copied into passHotData, and
 * GetCostNum reads it back as an int, defaulting to 1.
 */
using Dalnoro.Defined;
using System;
using Qingame.Utils;
using wxb;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityRouletteDefinition))]
    public class HotActivityRouletteDefinition
    {
        [ReplaceFunction]
        static void ParseExtend(ActivityRouletteDefinition source, BS2Info bS2Info, int[] node)
        {
            bS2Info.TryGetValue(node, "costNum", out string value);
            if (value != null)
                source.passHotData["costNum"] = value;

            //次数 无限
            if (source.interval == 0)
            {
                // An interval of 0 is replaced: with no times limit it becomes Int32.MaxValue,
                // otherwise 1. For example, timesLimit 5 with interval 0 ends with interval 1.
                if (source.timesLimit == 0)
                {
                    source.interval = Int32.MaxValue;
                }
                else
                {
                    source.interval = 1;
                }
            }
        }
    }


    public static class HotActivityRouletteDefinitionUtil
    {
        public static int GetCostNum(this ActivityRouletteDefinition def)
        {
            if (def.passHotData.TryGetValue("costNum", out string str))
            {
                return str.ToInt32();
            }
            return 1;
        }
    }
}
