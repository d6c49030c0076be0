/*
 * Adds extra attribute sources into a unit's DoubleTable of fixed attributes. The class is marked
 * with ReplaceType(typeof(UnitAttributeUtil)), and several of its methods with ReplaceFunction.
 * The equipment paths add base, gem, magic, artifact, inscription, profession-exclusive and suit
 * values. SetFixedAttribute, AddFriendShipAttr and AddAllOpenSkillAttr first run the function held
 * in their wxb.Hotfix field, and the latter two then add further sources that they find in
 * UnitParam.dict by key. Almost every addition goes through UnitAttributeUtil's
 * ParseAddAttributeValue, called by name through ClassPrivateTool, and shared static state links
 * the helpers together.
 */
using Qingame.Collections;
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Pet;
using Dalnoro.App.Unit;
using Dalnoro.App.Faeries;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// All members are static. State is kept across calls in static fields: the last unit level, a
    /// scratch table for suit tiers, and two public furniture-suit collections.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(UnitAttributeUtil))]
    public class HotUnitAttributeUtil
    {
        /// <summary>
        /// Unit level stored by SetFixedAttribute before it delegates. GetGemEquipAdd and
        /// AddGemAttr compare this value with HotProjectDefined.gemOpenLevel, so gem bonuses follow
        /// the level of the most recent SetFixedAttribute call and stay at zero until then.
        /// </summary>
        private static uint _heroLevel;
        /// <summary>
        /// Each of these three fields is invoked by the method with the matching name, with null
        /// first and then that method's own arguments. The method's extra work runs only after that
        /// call returns.
        /// </summary>
        private static wxb.Hotfix __Hotfix_SetFixedAttribute;
        private static wxb.Hotfix __Hotfix_AddFriendShipAttr;
        private static wxb.Hotfix __Hotfix_AddAllOpenSkillAttr;
        /// <summary>
        /// Scratch table shared by every call to AddEquipAdditionalAttr. It is reset once per suit,
        /// so one suit's tier values never carry into the next.
        /// </summary>
        private static DoubleTable _fixedAttr = new DoubleTable();
        /// <summary>
        /// Per-suit furniture counts, cleared and rebuilt inside AddFurnitureAttr. After any call,
        /// it holds the counts from the last furniture list processed.
        /// </summary>
        public static Dictionary<uint, int> suitTempDic = new Dictionary<uint, int>();
        /// <summary>
        /// Non-zero suit groups seen in the last AddFurnitureAttr call. A suit whose group is in
        /// this list is scored by group rather than on its own.
        /// </summary>
        public static List<uint> suitGroupList = new List<uint>();

        /// <summary>
        /// For each equip, adds every non-empty typeList entry with its matching baseList value.
        /// Only slot 0 also receives the gem bonus. Example: baseList[0] = 100 and a gem bonus of
        /// 15 gives 115 for slot 0, while the other slots add their base unchanged. A null list
        /// adds nothing.
        /// </summary>
        [ReplaceFunction]
        public static void AddEquipAttribute(DoubleTable fixedAttr, List<EquipInfo> equipList)
        {
            if (equipList == null)
            {
                return;
            }
            for (int i = 0; i < equipList.Count; i++)
            {
                EquipInfo info = equipList[i];
                // Computed once per equip and applied only to the first attribute slot below.
                double gemAdd = GetGemEquipAdd(info);
                for (int j = 0; j < info.definition.typeList.Length; j++)
                {
                    if (!string.IsNullOrEmpty(info.definition.typeList[j]))
                    {
                        // Slot 0 is the only one that includes gemAdd. Moving the bonus to another
                        // index would attach the gem value to a different attribute.
                        if (j == 0)
                        {
                            ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(info.definition.typeList[j]), info.definition.baseList[j] + gemAdd);
                        }
                        else
                        {
                            ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(info.definition.typeList[j]), info.definition.baseList[j]);
                        }
                    }
                }

                // Magic equips also add the attributes from their magicDef, indexed the same way
                // as the base lists. Empty type entries are skipped.
                if (info is MagicInfo)
                {
                    MagicInfo magicInfo = info as MagicInfo;
                    if (magicInfo != null)
                    {
                        EquipMagicDefinition magicDef = magicInfo.magicDef;
                        if (magicDef != null)
                        {
                            for (int j = 0; j < magicDef.typeList.Length; j++)
                            {
                                if (!string.IsNullOrEmpty(magicDef.typeList[j]))
                                {
                                    ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(magicDef.typeList[j]), magicDef.baseList[j]);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sums qualityDef.attrList[part - 1] over the equip's non-empty gems and scales the total
        /// by gemStoneDiscount. Example: two gems giving 10 and 20 with a discount of 0.5 yield (10
        /// + 20) * 0.5 = 15. The result is 0 below the gem open level, when the discount is not
        /// positive, or when there is no "Gem" entry.
        /// </summary>
        private static double GetGemEquipAdd(EquipInfo equipInfo)
        {
            if (_heroLevel < HotProjectDefined.gemOpenLevel)
            {
                return 0;
            }
            double addValue = 0;
            if (equipInfo.definition.gemStoneDiscount > 0)
            {
                object gemObj;
                if (equipInfo.emptyHotObject != null && equipInfo.emptyHotObject.TryGetValue("Gem", out gemObj))
                {
                    List<EquipGemstoneInfo> gemInfos = gemObj as List<EquipGemstoneInfo>;
                    // Gems stored under the "Gem" key of emptyHotObject. A gem with id 0
                    // contributes nothing.
                    for (int i = 0; i < gemInfos.Count; i++)
                    {
                        EquipGemstoneInfo info = gemInfos[i];
                        if (info.id != 0)
                        {
                            GemstoneQualityDefinition qualityDef = info.qualityDef;
                            // The quality list is indexed by equipment part minus one. Gems whose
                            // quality list is shorter than the part number are skipped.
                            if (qualityDef != null && equipInfo.definition.part <= qualityDef.attrList.Count)
                            {
                                addValue += qualityDef.attrList[equipInfo.definition.part - 1];
                            }
                        }
                    }
                }
                // The discount is applied to the summed total, not to each gem separately.
                addValue *= equipInfo.definition.gemStoneDiscount;
            }
            return addValue;
        }
        /// <summary>
        /// Adds each gem's own base attribute, scaled by the equip's gemStoneDiscount. It also adds
        /// the gem's camp attribute, but only when the gem's exCamp equals the unit's camp.
        /// Example: baseValue 50 with a discount of 0.8 adds 40. Nothing is added below the gem
        /// open level.
        /// </summary>
        private static void AddGemAttr(DoubleTable fixedAttr, UnitDefinition unitDef, EquipInfo equipInfo)
        {
            if (_heroLevel < HotProjectDefined.gemOpenLevel)
            {
                return;
            }
            object gemObj;
            if (equipInfo.definition.gemStoneDiscount > 0 && equipInfo.emptyHotObject != null && equipInfo.emptyHotObject.TryGetValue("Gem", out gemObj))
            {
                List<EquipGemstoneInfo> gemInfos = gemObj as List<EquipGemstoneInfo>;
                for (int i = 0; i < gemInfos.Count; i++)
                {
                    GemstoneDefinition def = gemInfos[i].def;
                    if (!string.IsNullOrEmpty(def.baseAttr))
                    {
                        ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr), def.baseValue * equipInfo.definition.gemStoneDiscount);
                    }
                    // The camp bonus needs both a non-empty exCampAttr and a camp match. A unit of
                    // another camp receives only the base attribute from the same gem.
                    if (!string.IsNullOrEmpty(def.exCampAttr) && def.exCamp == unitDef.camp)
                    {
                        ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(def.exCampAttr), def.exCampValue * equipInfo.definition.gemStoneDiscount);
                    }
                }
            }
        }
        /// <summary>
        /// Records the unit level first, so that gem helpers running later compare against this
        /// unit's level, and then runs the held hotfix function with the same arguments.
        /// </summary>
        [ReplaceFunction]
        private static void SetFixedAttribute(DoubleTable fixedAttr, UnitParam unitParam, bool isFight = false)
        {
            _heroLevel = unitParam.level;
            __Hotfix_SetFixedAttribute.Invoke(null, fixedAttr, unitParam, isFight);
        }
        /// <summary>
        /// Per equip, this adds gem attributes, counts suit pieces, and adds artifact, inscription
        /// and profession-exclusive values. It then applies suit tiers once all equips are counted.
        /// When isFight is true, artifact attributes whose type or baseType is flagged by
        /// AttributeName.isNotFightArtifact are left out. A null list adds nothing.
        /// </summary>
        [ReplaceFunction]
        private static void AddEquipAdditionalAttr(DoubleTable fixedAttr, UnitDefinition unitDef, List<EquipInfo> equipList, bool isFight)
        {
            if (equipList == null)
            {
                return;
            }
            // Local count of pieces per suit id. Example: three equips with suitId 5 and one with
            // suitId 0 give {5: 3}, because id 0 is never counted.
            Dictionary<uint, int> suitDic = new Dictionary<uint, int>();
            for (int i = 0; i < equipList.Count; i++)
            {
                EquipInfo equipInfo = equipList[i];
                EquipDefinition equipDef = equipInfo.definition;
                AddGemAttr(fixedAttr, unitDef, equipInfo);
                uint key = equipDef.suitId;
                if (key != 0)
                {
                    if (suitDic.ContainsKey(key))
                    {
                        suitDic[key] += 1;
                    }
                    else
                    {
                        suitDic[key] = 1;
                    }
                }

                EquipArtifactDefinition artifactDef = equipInfo.artifactDef;
                // Camp artifact values, inscription values and exclusive values all need the unit
                // definition. Without it, only the artifact's general typeList below is applied.
                if (unitDef != null)
                {
                    // Camp artifact attributes apply only when the artifact's campId equals the
                    // unit's camp. The loop bound is the shorter of campType and campBase, and a
                    // null array counts as length 0.
                    if (artifactDef != null && unitDef.camp == artifactDef.campId)
                    {
                        int len;
                        if (!isFight)
                        {
                            len = Math.Min(artifactDef.campType == null ? 0 : artifactDef.campType.Length, artifactDef.campBase == null ? 0 : artifactDef.campBase.Length);
                            for (int j = 0; j < len; j++)
                            {
                                ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                                {
                                    fixedAttr,
                                    AttributeDefined.GetInstance().GetAttributeDefinition(artifactDef.campType[j]),
                                    artifactDef.campBase[j]
                                });
                            }
                        }
                        else
                        {
                            len = Math.Min(artifactDef.campType == null ? 0 : artifactDef.campType.Length, artifactDef.campBase == null ? 0 : artifactDef.campBase.Length);
                            for (int j = 0; j < len; j++)
                            {
                                AttributeDefinition attDef = AttributeDefined.GetInstance().GetAttributeDefinition(artifactDef.campType[j]);
                                // In a fight, an attribute is added only if its definition exists
                                // and neither its type nor its baseType is flagged. Out of fight,
                                // every entry is added, even one whose definition lookup fails.
                                if (attDef != null && !AttributeName.isNotFightArtifact(attDef.type) && !AttributeName.isNotFightArtifact(attDef.baseType))
                                {
                                    ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                                    {
                                        fixedAttr,
                                        attDef,
                                        artifactDef.campBase[j]
                                    });
                                }
                            }
                        }

                        //铭文属性影响
                        EquipInscriptionInfo inscriptionInfo = HotEquipInfoUtil.GetEquipInscriptionInfo(equipInfo);
                        // Inscription attributes are added only inside the camp-match branch, so
                        // an equip on a unit of another camp gets none. Each key is already an
                        // attribute definition and goes straight to ParseAddAttributeValue.
                        if (inscriptionInfo != null)
                        {
                            foreach (var item in inscriptionInfo.GetAllAttr())
                            {
                                ParseAddAttributeValue(fixedAttr, item.Key, item.Value);
                            }
                        }
                    }

                    // Exclusive attributes apply when the unit's profession equals the equip's
                    // proId. The pairs are bounded by the shorter of exclusiveAttr and
                    // exclusiveValue.
                    if (unitDef.profession == equipDef.proId)
                    {
                        int len2 = Math.Min(equipDef.exclusiveAttr == null ? 0 : equipDef.exclusiveAttr.Length, equipDef.exclusiveValue == null ? 0 : equipDef.exclusiveValue.Length);
                        for (int j = 0; j < len2; j++)
                        {
                            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                            {
                                fixedAttr,
                                AttributeDefined.GetInstance().GetAttributeDefinition(equipDef.exclusiveAttr[j]),
                                equipDef.exclusiveValue[j]
                            });
                        }
                    }
                }

                // General artifact attributes need no camp or unit check. They are indexed by
                // typeList length, with baseList read at the same index.
                if (artifactDef != null && artifactDef.typeList != null)
                {
                    if (!isFight)
                    {
                        for (int j = 0; j < artifactDef.typeList.Length; j++)
                        {
                            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                            {
                                fixedAttr,
                                AttributeDefined.GetInstance().GetAttributeDefinition(artifactDef.typeList[j]),
                                artifactDef.baseList[j]
                            });
                        }
                    }
                    else
                    {
                        for (int j = 0; j < artifactDef.typeList.Length; j++)
                        {
                            AttributeDefinition attDef = AttributeDefined.GetInstance().GetAttributeDefinition(artifactDef.typeList[j]);
                            if (attDef != null && !AttributeName.isNotFightArtifact(attDef.type) && !AttributeName.isNotFightArtifact(attDef.baseType))
                            {
                                ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                                {
                                    fixedAttr,
                                    attDef,
                                    artifactDef.baseList[j]
                                });
                            }
                        }
                    }
                }
            }
            // Applies every tier whose required count is reached. Example: suitDef.num = [2, 4]
            // with 3 pieces applies tier 0 only. A tier is also skipped if attr or attrValue has
            // no entry at its index.
            foreach (KeyValuePair<uint, int> key in suitDic)
            {
                EquipSuitDefinition suitDef = EquipSuitDefined.GetInstance().GetEquipSuitDef(key.Key);
                // Tiers are first merged in the scratch table, so repeated attribute names inside
                // one suit are combined before they are added to fixedAttr.
                _fixedAttr.Reset();
                for (int j = 0; j < suitDef.num.Length; j++)
                {
                    if (key.Value >= suitDef.num[j] && j < suitDef.attr.Length && j < suitDef.attrValue.Length)
                    {
                        _fixedAttr.AddValue(suitDef.attr[j], suitDef.attrValue[j]);
                    }
                }
                foreach (KeyValuePair<string, double> dict in _fixedAttr.source)
                {
                    ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                    {
                        fixedAttr,
                        AttributeDefined.GetInstance().GetAttributeDefinition(dict.Key),
                        dict.Value
                    });
                }
            }
        }
        /// <summary>
        /// After the held hotfix function runs, these extra sources are added in a fixed order.
        /// Each one checks its own key in unitParam.dict, and CalaPetAttr removes the "Pet" key
        /// once used.
        /// </summary>
        [ReplaceFunction]
        private static void AddFriendShipAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            __Hotfix_AddFriendShipAttr.Invoke(null, fixedAttr, unitParam);
            CalaPetAttr(fixedAttr, unitParam);
            CalaTaixuAttr(fixedAttr, unitParam);
            CalaClothesAttr(fixedAttr, unitParam);
            HotfixCalaFairAttr(fixedAttr, unitParam);
            CalaHomeworldAttr(fixedAttr, unitParam);
            AddResearchExtendAttr(fixedAttr, unitParam);
            AddFaeries(fixedAttr, unitParam);
            AddFetter(fixedAttr, unitParam);
            AddPetSkinAtlas(fixedAttr, unitParam);
        }
        /// <summary>
        /// Adds pet-skin atlas attributes, found under the PetSkinManager.PetSkinAtlas key, from
        /// each definition's attrType/attrValue pairs. The ex pairs are added only when exParams
        /// equals the unit's camp. Each pair list is bounded by its shorter array, and null arrays
        /// add nothing.
        /// </summary>
        private static void AddPetSkinAtlas(DoubleTable fixedAttr, UnitParam unitParam)
        {
            object skinInfo;
            if (unitParam.dict.TryGetValue(PetSkinManager.PetSkinAtlas, out skinInfo))
            {
                List<PetClothesAtlasAttrDefinition> atlasAttrDefList = skinInfo as List<PetClothesAtlasAttrDefinition>;
                if (atlasAttrDefList != null)
                {
                    for (int i = 0; i < atlasAttrDefList.Count; i++)
                    {
                        PetClothesAtlasAttrDefinition def = atlasAttrDefList[i];
                        if (def != null)
                        {
                            int len = 0;
                            if (def.attrType != null && def.attrValue != null)
                            {
                                len = Math.Min(def.attrType.Length, def.attrValue.Length);
                            }
                            for (int j = 0; j < len; j++)
                            {
                                AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.attrType[j]);
                                ParseAddAttributeValue(fixedAttr, attrDef, def.attrValue[j]);
                            }

                            if (unitParam.unitDef != null && def.exParams == unitParam.unitDef.camp)
                            {
                                len = 0;
                                if (def.exAttr != null && def.exValue != null)
                                {
                                    len = Math.Min(def.exAttr.Length, def.exValue.Length);
                                }
                                for (int j = 0; j < len; j++)
                                {
                                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.exAttr[j]);
                                    ParseAddAttributeValue(fixedAttr, attrDef, def.exValue[j]);
                                }

                            }
                        }
                    }
                }
            }
        }
        private static void AddFetter(DoubleTable fixedAttr, UnitParam unitParam)
        {
            object param;
            if (unitParam.dict.TryGetValue("Fetter", out param))
            {
                List<HeroFetterInfo> fetterList = param as List<HeroFetterInfo>;
                if (fetterList != null)
                {
                    for (int i = 0; i < fetterList.Count; i++)
                    {
                        HeroFetterDefiniton def = fetterList[i].def;
                        if (def != null)
                        {
                            int len = 0;
                            if (def.baseAttr != null && def.baseValue != null)
                            {
                                len = Math.Min(def.baseAttr.Length, def.baseValue.Length);
                            }
                            for (int j = 0; j < len; j++)
                            {
                                AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[j]);
                                ParseAddAttributeValue(fixedAttr, attrDef, def.baseValue[j].ToDouble());
                            }

                            if (unitParam.unitDef != null && HotfixHeroUtil.IsCanFetterEx(def, unitParam.unitDef))
                            {
                                len = 0;
                                if (def.exAttr != null && def.exValue != null)
                                {
                                    len = Math.Min(def.exAttr.Length, def.exValue.Length);
                                }
                                for (int j = 0; j < len; j++)
                                {
                                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.exAttr[j]);
                                    ParseAddAttributeValue(fixedAttr, attrDef, def.exValue[j].ToDouble());
                                }

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads a FaeriesInfo stored under FaeriesManager.FaeriesUid and hands it to the
        /// three-argument overload. A missing entry or an entry of another type adds nothing.
        /// </summary>
        private static void AddFaeries(DoubleTable fixedAttr, UnitParam unitParam)
        {
            object faeriesInfoObject;
            bool isFaeries = unitParam.dict.TryGetValue(FaeriesManager.FaeriesUid, out faeriesInfoObject);
            if (isFaeries && faeriesInfoObject != null && faeriesInfoObject is FaeriesInfo)
            {
                FaeriesInfo fInfo = faeriesInfoObject as FaeriesInfo;
                if (fInfo != null)
                {
                    AddFaeries(fixedAttr, unitParam, fInfo);
                }
            }
        }
        /// <summary>
        /// Base values grow linearly from level 1: value = baseAttrValue + (level - 1) *
        /// baseAttrGrow. Example: level 5, base 100 and grow 10 gives 100 + 4 * 10 = 140. Advanced
        /// add attributes follow, and the advanced ex attributes only when the FaeriesEx entry is
        /// the bool true. Nothing is added unless both def and adDef exist.
        /// </summary>
        private static void AddFaeries(DoubleTable fixedAttr, UnitParam unitParam, FaeriesInfo fInfo)
        {
            FaeriesDefinition def = fInfo.def;
            FaeriesAdvancedDefinition advanceDef = fInfo.adDef;
            if (def != null && advanceDef != null)
            {
                uint level = fInfo.level;
                // Level 0 is treated the same as level 1, so the growth term is zero instead of
                // wrapping the unsigned value.
                if (level > 0)
                {
                    level -= 1;
                }
                bool isEX = false;
                object exObject;
                if (unitParam.dict.TryGetValue(FaeriesManager.FaeriesEx, out exObject) && exObject is bool)
                {
                    isEX = (bool)exObject;
                }

                int len = 0;
                // The base loop needs all three arrays and runs to the shortest of them.
                if (def.baseAttr != null && def.baseAttrValue != null && def.baseAttrGrow != null)
                {
                    len = Math.Min(def.baseAttr.Length, def.baseAttrValue.Length);
                    len = Math.Min(len, def.baseAttrGrow.Length);
                }
                for (int i = 0; i < len; i++)
                {
                    double value = def.baseAttrValue[i] + level * def.baseAttrGrow[i];
                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[i]);
                    ParseAddAttributeValue(fixedAttr, attrDef, value);
                }


                len = 0;
                if (advanceDef.addAttr != null && advanceDef.addAttrValue != null)
                {
                    len = Math.Min(advanceDef.addAttr.Length, advanceDef.addAttrValue.Length);
                }
                for (int i = 0; i < len; i++)
                {
                    double value = advanceDef.addAttrValue[i];
                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(advanceDef.addAttr[i]);
                    ParseAddAttributeValue(fixedAttr, attrDef, value);
                }

                if (isEX)
                {
                    len = 0;
                    if (advanceDef.exAttr != null && advanceDef.exAttrValue != null)
                    {
                        len = Math.Min(advanceDef.exAttr.Length, advanceDef.exAttrValue.Length);
                    }
                    for (int i = 0; i < len; i++)
                    {
                        double value = advanceDef.exAttrValue[i];
                        AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(advanceDef.exAttr[i]);
                        ParseAddAttributeValue(fixedAttr, attrDef, value);
                    }
                }
            }
        }
        /// <summary>
        /// Adds guild-research attributes for the first ResearchExtend entry whose pro equals the
        /// unit's profession. Only that one entry is used, and later entries with the same
        /// profession are ignored. An entry with an empty levelList also ends the search and adds
        /// nothing.
        /// </summary>
        private static void AddResearchExtendAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            if (unitParam == null || unitParam.unitDef == null)
            {
                return;
            }
            object researchInfoObj;
            if (!unitParam.dict.TryGetValue("ResearchExtend", out researchInfoObj))
            {
                return;
            }
            byte pro = unitParam.unitDef.profession;
            List<App.Guild.GuildResearchInfo> researchInfoList = researchInfoObj as List<App.Guild.GuildResearchInfo>;
            if (researchInfoList == null)
            {
                return;
            }
            for (int i = 0; i < researchInfoList.Count; i++)
            {
                if (pro == researchInfoList[i].pro)
                {
                    App.Guild.GuildResearchInfo info = researchInfoList[i];
                    if (info.levelList == null || info.levelList.Count <= 0)
                    {
                        break;
                    }
                    for (int j = 0; j < info.levelList.Count; j++)
                    {
                        GuildResearchLevelDefinition levelDef = info.levelList[j].currentLvDef;
                        // A level definition contributes only when its type and value arrays have
                        // equal length. Mismatched pairs are skipped as a whole, not trimmed.
                        if (levelDef != null && levelDef.attrType != null && levelDef.attrValue != null && levelDef.attrType.Length == levelDef.attrValue.Length)
                        {
                            for (int k = 0; k < levelDef.attrType.Length; k++)
                            {
                                ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(levelDef.attrType[k]), levelDef.attrValue[k]);
                            }
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Adds sources for the "Fair" case. It covers a pet stored under "FairPet" and all guild
        /// research at its last level when "Fair" is true. It also covers a faeries built at its
        /// final level and phase from a string id, and arena furniture treated as being at its
        /// maximum level.
        /// </summary>
        private static void HotfixCalaFairAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            if (unitParam != null && unitParam.dict != null)
            {
                object petInfoObj;
                if (unitParam.dict.TryGetValue("FairPet", out petInfoObj))
                {
                    PetNewInfo info = petInfoObj as PetNewInfo;
                    if (info != null)
                    {
                        AddPetAttr(fixedAttr, info);
                    }
                }
                object fairObj;
                if (unitParam.dict.TryGetValue("Fair", out fairObj) && fairObj is bool)
                {
                    if ((bool)fairObj && unitParam.unitDef != null)
                    {
                        List<GuildResearchDefinition> defList = GuildResearchDefined.GetInstance().GetResearchDefList(unitParam.unitDef.profession);
                        if (defList != null)
                        {
                            for (int i = 0; i < defList.Count; i++)
                            {
                                GuildResearchDefinition def = defList[i];
                                // The last entry of each subList is used, so every research of the
                                // profession counts at its final level, whatever the player has
                                // unlocked.
                                if (def.subList.Count > 0)
                                {
                                    GuildResearchLevelDefinition levelDef = def.subList[def.subList.Count - 1];
                                    if (levelDef != null && levelDef.attrType != null && levelDef.attrValue != null && levelDef.attrType.Length == levelDef.attrValue.Length)
                                    {
                                        for (int k = 0; k < levelDef.attrType.Length; k++)
                                        {
                                            ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(levelDef.attrType[k]), levelDef.attrValue[k]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                object idObj;
                if (unitParam.dict.TryGetValue(App.FairArena.FairArenaManager.FaeriesId, out idObj))
                {
                    // The stored id is cast to string and parsed as uint. The faeries is added
                    // only when parsing succeeds.
                    string idString = (string)idObj;
                    FaeriesInfo fInfo = new FaeriesInfo();
                    uint id;
                    if (uint.TryParse(idString, out id))
                    {
                        // faeriesId is assigned before def is read in the next lines. Level and
                        // phase come from the last entries of the experience list for the def's
                        // quality and the advanced list for its id.
                        fInfo.faeriesId = id;
                        List<Dalnoro.Defined.FaeriesExpDefinition> expList = FaeriesDefined.GetInstance().GetExpDefList(fInfo.def.quality);
                        fInfo.level = expList[expList.Count - 1].level;
                        List<Dalnoro.Defined.FaeriesAdvancedDefinition> advanceList = FaeriesDefined.GetInstance().GetAdvancedDefList(fInfo.def.id);
                        fInfo.phase = advanceList[advanceList.Count - 1].phase;
                        AddFaeries(fixedAttr, unitParam, fInfo);
                    }
                }

                object furnitureObj;
                if (unitParam.dict.TryGetValue(App.FairArena.FairArenaManager.Furniture, out furnitureObj))
                {
                    // Each arena furniture is copied into a HomeworldFurnitureInfo at
                    // Def.maxLevel, so AddFurnitureAttr scores it as fully upgraded. This call
                    // also rebuilds the shared suit collections.
                    List<App.FairArena.FairFurnitureInfo> fList = furnitureObj as List<App.FairArena.FairFurnitureInfo>;
                    List<HomeworldFurnitureInfo> tFList = new List<HomeworldFurnitureInfo>();
                    foreach (var item in fList)
                    {
                        HomeworldFurnitureInfo tFInfo = new HomeworldFurnitureInfo();
                        tFInfo.id = item.id;
                        tFInfo.level = (uint)item.Def.maxLevel;
                        tFList.Add(tFInfo);
                    }
                    AddFurnitureAttr(fixedAttr, tFList);
                }
            }
        }
        /// <summary>
        /// Runs the held hotfix function, then adds energize-skill attributes, which
        /// CalaEnergizeAttr skips when isFight is true.
        /// </summary>
        [ReplaceFunction]
        private static void AddAllOpenSkillAttr(DoubleTable fixedAttr, UnitParam unitParam, bool isFight)
        {
            __Hotfix_AddAllOpenSkillAttr.Invoke(null, fixedAttr, unitParam, isFight);
            CalaEnergizeAttr(fixedAttr, unitParam, isFight);
        }

        /// <summary>
        /// Subtracts the pet stored under "PetFull" by adding the negated values that AddPetAttr
        /// would add. Applied after the same pet was added, the two cancel out.
        /// </summary>
        public static void AntiCalaPetAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            if (unitParam.dict.ContainsKey("PetFull"))
            {
                PetNewInfo info = unitParam.dict["PetFull"] as PetNewInfo;
                CutPetAttr(fixedAttr, info);
            }
        }

        /// <summary>
        /// Looks up the pet by the uid stored under "Pet" and adds its attributes. A uid of 0 or an
        /// unknown uid adds nothing. The key is removed only after a successful add, so a later
        /// call with the same UnitParam does not count the pet twice.
        /// </summary>
        private static void CalaPetAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            if (unitParam != null && unitParam.dict != null && unitParam.dict.ContainsKey("Pet"))
            {
                uint info = Convert.ToUInt32(unitParam.dict["Pet"]);
                if (info == 0)
                {
                    return;
                }
                PetNewInfo pinfo = PetNewManager.GetPetInfoByUid(info);
                if (pinfo == null)
                {
                    return;
                }
                AddPetAttr(fixedAttr, pinfo);
                unitParam.dict.Remove("Pet");
            }
        }
        private static void AddPetAttr(DoubleTable fixedAttr, PetNewInfo info)
        {
            // Both CutPetAttr and this method fetch the pet table with the same two true flags.
            // The subtraction therefore mirrors this addition exactly.
            DoubleTable attr = NewPetCalculateUtil.GetPetAttr(info, true, true);
            foreach (KeyValuePair<string, double> item in attr.source)
            {
                ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(item.Key), item.Value);
            }
        }
        private static void CutPetAttr(DoubleTable fixedAttr, PetNewInfo info)
        {
            DoubleTable attr = NewPetCalculateUtil.GetPetAttr(info, true, true);
            foreach (KeyValuePair<string, double> item in attr.source)
            {
                ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(item.Key), -item.Value);
            }
        }

        /// <summary>
        /// Adds the clothes' attrId/attrNum pairs found under "Clothes". The loop bound is attrId's
        /// length, with attrNum read at the same index.
        /// </summary>
        public static void CalaClothesAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            if (unitParam != null && unitParam.dict != null && unitParam.dict.ContainsKey("Clothes"))
            {
                ClothesInfo info = unitParam.dict["Clothes"] as ClothesInfo;
                if (info == null)
                {
                    return;
                }
                for (int i = 0; i < info.attrDef.attrId.Length; i++)
                {
                    ParseAddAttributeValue(fixedAttr, AttributeDefined.GetInstance().GetAttributeDefinition(info.attrDef.attrId[i]), info.attrDef.attrNum[i]);
                }
            }
        }

        /// <summary>
        /// Forwards to UnitAttributeUtil's static ParseAddAttributeValue by name through
        /// ClassPrivateTool. Calling this wrapper and calling ClassPrivateTool directly, as other
        /// methods here do, reach the same target.
        /// </summary>
        private static void ParseAddAttributeValue(DoubleTable fixedAttr, AttributeDefinition attrDef, double value)
        {
            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
            {
                fixedAttr,
                attrDef,
                value
            });
        }
        /// <summary>
        /// Needs a "Taixu" entry that is true. The hero's "Uid" is then checked against
        /// TaixuMirageManager.IsAddHero to add the building's level attributes. Separately, every
        /// enabled master talent whose camp equals the unit's camp is added, whether or not the uid
        /// check passed.
        /// </summary>
        private static void CalaTaixuAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            if (unitParam != null && unitParam.dict != null && unitParam.dict.ContainsKey("Taixu") && (bool)unitParam.dict["Taixu"])
            {
                object uidObj = 0;
                if (unitParam.dict.TryGetValue("Uid", out uidObj) && uidObj is uint)
                {
                    uint rId = (uint)uidObj;
                    if (rId != 0 && App.TaixuMirage.TaixuMirageManager.IsAddHero(rId))
                    {
                        App.TaixuMirage.TaixuMirageBuildInfo info = App.TaixuMirage.TaixuMirageManager.GetBuildInfoById(1);
                        if (info != null)
                        {
                            TaixuMirageBuildLvDefinition def = info.levelDef;
                            if (def != null)
                            {
                                // param4 holds comma-separated attribute names and param5 the
                                // matching comma-separated values. The pairs are added only when
                                // both arrays parse and their lengths are equal.
                                string[] attrTypeArr = def.param4.ToStringArray(',');
                                double[] attrValueArr = def.param5.ToDoubleArray(',');
                                if (attrTypeArr != null && attrValueArr != null && attrTypeArr.Length == attrValueArr.Length)
                                {
                                    for (int i = 0; i < attrTypeArr.Length; i++)
                                    {
                                        ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                                        {
                                            fixedAttr,
                                            AttributeDefined.GetInstance().GetAttributeDefinition(attrTypeArr[i]),
                                            attrValueArr[i]
                                        });
                                    }
                                }
                            }
                        }
                    }
                }

                // Each enabled master contributes one attribute from its level definition, and
                // only for units of the talent's camp.
                List<App.TaixuMirage.TaixuMirageMasterInfo> infoList = App.TaixuMirage.TaixuMirageManager.GetMasterEnableList();
                for (int i = 0; i < infoList.Count; i++)
                {
                    App.TaixuMirage.TaixuMirageMasterInfo info = infoList[i];
                    if (info != null)
                    {
                        TaixuMirageTalentDefinition def = info.def;
                        if (def != null && def.camp == unitParam.unitDef.camp)
                        {
                            TaixuMirageTalentLvDefinition levelDef = info.lvDef;
                            if (levelDef != null)
                            {
                                ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                                {
                                    fixedAttr,
                                    AttributeDefined.GetInstance().GetAttributeDefinition(levelDef.attrType),
                                    levelDef.attrValue
                                });
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Outside fights only, calls UnitAttributeUtil's AddSkillAttr by name for each skill id
        /// under "EnergizeSkills" that resolves to a definition. Unknown ids are skipped.
        /// </summary>
        private static void CalaEnergizeAttr(DoubleTable fixedAttr, UnitParam unitParam, bool isFight)
        {
            if (isFight)
            {
                return;
            }

            object idObj;
            if (unitParam.dict.TryGetValue("EnergizeSkills", out idObj))
            {
                List<uint> energizeSkillList = idObj as List<uint>;
                if (energizeSkillList != null)
                {
                    for (int i = 0; i < energizeSkillList.Count; i++)
                    {
                        SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(energizeSkillList[i], 0);
                        if (skillDef != null)
                        {
                            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "AddSkillAttr", new object[]
                            {
                                fixedAttr,
                                skillDef
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the hero's room in the player's own homeworld by the uint stored under "Uid". It
        /// then scores that room's furniture through AddFurnitureAttr, and a hero with no room adds
        /// nothing.
        /// </summary>
        private static void CalaHomeworldAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            HomeworldInfo info = HomeworldManager.GetSelfInfo();
            object uidObj = 0;
            if (unitParam.dict.TryGetValue("Uid", out uidObj) && uidObj is uint && info._HeroRoomDic.ContainsKey((uint)uidObj))
            {
                List<HomeworldFurnitureInfo> furniture = info._HeroRoomDic[(uint)uidObj].Furniture;
                AddFurnitureAttr(fixedAttr, furniture);
            }
        }
        /// <summary>
        /// Scores furniture in three passes. First come the per-level attributes of each piece,
        /// then suits that belong to no group, then whole suit groups. The public suitTempDic and
        /// suitGroupList are rebuilt during the call and keep its results afterwards.
        /// </summary>
        private static void AddFurnitureAttr(DoubleTable fixedAttr, List<HomeworldFurnitureInfo> furnitures)
        {
            foreach (var furniture in furnitures)
            {
                // levelDefs is indexed by level minus one, so level 1 reads entry 0.
                HomeworldFurnitureLevelDefinton lDef = furniture.Def.levelDefs[(int)furniture.level - 1];
                if (lDef.attrName != null && lDef.attrName.Length > 0)
                {
                    // The loop follows attrNum's length, and attrName is read at the same index.
                    for (int i = 0; i < lDef.attrNum.Length; i++)
                    {
                        double addValue = lDef.attrNum[i].ToDouble();
                        ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                        {
                                fixedAttr,
                                Dalnoro.Defined.AttributeDefined.GetInstance().GetAttributeDefinition(lDef.attrName[i]),
                                addValue
                        });
                    }
                }
            }
            suitTempDic.Clear();
            suitGroupList.Clear();
            // Checks one piece per furniture type, from type 1 up to FurnitureType.Ex. Find
            // returns the first piece of each type, so a second piece of the same type adds
            // nothing to the suit counts here.
            for (int i = 0; i < Dalnoro.Enums.FurnitureType.Ex; i++)
            {
                HomeworldFurnitureInfo find = furnitures.Find((p) => { return p.Def.type == i + 1; });
                if (find != null && find.Def.suit != 0)
                {
                    HomeworldFurnitureSuitDefintion sDef = Dalnoro.Defined.HomeworldDefined.GetInstance().GetSuitDef(find.Def.suit);
                    // Groups are collected without duplicates, and group 0 is never added. A suit
                    // with group 0 is therefore always scored individually below.
                    if (sDef != null && !suitGroupList.Contains(sDef.suitGroup) && sDef.suitGroup != 0)
                    {
                        suitGroupList.Add(sDef.suitGroup);
                    }
                    if (suitTempDic.ContainsKey(find.Def.suit))
                    {
                        suitTempDic[find.Def.suit] += 1;
                    }
                    else
                    {
                        suitTempDic[find.Def.suit] = 1;
                    }
                }
            }


            foreach (var sItem in suitTempDic)
            {
                HomeworldFurnitureSuitDefintion sDef = Dalnoro.Defined.HomeworldDefined.GetInstance().GetSuitDef(sItem.Key);
                // Suits inside a collected group are skipped here, and their effects come from the
                // group pass instead. Each remaining effect applies when the suit's count reaches
                // suitNum and additionType is 1.
                if (!suitGroupList.Contains(sDef.suitGroup))
                {
                    foreach (HomeworldFurnitureSuitEffectDefintion effect in sDef.effects)
                    {
                        if (sItem.Value >= effect.suitNum)
                        {
                            if (effect.additionType == 1)
                            {
                                ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                                {
                                        fixedAttr,
                                        Dalnoro.Defined.AttributeDefined.GetInstance().GetAttributeDefinition(effect.param1),
                                        effect.param2.ToDouble()
                                });
                            }
                        }
                    }
                }
            }

            // Walks each group's suit definitions from last to first, adding up matching pieces
            // across all furniture as it goes. Each suitNum threshold is used once per group.
            // Example: two pieces in the last suit give sNum 2, and one in the earlier suit raises
            // it to 3.
            foreach (var item in suitGroupList)
            {
                HomeworldFurnitureSuitGroupDefintion sgDef = HomeworldDefined.GetInstance().GetSuitGroupDef(item);
                int sNum = 0;
                List<int> sNums = new List<int>();
                for (int i = sgDef.defs.Count - 1; i >= 0; i--)
                {
                    HomeworldFurnitureSuitDefintion sDef = sgDef.defs[i];
                    foreach (var fItem in furnitures)
                    {
                        if (fItem.Def.suit == sDef.id)
                        {
                            sNum++;
                        }
                    }
                    foreach (var effect in sDef.effects)
                    {
                        // sNums keeps a threshold already reached by a later suit from firing
                        // again for an earlier suit in the same group. Only effects with
                        // additionType 1 add attributes.
                        if ((int)effect.suitNum <= sNum && !sNums.Contains((int)effect.suitNum))
                        {
                            sNums.Add((int)effect.suitNum);
                            if (effect.additionType == 1)
                            {
                                ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "ParseAddAttributeValue", new object[]
                                {
                                        fixedAttr,
                                        Dalnoro.Defined.AttributeDefined.GetInstance().GetAttributeDefinition(effect.param1),
                                        effect.param2.ToDouble()
                                });
                            }
                        }
                    }
                }
            }

        }
    }
}
