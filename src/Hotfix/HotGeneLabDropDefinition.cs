/*
 * Lets a gene lab drop definition take its weight from a "ratio" field. The weight is overwritten
 * only when the field exists and is non-empty, so "0" sets zero while a missing field keeps the
 * parsed weight.
 */
using Qingame.Utils;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Defined.GeneLabDropDefinition))]
    internal class HotGeneLabDropDefinition
    {
        [wxb.ReplaceFunction]
        static void ParseExtend(Dalnoro.Defined.GeneLabDropDefinition def, BS2Info bS2Info, int[] node)
        {
            if (bS2Info.TryGetValue(node, "ratio", out var value) && !string.IsNullOrEmpty(value))
            {
                var ratio = value.ToInt32();
                def.weight = ratio;
            }
        }
    }
}
