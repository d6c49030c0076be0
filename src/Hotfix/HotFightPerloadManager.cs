/*
 * Extends fight preloading. After the original AddLogInfo, each fighter's faeries model, furniture
 * suit skills and pet skin skills are also queued. Aura effects are gathered separately for
 * members and enemies. SetAuraEffect writes the collected aura ids into each hero's emptyHotObject
 * under "auraEffect", which HotFightHeroMobile.SetAuraEffect reads back. AddBuffEffect also queues
 * an extra effect prefab for buffs of type 49.
 */
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
using System.Collections.Generic;
using Dalnoro.App.Faeries;
using Dalnoro.App.Pet;
using System;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightPerloadManager))]
    class HotFightPerloadManager
    {
        static wxb.Hotfix __Hotfix_AddLogInfo;
        static wxb.Hotfix __Hotfix_AddBuffEffect_1;

        [wxb.ReplaceFunction]
        public static void AddLogInfo(FightLogInfo logInfo)
        {
            __Hotfix_AddLogInfo.Invoke(null, logInfo);
            if (logInfo != null)
            {
                var mHeroList = new List<HeroInfo>();
                var eHeroList = new List<HeroInfo>();
                // Fighters are split by isMember so auras are collected separately for each side.
                for (int i = 0; i < logInfo.fightUnitList.Count; i++)
                {
                    var unitInfo = logInfo.fightUnitList[i];
                    if (unitInfo.isMember)
                    {
                        mHeroList.Add(unitInfo.heroInfo);
                    }
                    else
                    {
                        eHeroList.Add(unitInfo.heroInfo);
                    }
                    AddFaeries(unitInfo.heroInfo);
                    AddFurnitureSuitSkill(unitInfo.heroInfo);
                }
                for (int i = 0; i < logInfo.fightPetList.Count; i++)
                {
                    AddPetSkinSkill(logInfo.fightPetList[i].petInfo);
                }
                SetAuraEffect(mHeroList);
                SetAuraEffect(eHeroList);
            }
        }

        static void AddFurnitureSuitSkill(HeroInfo heroInfo)
        {
            object suitSkillValue;
            if (heroInfo != null && heroInfo.emptyHotObject != null && heroInfo.emptyHotObject.TryGetValue("furniture_suit_skill", out suitSkillValue))
            {
                // The value must be a List<uint>, or it is ignored. Zero ids are skipped, and each
                // other id is queued with skin 0 and a false third argument.
                if (suitSkillValue is List<uint>)
                {
                    var suitSkillIds = suitSkillValue as List<uint>;
                    foreach (var item in suitSkillIds)
                    {
                        if (item != 0)
                        {
                            FightPerloadManager.AddSkillEffect(item, 0, false);
                        }
                    }
                }
            }
        }

        static void AddPetSkinSkill(PetInfo petInfo)
        {
            if (petInfo != null)
            {
                var skinId = petInfo.showId;
                // Only a non-zero showId counts as a skin. Each skill is looked up with that skin,
                // and only definitions returned with a non-zero skinId are queued with a true
                // third argument.
                if (petInfo.skillList != null && skinId != 0)
                {
                    for (int i = 0; i < petInfo.skillList.Count; i++)
                    {
                        var skillDef = SkillDefined.GetInstance().GetSkillDefinition(petInfo.skillList[i].skillId, skinId);
                        if (skillDef != null && skillDef.skinId != 0)
                        {
                            FightPerloadManager.AddSkillEffect(skillDef.id, skillDef.skinId, true);
                        }
                    }
                }
            }
        }

        static void AddFaeries(HeroInfo heroInfo)
        {
            if (heroInfo != null)
            {
                uint faeriesId = FaeriesManager.GetOtherHeroFaeriesId(heroInfo);
                // A non-zero id with a known definition queues the model prefab from the "Unit"
                // group plus effect 5, the resId that ClearFaeries later plays.
                if (faeriesId != 0)
                {
                    var faeriesDef = FaeriesDefined.GetInstance().GetFaeriesDef(faeriesId);
                    if (faeriesDef != null)
                    {
                        FightPerloadManager.AddPrefab("Unit", faeriesDef.model);
                        PreloadManager.AddEffect("Effect", 5, -1);
                    }
                }
            }
        }

        static void SetAuraEffect(List<HeroInfo> list)
        {
            // Each aura entry's "fightEffect" value is parsed to an id, and empty values, zero ids
            // and duplicates are dropped. For example, "7", "7" and "0" leave the single id 7.
            var auraList = FightSettingAuraItem.GetNum(list);
            if (auraList != null && auraList.Count > 0)
            {
                var auraEffectList = new List<uint>();
                for (int i = 0; i < auraList.Count; i++)
                {
                    string result;
                    if (auraList[i].passHotData.TryGetValue("fightEffect", out result) && !string.IsNullOrEmpty(result))
                    {
                        var auraId = result.ToUInt32();
                        if (auraId != 0 && !auraEffectList.Contains(auraId))
                        {
                            auraEffectList.Add(auraId);
                        }
                    }
                }
                if (auraEffectList.Count > 0)
                {
                    for (int i = 0; i < auraEffectList.Count; i++)
                    {
                        FightPerloadManager.AddEffectPrefab("Effect", auraEffectList[i]);
                    }
                    // Every hero on the side shares the same list instance under "auraEffect",
                    // with emptyHotObject created when missing. A side with no valid ids leaves
                    // its heroes untouched.
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].emptyHotObject == null)
                        {
                            list[i].emptyHotObject = new System.Collections.Generic.Dictionary<string, object>();
                        }
                        list[i].emptyHotObject["auraEffect"] = auraEffectList;
                    }
                }
            }
        }

        /// <summary>
        /// Bound by name to the __Hotfix_AddBuffEffect_1 handle, so it replaces the AddBuffEffect
        /// variant that takes a BuffDefinition and runs that original first.
        /// </summary>
        [wxb.ReplaceFunction("__Hotfix_AddBuffEffect_1")]
        static void AddBuffEffect(BuffDefinition buffDef)
        {
            __Hotfix_AddBuffEffect_1.Invoke(null, buffDef);
            if (buffDef != null)
            {
                if (buffDef.type == 49)  //内丹石-shows
                {
                    FightPerloadManager.AddEffectPrefab("Effect", 122300);
                }
            }
        }

    }
}
