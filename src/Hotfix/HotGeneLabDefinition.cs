/*
 * Extends gene lab definition parsing. The node's "model" value is always copied into passHotData,
 * and a non-zero "camp" value overwrites indexId, while zero leaves the parsed indexId as it was.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Defined.GeneLabDefinition))]
    internal class HotGeneLabDefinition
    {
        [wxb.ReplaceFunction]
        static void ParseExtend(Dalnoro.Defined.GeneLabDefinition def, BS2Info bS2Info, int[] node)
        {
            bS2Info.TryGetValue(node, "model", out var value);
            def.passHotData["model"] = value;

            bS2Info.TryGetValue(node, "camp", out value);
            var camp = value.ToInt32();
            if (camp != 0)
            {
                def.indexId = camp;
            }
        }
    }
}
