/*
 * Stores an aura config node's fightEffect id in the definition's passHotData. This happens only
 * when the lookup succeeds and gives a non-empty string; otherwise passHotData is left as it was.
 */
using System;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(AuraDefinition))]
    class HotAuraDefinition
    {
        [ReplaceFunction]
        public static void ParseExtend(AuraDefinition def, BS2Info bS2Info, int[] node)
        {
            string fightEffectId;
            if (bS2Info.TryGetValue(node, "fightEffect", out fightEffectId))
            {
                if (!String.IsNullOrEmpty(fightEffectId))
                {
                    def.passHotData["fightEffect"] = fightEffectId;
                }
            }
        } 
    }
}
