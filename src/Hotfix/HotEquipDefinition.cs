/*
 * Replaces EquipDefinition.ParseExtend to read the optional gemStoneDiscount column as a float.
 * When the column is absent, the field keeps its existing value.
 */
using wxb;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.Defined;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(EquipDefinition))]
    public class HotEquipDefinition
    {
        [ReplaceFunction]
        public static void ParseExtend(EquipDefinition def, BS2Info bS2Info, int[] node)
        {
            string info;
            if (bS2Info.TryGetValue(node, "gemStoneDiscount", out info))
            {
                def.gemStoneDiscount = info.ToFloat();
            }
        }
    }
}
