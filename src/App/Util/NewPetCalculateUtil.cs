/*
 * Builds a pet's stat table and applies it in three ways: merging it into another table, filling
 * UI label pairs, and tagging formation heroes with the formation's pet. GetPetAttr sums four
 * sources: level-scaled base and growth values, flat bonuses for the current advance phase, skin
 * attributes, and dependent pets' stats scaled by a ratio. AddPetAttr, GetPetProDes and
 * GetDependentsAttr all build on it. GetDependentsAttr calls it with dependents turned off, so a
 * dependent's own dependents never add anything. CalPetPower strips the "Pet" key from every hero
 * before setting it again; ResetPower strips it only from heroes in the formation.
 */
using Qingame.Collections;
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.Util{
    /// <summary>
    /// 宠物属性刷新
    /// </summary>
    public static class NewPetCalculateUtil
    {
        /// <summary>
        /// 宠物属性刷新增加
        /// </summary>
        public static DoubleTable AddPetAttr(PetNewInfo info, DoubleTable table,bool isDependents = true, bool isSkin = true)
        {
            // A null info returns the caller's table untouched, which may itself be null.
            if (info == null)
            {
                return table;
            }
            // Creating the table here lets callers pass null and rely on the return value instead.
            if (table == null)
            {
                table = new DoubleTable();
            }
            // Each pair of the freshly computed stats is passed to table.AddValue, so the caller's
            // existing entries are the target.
            foreach (KeyValuePair<string, double> pair in GetPetAttr(info, isDependents, isSkin).source)
            {
                table.AddValue(pair.Key, pair.Value);
            }
            return table;
        }

        /// <summary>
        /// 获得宠物属性
        /// </summary>
        public static DoubleTable GetPetAttr(PetNewInfo info, bool isDependents = true, bool isSkin = true)
        {
            DoubleTable dic = new DoubleTable();
            if (info == null || info.definition == null)
            {
                return dic;
            }

            // Both dictionaries must exist; without growDic the base stats are skipped entirely,
            // not just their growth.
            if (info.definition.baseDic != null && info.definition.growDic != null)
            {
                foreach (var pair in info.definition.baseDic)
                {
                    double baseValue = pair.Value;
                    // A stat with no growth entry leaves growValue at 0, so only its base value counts.
                    double growValue;
                    info.definition.growDic.TryGetValue(pair.Key, out growValue);
                    // Growth starts counting after level 1: base 100, growth 5 and level 10 give
                    // 100 + 5 * 9 = 145, while level 1 gives just 100.
                    dic.AddValue(pair.Key, baseValue+(growValue*(info.level-1)));
                }
            }

            // Phase bonuses are looked up by petId and the current advance value and added flat,
            // not multiplied by level.
            NewPetAdwanceDefintion  warDefintion = PetUpgradeDefined.GetInstance().GetPetDefinedByIdAndPhase(info.petId, info.advance);
            if (warDefintion != null && warDefintion.growDic != null)
            {
                foreach (var pair in warDefintion.growDic)
                {
                    dic.AddValue(pair.Key, pair.Value);
                }
            }

            if (isSkin)
            {
                PetSkinInfo skinInfo = info.petSkinInfo;
                if (skinInfo != null)
                {
                    PetClothesAttrDefinition attrDef = skinInfo.attrDef;
                    // minLength stays 0 when either array is missing, so no skin stats are added
                    // in that case.
                    int minLength = 0;
                    if (attrDef.attrType != null && attrDef.attrValue != null)
                    {
                        // Mismatched arrays are cut to the shorter one: three types and two values
                        // apply only the first two pairs.
                        minLength = Math.Min(attrDef.attrType.Length, attrDef.attrValue.Length);
                    }
                    for (int i = 0; i < minLength; i++)
                    {
                        dic.AddValue(attrDef.attrType[i], attrDef.attrValue[i]);
                    }
                }
            }

            if (isDependents)
            {
                //关联宠物附加属性
                for (int i = 0; i < info.dependents.Count; i++)
                {
                    foreach (var pair in GetDependentsAttr(info.dependents[i]).source)
                    {
                        dic.AddValue(pair.Key, pair.Value);
                    }
                }
            }

            return dic;
        }

        /// <summary>
        /// 获得宠物配偶附加属性
        /// </summary>
        public static DoubleTable GetDependentsAttr(PetNewDependentsInfo dependentsInfo)
        {
            // A uid of 0 marks an empty dependent slot and contributes nothing.
            if (dependentsInfo == null || dependentsInfo.uid == 0)
            {
                return new DoubleTable();
            }
            var levelDef = dependentsInfo.lvDef;

            if (levelDef == null)
            {
                return new DoubleTable();
            }
            // Passing false for isDependents stops recursion through dependents' dependents;
            // isSkin keeps its default of true, so a dependent's skin stats are included before
            // scaling.
            var dic = GetPetAttr(dependentsInfo.info, false);
            var raito = levelDef.addRaito;
            // Extra dependents stack both ratios: an addRaito of 0.1 plus an extendAddRaito of
            // 0.05 gives 0.15.
            if (dependentsInfo.isExtra)
            {
                raito += levelDef.extendAddRaito;      
            }
            // Keys are copied first so that MultiplyValue can change entries without touching the
            // collection being enumerated.
            List<string> kv = new List<string>();
            foreach (var key in dic.source.Keys)
            {
                kv.Add(key);
            }
            for (int i=0;i<kv.Count;i++)
            {
                dic.MultiplyValue(kv[i], raito);
            }
            return dic;
        }

        /// <summary>
        /// 赋值宠物属性
        /// </summary>
        /// <param name="nameList">属性名列表</param>
        /// <param name="valueList">属性值列表</param>
        /// <param name="r">系数</param>
        public static void GetPetProDes(List<UILabel> nameList, List<UILabel> valueList, PetNewInfo info, float r = 1f, bool isDependents = true, bool isSkin = true)
        {
            if (valueList == null || valueList.Count <= 0)
            {
                return;
            }

            // All value labels are hidden first, so slots left over from a previous pet do not
            // show; name labels are only shown, never hidden, here.
            for (int i = 0; i < valueList.Count; i++)
            {
                valueList[i].gameObject.SetActive(false);
            }

            DoubleTable dic = GetPetAttr(info, isDependents, isSkin);
            int index = 0;
            // Stats fill labels in the enumeration order of dic.source, and any stats beyond the
            // number of value labels are dropped.
            foreach (var pair in dic.source)
            {
                if (valueList.Count <= index)
                {
                    break;
                }
                string name = pair.Key;
                // r scales every displayed value: r = 0.5 turns 145 into 72.5.
                double value = pair.Value * r;
                AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(name);
                if (def != null)
                {
                    // Known attributes are formatted by their definition, and the name label gets
                    // def.typeName.
                    valueList[index].text = AttributeDefined.GetInstance().GetShowValue(def, value);
                    valueList[index].gameObject.SetActive(true);
                    // A shorter name list leaves the remaining values shown without a name.
                    if (nameList != null && index < nameList.Count)
                    {
                        nameList[index].text = def.typeName;
                        nameList[index].gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Unknown attributes are floored to an int, so 72.5 shows as 72, and the name
                    // becomes " ?".
                    valueList[index].text = ((int)Math.Floor(value)).ToString();
                    valueList[index].gameObject.SetActive(true);
                    if (nameList != null && index < nameList.Count)
                    {
                        nameList[index].text = " ?";
                        nameList[index].gameObject.SetActive(true);
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// 计算宠物战力 阵容属性增加
        /// </summary>
        public static void CalPetPower(int type)
        {
            FightSettingInfo fightingInfo = FightManager.formationHandler.GetFormation(type);
            //先清空英雄战力
            var heros = HeroManager.GetList();
            if (heros != null && heros.Count > 0)
            {
                for(int i = 0; i < heros.Count; i++)
                {
                    var hero = heros[i];
                    if(hero != null)
                    {
                        if (hero.passHotData.ContainsKey("Pet"))
                            hero.passHotData.Remove("Pet");
                    }
                }
            }

            //获取宠物战力
            if (fightingInfo != null && (fightingInfo.petList.Count > 0))
            {
                if ((fightingInfo.list!=null) && (fightingInfo.list.Count>0))
                {
                    for(int k=0;k<fightingInfo.list.Count;k++)
                    {
                        var hero = HeroManager.GetInfoByUid(fightingInfo.list[k].uid);
                        if(hero!=null)
                        {
                            // Only the first pet's uid is stored, as a string, on every hero found
                            // in the formation.
                            string petValue = fightingInfo.petList[0].uid.ToString();
                            hero.passHotData["Pet"] = petValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike CalPetPower, this clears only heroes listed in the formation, and only when the
        /// formation has at least one pet.
        /// </summary>
        public static void ResetPower(int type)
        {
            FightSettingInfo fightingInfo = FightManager.formationHandler.GetFormation(type);
            if (fightingInfo != null && (fightingInfo.petList.Count > 0))
            {
                if ((fightingInfo.list != null) && (fightingInfo.list.Count > 0))
                {
                    for (int k = 0; k < fightingInfo.list.Count; k++)
                    {
                        var hero = HeroManager.GetInfoByUid(fightingInfo.list[k].uid);
                        if (hero != null)
                        {
                            hero.passHotData.Remove("Pet");
                        }
                    }
                }
            }
        }
    }
}
