/*
 * Copies extra string fields from a BS2Info config node into the definition's passHotData, where
 * later code can read them by key.
 */
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Qingame;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySupplyDefinition))]
    class HotActivitySupplyDefinition
    {
        [ReplaceFunction]
        public static void ParseExtend(ActivitySupplyDefinition source, BS2Info bS2Info, int[] node)
        {
            // des1 and des2 are written whether or not TryGetValue finds them, so both keys always
            // exist after parsing. The keys below are added only when found.
            string des1;
            bS2Info.TryGetValue(node, "des1", out des1);
            source.passHotData["des1"] = des1;
            
            string des2;
            bS2Info.TryGetValue(node, "des2", out des2);
            source.passHotData["des2"] = des2;

            string customGetTypes;
            // customGetIds and customGetNums are read only when customGetTypes exists, so without
            // it none of these three keys is set.
            if(bS2Info.TryGetValue(node, "customGetTypes", out customGetTypes))
            {
                source.passHotData["customGetTypes"] = customGetTypes;

                string customGetIds;
                if (bS2Info.TryGetValue(node, "customGetIds", out customGetIds))
                {
                    source.passHotData["customGetIds"] = customGetIds;
                }

                string customGetNums;
                if (bS2Info.TryGetValue(node, "customGetNums", out customGetNums))
                {
                    source.passHotData["customGetNums"] = customGetNums;
                }
            }

            string isCustom;
            if (bS2Info.TryGetValue(node, "isCustom", out isCustom))
            {
                source.passHotData["isCustom"] = isCustom;
            }
        }
    }
}
