/*
 * Copies the node's text, bgId and awardId values into the guide group's passHotData under the
 * same keys. Each key is written whether or not its lookup succeeded, overwriting any earlier
 * value.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Defined.GuideGroupDefinition))]
    internal class HotGuideGroupDefinition
    {
        [wxb.ReplaceFunction]
        static void ParseExtend(Dalnoro.Defined.GuideGroupDefinition def, BS2Info bS2Info, int[] node)
        {
            bS2Info.TryGetValue(node, "text", out var value);
            def.passHotData["text"] = value;

            bS2Info.TryGetValue(node, "bgId", out value);
            def.passHotData["bgId"] = value;

            bS2Info.TryGetValue(node, "awardId", out value);
            def.passHotData["awardId"] = value;
        }
    }
}
