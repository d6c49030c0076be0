/*
 * Carries pet advance skills from config into passHotData and reads them back by quality.
 * ParseExtend copies the five advanceSkill keys of a config node into def.passHotData. The
 * AdvanceSkill extension then picks one key by quality and splits its value on commas.
 */
using Dalnoro.Defined;
using Qingame.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(NewPetAdwanceDefintion))]
    [AutoInitAndRelease]
    public static class HotNewPetAdwanceDefintion
    {
        [ReplaceFunction]
        public static void ParseExtend(NewPetAdwanceDefintion def, BS2Info bS2Info, int[] node)
        {
            string skillValue;
            // If a key is missing from the config, TryGetValue leaves skillValue as null and that null is
            // stored, so AdvanceSkill still finds the key.
            bS2Info.TryGetValue(node, "advanceSkill", out skillValue);
            def.passHotData["advanceSkill"] = skillValue;
            bS2Info.TryGetValue(node, "advanceSkill1", out skillValue);
            def.passHotData["advanceSkill1"] = skillValue;
            bS2Info.TryGetValue(node, "advanceSkill2", out skillValue);
            def.passHotData["advanceSkill2"] = skillValue;
            bS2Info.TryGetValue(node, "advanceSkill3", out skillValue);
            def.passHotData["advanceSkill3"] = skillValue;
            bS2Info.TryGetValue(node, "advanceSkill4", out skillValue);
            def.passHotData["advanceSkill4"] = skillValue;
        }

        /// <summary>
        /// 获取进阶技能List
        /// </summary>
        /// <param name="quality">品质</param>
        /// <returns>技能列表</returns>
        public static uint[] AdvanceSkill(this NewPetAdwanceDefintion def, byte quality)
        {
            string key = "advanceSkill";
            // Quality 0 or 5 reads advanceSkill, and 6 to 9 read advanceSkill1 to advanceSkill4;
            // for example, quality 7 selects advanceSkill2. Any other quality, such as 3 or 10,
            // keeps the default advanceSkill.
            switch(quality)
            {
                case 0:
                case 5:
                    key = "advanceSkill";
                    break;
                case 6:
                    key = "advanceSkill1";
                    break;
                case 7:
                    key = "advanceSkill2";
                    break;
                case 8:
                    key = "advanceSkill3";
                    break;
                case 9:
                    key = "advanceSkill4";
                    break;
            }
            var str = string.Empty;
            // Null is returned when the key is absent, as happens before ParseExtend has run for
            // this definition.
            if (def.passHotData.TryGetValue(key, out str))
            {
                return str.ToUintArray(',');
            }
            return null;
        }
    }
}
