/*
 * Extends ActivityFundLevelDefinition. ParseExtend copies optional config columns (mailId, type,
 * fundType, param, rewardId, rewardNum) into passHotData and derives level and diamondReward from
 * them. The extension methods read those stored strings back as numbers or arrays. Each key is
 * written only when its column is present, so the readers fall back to 0 or null.
 */
using wxb;
using Dalnoro.Defined;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.User;
using UnityEngine;
using Dalnoro.App;
using Qingame.Sproto;
using Dalnoro.App.Property;
using Dalnoro.App.Mail;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityFundLevelDefinition))]
    public static class HotActivityFundLevelDefinition
    {
        static wxb.Hotfix __Hotfix_ParseExtend;

        /// <summary>
        /// fundType code for which param is treated as a level and copied into def.level during
        /// parsing.
        /// </summary>
        public static uint type_Level = 1;
        //道具数额
        public static uint type_ItemCount = 2;
        //基金展示分组
        public static uint fundType(this ActivityFundLevelDefinition def)
        {
            string fundType;
            if (def.passHotData.TryGetValue("fundType", out fundType))
            {
                uint tempNum;
                if (uint.TryParse(fundType, out tempNum))
                {
                    return tempNum;
                }
            }
            return 0;
        }
        //基金参数
        public static long param(this ActivityFundLevelDefinition def)
        {
            string param;
            if (def.passHotData.TryGetValue("param", out param))
            {
                long tempNum;
                if (long.TryParse(param, out tempNum))
                {
                    return tempNum;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the "rewardId" key as a comma list, or returns null when absent.
        /// </summary>
        public static uint[] itemId(this ActivityFundLevelDefinition def)
        {
            string itemId;
            if (def.passHotData.TryGetValue("rewardId", out itemId))
            {
                return itemId.ToUintArray(',');
            }
            return null;
        }

        public static uint[] itemCount(this ActivityFundLevelDefinition def)
        {
            string itemCountStr;
            if (def.passHotData.TryGetValue("rewardNum", out itemCountStr))
            {
                return itemCountStr.ToUintArray(',');
            }
            return null;
        }

        /// <summary>
        /// Replaces the original ParseExtend entirely; the original is not invoked.
        /// </summary>
        [ReplaceFunction]
        private static void ParseExtend(ActivityFundLevelDefinition def, BS2Info bS2Info, int[] node)
        {
            string tempStr;
            if (bS2Info.TryGetValue(node, "mailId", out tempStr))
            {
                def.passHotData["mailId"] = tempStr;
            }
            if (bS2Info.TryGetValue(node, "type", out tempStr))
            {
                def.passHotData["type"] = tempStr;
            }
            string tempType;
            if (bS2Info.TryGetValue(node, "fundType", out tempType))
            {
                def.passHotData["fundType"] = tempType;
                // param is read only when fundType is present, and level is set only for the level
                // type; for example, fundType "1" with param "30" gives level 30.
                if (bS2Info.TryGetValue(node, "param", out tempStr))
                {
                    def.passHotData["param"] = tempStr;
                    if (tempType.ToUInt32() == type_Level)
                    {
                        def.level = tempStr.ToUInt32();
                    }
                }
            }

            string rewardId;
            if (bS2Info.TryGetValue(node, "rewardId", out rewardId))
            {
                def.passHotData["rewardId"] = rewardId;
                string rewardCount;
                if (bS2Info.TryGetValue(node, "rewardNum", out rewardCount))
                {
                    def.passHotData["rewardNum"] = rewardCount;
                    // Ids and counts pair by index. For example, rewardId "1,2,5" with rewardNum
                    // "100,50,3" sets diamondReward to 50; if id 2 appears more than once, the
                    // last one wins.
                    var ids = rewardId.ToUintArray(',');
                    var counts = rewardCount.ToUintArray(',');
                    if (ids.Length > 0)
                    {
                        for (int j = 0; j < ids.Length; j++)
                        {
                            if (ids[j] == 2)
                            {
                                def.diamondReward = counts[j];
                            }
                        }
                    }
                }
            }
        }
    }
}
