/*
 * Plans one-click hero upgrades and computes hero attributes from server data. CanOneClickLevelUp
 * simulates advancing and levelling on a copy of a hero. It asks CanAdvance at each step, reserves
 * costs against current stock, and returns the reachable state, the total cost and the step list.
 * SetFixedAttributeByServerParam rebuilds a DoubleTable in place: it refills a map field taken
 * from UnitAttributeUtil, applies pet, equipment and skill changes, then invokes
 * UnitAttributeUtil's total calculation; the display and power helpers are built on it. The
 * remaining helpers test and describe the extra bonus condition of Faeries and fetter definitions
 * by camp, profession or unit id.
 */
using System;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Unit;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Util
{
    public static class HotfixHeroUtil
    {
        /// <summary>
        /// Greedy simulation: each pass first tries one advance and, only when none is allowed, one
        /// level-up, stopping at the first step that is blocked or unaffordable. The caller's
        /// HeroInfo is never changed. With null info the loop never runs, so the result is
        /// unsuccessful, with a null state and empty lists.
        /// </summary>
        public static Module.OneClickLevelUpData<HeroInfo> CanOneClickLevelUp(HeroInfo info)
        {
            bool successed = false;

            // Only these six fields are copied; the loop raises level and advanced on this copy,
            // so CanAdvance and GetHeroMaxLevel see the simulated state rather than the real one.
            HeroInfo dummyInfo = null;
            if (info != null)
            {
                dummyInfo = new HeroInfo();
                dummyInfo.uid = info.uid;
                dummyInfo.isActive = info.isActive;
                dummyInfo.unitId = info.unitId;
                dummyInfo.level = info.level;
                dummyInfo.advanced = info.advanced;
                dummyInfo.rank = info.rank;
            }

            // Running total of every cost reserved by earlier simulated steps, keyed by item id;
            // each check compares stock against this total plus the new cost, so two steps never
            // count the same items twice.
            Dictionary<uint, AwardInfoDefinition> awardDict = new Dictionary<uint, AwardInfoDefinition>();
            // stepKinds holds step kinds (2 = advance, 1 = level) and times holds a matching count. A
            // run of level-ups shares one entry, and an advance always has its own entry with
            // count 0.
            List<int> stepKinds = new List<int>();
            List<int> times = new List<int>();
            // Kind of the previous step, 0 before any step; it decides whether a level-up starts a
            // new entry or extends the last one.
            byte lastType = 0;
            while (dummyInfo != null)
            {
                HeroAdvancedDefinition next;
                // Advancing has priority: when CanAdvance allows it, the level branch below is
                // skipped for this pass.
                if (CanAdvance(dummyInfo, out next))
                {
                    if (next == null)
                    {
                        break;
                    }

                    int itemCount = 0;
                    // Cost ids and amounts are paired by index up to the shorter array; missing
                    // arrays make the advance free.
                    if (next.costItems != null && next.costNum != null)
                    {
                        itemCount = Math.Min(next.costItems.Length, next.costNum.Length);
                    }

                    bool enough = true;
                    // Example: stock of 100 for an item, 60 already reserved, and this advance
                    // needs 50; since 100 < 110, the simulation stops here and reserves nothing.
                    for (var i = 0; i < itemCount; i++)
                    {
                        long count = awardDict.GetCount(next.costItems[i]);
                        if (ItemManager.GetItemCount(next.costItems[i]) < count + next.costNum[i])
                        {
                            enough = false;
                            break;
                        }
                    }

                    if (!enough)
                    {
                        break;
                    }

                    // Costs are reserved only after every item has passed, so a failed advance
                    // leaves the totals untouched.
                    for (var i = 0; i < itemCount; i++)
                    {
                        awardDict.AddCount(next.costItems[i], next.costNum[i]);
                    }

                    lastType = 2;
                    stepKinds.Add(2);
                    times.Add(0);
                    successed = true;
                    // Every pass either breaks or raises advanced or level by one, which is what
                    // moves the loop forward.
                    dummyInfo.advanced++;
                    continue;
                }

                bool unused;
                // The cap is read from the simulated copy, so it can change after an advance.
                uint maxLevel = HeroUtil.GetHeroMaxLevel(dummyInfo, out unused);
                if (dummyInfo.level >= maxLevel)
                {
                    break;
                }

                bool levelEnough = false;
                // The definition of the next level carries its cost; without one the simulation
                // ends.
                var def = HeroUpgradeDefined.GetInstance().GetHeroLevelDefinition(dummyInfo.level + 1);
                if (def != null)
                {
                    // Item 6 pays def.exp, and key 1 tallies def.needGold, which is checked
                    // against UserManager.gold rather than item stock; both must fit on top of
                    // what earlier steps reserved.
                    long itemCount = awardDict.GetCount(6u);
                    long userGold = awardDict.GetCount(1u);

                    if (ItemManager.GetItemCount(6u) >= itemCount + def.exp &&
                        UserManager.gold >= userGold + def.needGold)
                    {
                        levelEnough = true;
                        awardDict.AddCount(6u, def.exp);
                        awardDict.AddCount(1u, def.needGold);
                    }
                }

                if (!levelEnough)
                {
                    break;
                }

                // Consecutive level-ups are merged. Example: level, level, advance, level gives
                // stepKinds [1,2,1] and times [2,0,1].
                if (lastType != 1)
                {
                    stepKinds.Add(1);
                    times.Add(1);
                }
                else
                {
                    times[times.Count - 1]++;
                }

                lastType = 1;
                successed = true;
                dummyInfo.level++;
            }

            // dummyInfo is the furthest reachable state, and the cost list is built from the
            // dictionary values.
            return new OneClickLevelUpData<HeroInfo>(successed, dummyInfo, new List<AwardInfoDefinition>(awardDict.Values), stepKinds, times);
        }

        /// <summary>
        /// The requirements come from the current stage's definition (advanceLevel and needRank),
        /// while next is the following stage's definition, which must exist. next is set whenever
        /// the current stage has a definition, even when false is returned. A null or inactive hero
        /// never advances.
        /// </summary>
        public static bool CanAdvance(HeroInfo heroInfo, out HeroAdvancedDefinition next)
        {
            next = null;
            if (heroInfo == null || !heroInfo.isActive)
            {
                return false;
            }

            var advancedDefinition = HeroUpgradeDefined.GetInstance().GetAdvancedDefinition(heroInfo.unitId, heroInfo.advanced);
            if (advancedDefinition != null)
            {
                next = HeroUpgradeDefined.GetInstance().GetAdvancedDefinition(heroInfo.unitId, (byte)(heroInfo.advanced + 1));
                if (next != null && advancedDefinition.advanceLevel <= heroInfo.level 
                    && advancedDefinition.needRank <= heroInfo.rank)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 根据服务器下发值，显示英雄属性
        /// </summary>
        public static void GetHeroProDesByServerParam(List<UILabel> nameList, List<UILabel> valueList, UnitParam param, string[] heroShow, DoubleTable fixedAttr)
        {
            // Without a list of attributes to show, nothing happens and fixedAttr is left as it
            // is.
            if (heroShow != null)
            {
                var attributeDict = CreateFixedAttributeByServerParam(fixedAttr, param);
                HeroUtil.GetHeroProDes(nameList, valueList, heroShow, attributeDict);
            }
        }

        /// <summary>
        /// 生成真实伙伴属性
        /// </summary>
        public static DoubleTable CreateFixedAttributeByServerParam(DoubleTable fixedAttr, UnitParam unitParam)
        {
            // fixedAttr is modified in place and the same instance is returned.
            SetFixedAttributeByServerParam(fixedAttr, unitParam);
            return fixedAttr;
        }

        /// <summary>
        /// 设置真实伙伴属性
        /// </summary>
        public static void SetFixedAttributeByServerParam(DoubleTable fixedAttr, UnitParam unitParam, bool isFight = false)
        {
            // The _incTotalMap field taken from UnitAttributeUtil is cleared and refilled from
            // fixedAttr before CalculateIncTotalAttribute is invoked at the end. Only attributes
            // whose definition has a baseType go in, with their values as they stand before the
            // steps below change fixedAttr.
            var _incTotalMap  = typeof(UnitAttributeUtil).GetStaticNoPublicField("_incTotalMap") as Dictionary<Dalnoro.Defined.AttributeDefinition, double>;
            _incTotalMap.Clear();
            foreach(var key in fixedAttr.source.Keys)
            {
                AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(key);
                if (def != null && !string.IsNullOrEmpty(def.baseType))
                {
                    _incTotalMap.Add(def, fixedAttr.GetValue(key));
                }
            }

            // Runs in both modes, before any additions.
            Hotfix.HotUnitAttributeUtil.AntiCalaPetAttr(fixedAttr, unitParam);
            
            // Fight mode, used by GetOtherHeroPowerByServerAttr, skips the equipment and
            // open-skill additions.
            if (!isFight)
            {
                AddEquipAdditionalAttrWithFight(fixedAttr, unitParam.unitDef, unitParam.equipList);
                AddAllOpenSkillAttrWithFight(fixedAttr, unitParam);    
            }
            
            // Must come last, after the map above is filled and fixedAttr has been adjusted.
            typeof(UnitAttributeUtil).CallStaticMethod("CalculateIncTotalAttribute", fixedAttr);
        }

        /// <summary>
        /// Delegates by name to UnitAttributeUtil.AddAllOpenSkillAttr, passing false as its last
        /// argument.
        /// </summary>
        private static void AddAllOpenSkillAttrWithFight(DoubleTable fixedAttr, UnitParam unitParam)
        {
            typeof(UnitAttributeUtil).CallStaticMethod("AddAllOpenSkillAttr", fixedAttr, unitParam, false);
        }

        /// <summary>
        /// Adds each equipment's artifact attributes to fixedAttr, keeping only those whose type or
        /// baseType passes AttributeName.isNotFightArtifact. A null list adds nothing.
        /// </summary>
        private static void AddEquipAdditionalAttrWithFight(DoubleTable fixedAttr, UnitDefinition unitDef,
            List<EquipInfo> equipList)
        {
            if (equipList == null)
            {
                return;
            }

            Dictionary<uint, int> suitDefs = new Dictionary<uint, int>();
            for (int i = 0; i < equipList.Count; i++)
            {
                uint suitId = equipList[i].definition.suitId;
                if (suitId != 0)
                {
                    if (suitDefs.ContainsKey(suitId))
                    {
                        suitDefs[suitId] += 1;
                    }
                    else
                    {
                        suitDefs[suitId] = 1;
                    }
                }

                EquipArtifactDefinition artifactDef = equipList[i].artifactDef;
                // Camp bonuses apply only when the artifact's campId equals the unit's camp;
                // campType and campBase are paired by index up to the shorter array.
                if (unitDef != null && artifactDef != null)
                {
                    if (unitDef.camp == artifactDef.campId)
                    {
                        var length = Mathf.Min(artifactDef.campType == null ? 0 : artifactDef.campType.Length,
                            artifactDef.campBase == null ? 0 : artifactDef.campBase.Length);
                        for (var j = 0; j < length; j++)
                        {
                            AttributeDefinition attributeDef = AttributeDefined.GetInstance()
                                .GetAttributeDefinition(artifactDef.campType[j]);
                            if (attributeDef != null)
                            {
                                if (AttributeName.isNotFightArtifact(attributeDef.type)
                                    || AttributeName.isNotFightArtifact(attributeDef.baseType))
                                {
                                    typeof(UnitAttributeUtil).CallStaticMethod("ParseAddAttributeValue", fixedAttr, attributeDef, artifactDef.campBase[j]);
                                }
                            }
                        }
                    }
                }

                // Base artifact attributes apply whatever the camp, pairing typeList entries with
                // baseList by index.
                if (artifactDef != null && artifactDef.typeList != null)
                {
                    for (var j = 0; j < artifactDef.typeList.Length; j++)
                    {
                        AttributeDefinition attributeDef =
                            AttributeDefined.GetInstance().GetAttributeDefinition(artifactDef.typeList[j]);
                        if (attributeDef != null)
                        {
                            if (AttributeName.isNotFightArtifact(attributeDef.type)
                                || AttributeName.isNotFightArtifact(attributeDef.baseType))
                            {
                                typeof(UnitAttributeUtil).CallStaticMethod("ParseAddAttributeValue", fixedAttr, attributeDef, artifactDef.baseList[j]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the attributes in fight mode, so equipment and open-skill additions are left out,
        /// then turns the table into a power value for the unit's level.
        /// </summary>
        public static int GetOtherHeroPowerByServerAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            SetFixedAttributeByServerParam(fixedAttr, unitParam, true);
            return UnitCalculateUtil.GetFightPower(fixedAttr, unitParam.level, 1, 1);
        }

        /// <summary>
        /// 方便其他移植用
        /// </summary>
        public static string[] MainHeroNewShow = new[] { "atk", "hp", "def", "speed", "critInc", "crit" };

        /// <summary>
        /// 是否满足精灵羁绊额外属性加成条件
        /// </summary>
        public static bool IsCanFaeriesEx(FaeriesAdvancedDefinition def, HeroInfo hero)
        {
            // exType chooses what exParam lists: 1 camps, 2 professions, 3 unit ids; the hero
            // qualifies when any entry matches. exAttr and exAttrValue must be present even though
            // only exParam is read, and any other exType or an empty exParam gives false.
            if (hero == null || def == null
                || def.exType == 0
                || def.exAttrValue == null
                || def.exAttr == null
                || def.exParam == null)
            {
                return false;
            }

            if (def.exType == 1)
            {
                for (int i = 0; i < def.exParam.Length; i++)
                {
                    // Camp and profession come from the hero's definition, while type 3 compares
                    // the hero's own unitId.
                    if (def.exParam[i] == hero.definition.camp)
                    {
                        return true;
                    }
                }

                return false;
            }
            else if (def.exType == 2)
            {
                for (int i = 0; i < def.exParam.Length; i++)
                {
                    if (def.exParam[i] == hero.definition.profession)
                    {
                        return true;
                    }
                }

                return false;
            }
            else if (def.exType == 3)
            {
                for (int i = 0; i < def.exParam.Length; i++)
                {
                    if (def.exParam[i] == hero.unitId)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// 精灵羁绊额外属性加成描述
        /// </summary>
        public static string FaeriesExDes(FaeriesAdvancedDefinition def)
        {
            // Uses the same guard and exType cases as IsCanFaeriesEx: entries become camp,
            // profession or unit names joined by commas, so two camps give "A,B", and an empty
            // exParam or other type gives an empty string.
            if (def == null || def.exType == 0
                || def.exAttrValue == null
                || def.exAttr == null
                || def.exParam == null)
            {
                return string.Empty;
            }

            if (def.exType == 1)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int i = 0; i < def.exParam.Length; i++)
                {
                    // Camp and profession values are cast to byte for the name lookup, while unit
                    // ids are passed unchanged.
                    builder.Append(UnitCamp.GetName((byte)def.exParam[i]));
                    if (i != def.exParam.Length - 1)
                    {
                        builder.Append(",");
                    }
                }

                return builder.ToString();
            }
            else if (def.exType == 2)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int i = 0; i < def.exParam.Length; i++)
                {
                    builder.Append(UnitProfession.GetName((byte)def.exParam[i]));
                    if (i != def.exParam.Length - 1)
                    {
                        builder.Append(",");
                    }
                }

                return builder.ToString();
            }
            else if (def.exType == 3)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int i = 0; i < def.exParam.Length; i++)
                {
                    builder.Append(UnitDefined.GetInstance().GetUnitName(def.exParam[i]));
                    if (i != def.exParam.Length - 1)
                    {
                        builder.Append(",");
                    }
                }

                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 是否满足英雄羁绊额外属性加成条件
        /// </summary>
        public static bool IsCanFetterEx(HeroFetterDefiniton def, UnitDefinition unitDef)
        {
            // Mirrors IsCanFaeriesEx for hero fetter definitions checked against a UnitDefinition;
            // type 3 compares unitDef.id, and exValue and exAttr must be present though only
            // exParams is read.
            if (unitDef == null || def == null
                || def.exType == 0
                || def.exParams == null
                || def.exValue == null
                || def.exAttr == null)
            {
                return false;
            }

            if (def.exType == 1)
            {
                for (int i = 0; i < def.exParams.Length; i++)
                {
                    if (def.exParams[i] == unitDef.camp)
                    {
                        return true;
                    }
                }

                return false;
            }
            else if (def.exType == 2)
            {
                for (int i = 0; i < def.exParams.Length; i++)
                {
                    if (def.exParams[i] == unitDef.profession)
                    {
                        return true;
                    }
                }

                return false;
            }
            else if (def.exType == 3)
            {
                for (int i = 0; i < def.exParams.Length; i++)
                {
                    if (def.exParams[i] == unitDef.id)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }
    }
}
