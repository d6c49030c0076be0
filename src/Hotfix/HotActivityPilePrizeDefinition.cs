/*
 * Customises how pile-prize definitions are built from config nodes. Create calls the replaced
 * static Create, applies the shared child parsing from ActivityDefined, then sets a localised
 * title and marks the definition as mailed when mailId is positive. ParseExtend copies four
 * optional attributes into passHotData only when they are present and non-empty. It always stores
 * "sequence", defaulting it to "1".
 */
using Qingame.Utils;
using Dalnoro.Defined;
using wxb;
using UnityEngine;
using Dalnoro.App.Utils;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPilePrizeDefinition))]
    class HotActivityPilePrizeDefinition
	{
        private static wxb.Hotfix __Hotfix_Create;

        [wxb.ReplaceFunction]
        public static ActivityPilePrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            // Create is static, so the replaced method is invoked with a null instance.
            var def = __Hotfix_Create.Invoke(null, bS2Info, node) as ActivityPilePrizeDefinition;
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            string v;
            bS2Info.TryGetValue(node, "title", out v);
            def.title = LangDefined.GetText(v);
            bS2Info.TryGetValue(node, "mailId", out v);
            // Any mailId above 0 sets isMail; a value of 0 or below leaves it false.
            def.isMail = v.ToInt32() > 0;
            return def;
        }

        [wxb.ReplaceFunction]
        static void ParseExtend(ActivityPilePrizeDefinition def, BS2Info bS2Info, int[] node)
        {
            string v;
            // Unlike the pay-prize parser, these keys may be absent, so readers such as IsGetAward
            // look them up with TryGetValue.
            if (bS2Info.TryGetValue(node, "awardId", out v) && !string.IsNullOrEmpty(v))
            {
                def.passHotData["awardId"] = v;
            }

            if (bS2Info.TryGetValue(node, "roundNum", out v) && !string.IsNullOrEmpty(v))
            {
                def.passHotData["roundNum"] = v;
            }

            if (bS2Info.TryGetValue(node, "isHide", out v) && !string.IsNullOrEmpty(v))
            {
                def.passHotData["isHide"] = v;
            }

            if (bS2Info.TryGetValue(node, "unitImgId", out v) && !string.IsNullOrEmpty(v))
            {
                def.passHotData["unitImgId"] = v;
            }

            bS2Info.TryGetValue(node, "sequence", out v);
            // After this line "sequence" is always present: a missing or empty value becomes "1".
            def.passHotData["sequence"] = !string.IsNullOrEmpty(v) ? v : "1";
        }
    }
}
