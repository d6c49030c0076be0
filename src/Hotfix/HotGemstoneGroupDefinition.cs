/*
 * Builds gemstone level definitions for a GemstoneGroupDefinition from raw strings that
 * ParseExtend stores in passHotData, so ParseExtend must run before either getter reads those
 * keys. GetSubDef builds the level-1 definition and caches it in _subDef. GetSubList returns
 * _subList when it is set. Otherwise it builds level 1 plus one entry for each level up to the
 * last level listed for the gem's quality, with values scaled in steps of five levels.
 */
using Spine;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Defined.GemstoneGroupDefinition))]
    public static class HotGemstoneGroupDefinition
    {

        [wxb.ReplaceFunction("__Hotfix_get_subList")]
        public static List<GemstoneDefinition> GetSubList(GemstoneGroupDefinition def)
        {
            // GetSubList does not store its result in _subList, so while that field is null every
            // call builds a new list.
            var privateFiled = ClassPrivateTool.GetPrivateField(def, "_subList");
            if (privateFiled != null)
            {
                return privateFiled as List<GemstoneDefinition>;
            }
            List<GemstoneDefinition> gemDefs = new List<GemstoneDefinition>();
            GemstoneDefinition fristDef = new GemstoneDefinition();
            fristDef.gemId = def.gemId;
            fristDef.level = 1;
            // The level-1 values are read straight from the strings stored by ParseExtend.
            // growthValue and exGrowthValue become the base and camp values.
            fristDef.baseAttr = def.passHotData["baseAttr"];
            fristDef.exCampAttr = def.passHotData["exCampAttr"];
            fristDef.exCamp = def.passHotData["exCamp"].ToByte();
            fristDef.baseValue = def.passHotData["growthValue"].ToDouble();
            fristDef.exCampValue = def.passHotData["exGrowthValue"].ToDouble();
            fristDef.quality = def.passHotData["quality"].ToByte();
            fristDef.type = def.type;

            // This stays 1 when the quality has no level list, which yields a single-entry result.
            uint maxLevel = 1;
            List<GemstoneQualityDefinition> gdList = GemstoneDefined.GetInstance().GetGemstoneQualityDefList(fristDef.quality);
            if (gdList != null && gdList.Count > 0)
            {
                // The last entry's level is taken as the maximum, so the list is read as ascending
                // by level.
                maxLevel = gdList[gdList.Count - 1].level;
            }
            gemDefs.Add(fristDef);
            for (int i = 2; i <= maxLevel; i++)
            {
                GemstoneDefinition subDef = new GemstoneDefinition();
                subDef.level = (uint)i;
                subDef.gemId = fristDef.gemId;
                subDef.baseAttr = fristDef.baseAttr;
                subDef.exCampAttr = fristDef.exCampAttr;
                subDef.exCamp = fristDef.exCamp;
                subDef.quality = fristDef.quality;

                // This is integer division: levels 2 to 4 give multiplier 1, levels 5 to 9 give 2,
                // and levels 10 to 14 give 3. For example, level 7 with growthValue 1.5 gives a
                // baseValue of 3.0.
                int levelNumber = i / 5 + 1;
                subDef.baseValue = levelNumber * fristDef.baseValue;
                subDef.exCampValue = levelNumber * fristDef.exCampValue;
                subDef.type = def.type;
                gemDefs.Add(subDef);
            }
            return gemDefs;
        }


        [wxb.ReplaceFunction("__Hotfix_get_subDef")]
        public static GemstoneDefinition GetSubDef(GemstoneGroupDefinition def)
        {
            var privateFiled = ClassPrivateTool.GetPrivateField(def, "_subDef");
            if (privateFiled != null)
            {
                return privateFiled as GemstoneDefinition;
            }
            GemstoneDefinition fristDef = new GemstoneDefinition();
            fristDef.level = 1;
            fristDef.gemId = def.gemId;
            fristDef.baseAttr = def.passHotData["baseAttr"];
            fristDef.exCampAttr = def.passHotData["exCampAttr"];
            fristDef.exCamp = def.passHotData["exCamp"].ToByte();
            fristDef.baseValue = def.passHotData["growthValue"].ToDouble();
            fristDef.exCampValue = def.passHotData["exGrowthValue"].ToDouble();
            fristDef.quality = def.passHotData["quality"].ToByte();
            fristDef.type = def.type;
            // Caching means later calls return this same object instead of parsing the strings
            // again.
            ClassPrivateTool.SetPrivateField(def, "_subDef", fristDef);
            return fristDef;
        }

        [wxb.ReplaceFunction]
        public static void ParseExtend(GemstoneGroupDefinition def, Qingame.Utils.BS2Info bS2Info, int[] node)
        {
            string info;
            bS2Info.TryGetValue(node, "quality", out info);
            def.passHotData["quality"] = info;

            bS2Info.TryGetValue(node, "growthValue", out info);
            def.passHotData["growthValue"] = info;

            bS2Info.TryGetValue(node, "exGrowthValue", out info);
            def.passHotData["exGrowthValue"] = info;

            bS2Info.TryGetValue(node, "baseAttr", out info);
            def.passHotData["baseAttr"] = info;

            bS2Info.TryGetValue(node, "exCampAttr", out info);
            def.passHotData["exCampAttr"] = info;

            bS2Info.TryGetValue(node, "exCamp", out info);
            def.passHotData["exCamp"] = info;

        }

    }
}
