/*
 * Registers a formation handler for scene and fight-way type 202 in the shared
 * HotFightSettingHandler list, then saves and restores hero and pet formations for that type.
 * Saving parses the handler's current formation, copies it into
 * HotFightSettingHandler.HeroLegendSetting.info, and for heroes asks HeroLegendManager to persist
 * it. Loading walks that stored info and calls InsertUnit only for units that are still usable for
 * the current node. Heroes and pets share the same stored info object, in its list and petList.
 * Private handler state is reached by string name, through ClassPrivateTool.CallPrivateMethod and
 * SetPrivateField.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    public class HeroLegendFightSettingHandler : ModuleFightSettingHandler
    {
        static HeroLegendFightSettingHandler instance;
        /// <summary>
        /// Creates the one instance kept in the static field and registers it, so Release can
        /// remove that same object later; Init and Release are meant to be called as a pair.
        /// </summary>
        public static void Init()
        {
            instance = new HeroLegendFightSettingHandler();
            HotFightSettingHandler.moduleFightSettingHandlers.Add(instance);
        }

        public static void Release()
        {
            HotFightSettingHandler.moduleFightSettingHandlers.Remove(instance);
        }

        #region 英雄阵容

        /// <summary>
        /// Only type 202 is claimed; for any other scene type this handler reports false and does
        /// nothing.
        /// </summary>
        public override bool NeedHandleSaveToServer(int sceneType)
        {
            return sceneType == 202;
        }

        /// <summary>
        /// The handler's private ParseToFightSettingParams is called by name, and its result is
        /// cast with as, so a result of any other type becomes null. A null formation or an empty
        /// list leaves the stored hero list cleared, not unchanged.
        /// </summary>
        public override bool SaveToServer(FightSettingHandler handler, int sceneType)
        {
            FightSettingInfo formation = ClassPrivateTool.CallPrivateMethod(handler, "ParseToFightSettingParams", new object[] { sceneType }) as FightSettingInfo;

            // Clearing before copying makes the stored list match the latest formation exactly,
            // even when that formation is empty.
            HotFightSettingHandler.HeroLegendSetting.info.list.Clear();
            if (formation != null && formation.list != null && formation.list.Count != 0)
            {
                HotFightSettingHandler.HeroLegendSetting.info.list.AddRange(formation.list);
            }

            // A uid of 0 marks the slot that LoadFromServer fills with the node's helper hero. A
            // formation containing it is saved under HeroLegendManager.SpFormation; otherwise it
            // is saved under the selected entry's TimeId.
            if (HotFightSettingHandler.HeroLegendSetting.info.list.Find(p => p.uid == 0) != null)
                HeroLegendManager.SaveFightSetting(HeroLegendManager.SpFormation);
            else
                HeroLegendManager.SaveFightSetting(HeroLegendManager.GetSelectData().TimeId);

            // Every path returns false.
            return false;
        }

        public override bool NeedHandleLoadFromServer(FightParam fightParam)
        {
            return fightParam.fightWayType == 202;
        }

        /// <summary>
        /// Each stored entry is classified by uid in a fixed order: a hero known to
        /// HeroLegendManager for the current cycle, then uid 0 for the node's helper hero, then
        /// uids above AddHeroOffset for friend assist heroes, and finally any other uid as a
        /// regular hero from HeroManager. Each match is inserted at its saved cellIndex.
        /// </summary>
        public override void LoadFromServer(FightSettingHandler handler, FightParam fightParam)
        {
            // Field names are matched as strings, so they must stay equal to the private field
            // names of FightSettingHandler. They are written before any InsertUnit call in this
            // method.
            handler.SetPrivateField("_limitNum", fightParam.limitNum);
            handler.SetPrivateField("_limitPosition", fightParam.limitPosition);
            handler.SetPrivateField("_maxNum", fightParam.maxNum);

            bool isCurCycle = HeroLegendManager.IsCurCycle(HeroLegendManager.GetSelectData().TimeId);
            // The node definition comes from fightParam.emptyHotObject under the key "HeroLegend".
            // The direct cast throws if another type is stored there.
            HeroLegendLevelNodeDefintion nodeDef = (HeroLegendLevelNodeDefintion)fightParam.emptyHotObject["HeroLegend"];
            List<HeroInfo> avaliableHeroList = HeroLegendManager.GetAllCanFightHero(nodeDef);
            // Records whether the helper hero has been placed, so the fallback after the loop does
            // not add it a second time.
            bool isAddDeadHero = false;
            if (HotFightSettingHandler.HeroLegendSetting.info != null)
            {
                for (int i = 0; i < HotFightSettingHandler.HeroLegendSetting.info.list.Count; i++)
                {
                    uint uid = HotFightSettingHandler.HeroLegendSetting.info.list[i].uid;
                    HeroPathHeroInfo heroPathInfo = HeroLegendManager.GetHeroInfo(uid, isCurCycle);
                    if (heroPathInfo != null)
                    {
                        // A hero known to HeroLegendManager is inserted only if this node's list
                        // of heroes allowed to fight contains it.
                        if (avaliableHeroList.Contains(heroPathInfo.info))
                        {
                            int cellIndex = HotFightSettingHandler.HeroLegendSetting.info.list[i].cellIndex;
                            handler.InsertUnit(202, cellIndex, heroPathInfo.info);
                        }
                    }
                    else if (uid == 0 && nodeDef.delpHero != 0)
                    {
                        // Reached for uid 0 when the node has a helper hero. That hero is placed
                        // at the saved cell only if GetMonsterHero returns it and GetAddHeroIsLive
                        // reports it alive.
                        int cellIndex = HotFightSettingHandler.HeroLegendSetting.info.list[i].cellIndex;
                        var h = HeroLegendManager.GetMonsterHero(nodeDef.delpHero);
                        bool delpAlive = HeroLegendManager.GetAddHeroIsLive(nodeDef, HeroLegendManager.GetSelectData());
                        if (h != null && delpAlive)
                        {
                            isAddDeadHero = true;
                            handler.InsertUnit(202, cellIndex, h);
                        }
                    }
                    else if (uid > HeroLegendManager.AddHeroOffset)
                    {
                        // The assist hero must still be in friendHeroInfo, and its owner's roleId
                        // must not be in usedFirend; otherwise the slot stays empty.
                        FriendHero assistHero = HeroLegendManager.helpHeroData.friendHeroInfo.Find(p => p.heroInfo.uid == uid);
                        if (assistHero != null && !HeroLegendManager.helpHeroData.usedFirend.Contains(assistHero.roleId))
                        {
                            int cellIndex = HotFightSettingHandler.HeroLegendSetting.info.list[i].cellIndex;
                            handler.InsertUnit(202, cellIndex, assistHero.heroInfo);
                        }
                    }
                    else
                    {
                        // Any remaining uid is looked up as a regular hero and is kept only if it
                        // is available for this node.
                        var h = HeroManager.GetInfoByUid(uid);
                        if (avaliableHeroList.Contains(h))
                        {
                            int cellIndex = HotFightSettingHandler.HeroLegendSetting.info.list[i].cellIndex;
                            handler.InsertUnit(202, cellIndex, h);
                        }

                    }
                }

                // If the node's helper hero is alive but the saved formation did not place it, the
                // helper hero is forced in. It takes the cell of heroList[0], which is removed, or
                // cell 1 when heroList is empty. For example, if heroList[0] sits at cell 3, the
                // helper hero replaces it at cell 3.
                if (nodeDef.delpHero != 0 && !isAddDeadHero && HeroLegendManager.GetAddHeroIsLive(nodeDef, HeroLegendManager.GetSelectData()))
                {
                    int cellIndex = 1;
                    if (handler.heroList.Count > 0)
                    {
                        cellIndex = handler.heroList[0].cellIndex;
                        handler.heroList.RemoveAt(0);
                    }
                    var addHero = HeroLegendManager.GetMonsterHero(nodeDef.delpHero);
                    if (addHero != null)
                    {
                        isAddDeadHero = true;
                        handler.InsertUnit(202, cellIndex, addHero);
                    }
                }

            }
        }
        #endregion

        #region 宠物阵容
        public override bool NeedHandleSaveToPetServer(int sceneType)
        {
            return sceneType == 202;
        }

        /// <summary>
        /// Only the first pet slot is compared. Its previous uid is remembered before clearing. The
        /// tip is shown when the new first pet differs, or when the new formation has no pets but
        /// one was stored. Example: stored 12 and new 12 gives no tip; stored 12 and new empty
        /// shows the tip.
        /// </summary>
        public override bool SavePetToServer(PetFightSettingHandler handler, int sceneType)
        {
            handler.petCacheDict.Clear();
            bool hasTip = false;

            FightSettingInfo petFormation = ClassPrivateTool.CallPrivateMethod(handler, "ParseToFightSettingParams", new object[] { sceneType }) as FightSettingInfo;

            uint  CachedPet = 0;
            if (HotFightSettingHandler.HeroLegendSetting.info.petList.Count > 0) { CachedPet = HotFightSettingHandler.HeroLegendSetting.info.petList[0].uid; }
            // The stored pet list is emptied before copying. A null formation therefore leaves no
            // pets stored and shows no tip, even if a pet was stored before.
            HotFightSettingHandler.HeroLegendSetting.info.petList.Clear();

            if (petFormation != null)
            {
                if (petFormation.petList == null || petFormation.petList.Count == 0)
                {
                    if (CachedPet != 0) { hasTip = true; }
                }
                else
                {
                    if (CachedPet != petFormation.petList[0].uid) { hasTip = true; }
                    HotFightSettingHandler.HeroLegendSetting.info.petList.AddRange(petFormation.petList);
                }
            }
            if (hasTip)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"), 1f);
            }
            // OnPetSaveLoad is raised after every save, whether or not the pet changed.
            if (HotPetFightSettingHandler.OnPetSaveLoad != null) { HotPetFightSettingHandler.OnPetSaveLoad(); }
            return false;
        }

        public override bool NeedHandleLoadPetFromServer(FightParam fightParam)
        {
            return fightParam.fightWayType == 202;
        }

        /// <summary>
        /// Restores at most one pet. The loop returns after the first insert, and break ends it
        /// without inserting when the current entry has uid 0, is unknown to PetNewManager, or has
        /// a nonzero mainPetId. Later entries are not tried after such a break.
        /// </summary>
        public override void LoadPetFromServer(PetFightSettingHandler handler, FightParam fightParam)
        {
            handler.Clear();
            handler.SetPrivateField("_maxNum", fightParam.maxNum);
            if (HotFightSettingHandler.HeroLegendSetting.info != null)
            {
                for (int i = 0; i < HotFightSettingHandler.HeroLegendSetting.info.petList.Count; i++)
                {
                    uint uid = HotFightSettingHandler.HeroLegendSetting.info.petList[i].uid;
                    if (uid == 0) { break; }
                    PetNewInfo info = PetNewManager.GetPetInfoByUid(uid);
                    if (info == null || info.mainPetId != 0) { break; }

                    // The inserted PetInfo is new and carries only the uid.
                    PetInfo result = new PetInfo();
                    result.uid = uid;
                    handler.InsertUnit(202, HotFightSettingHandler.HeroLegendSetting.info.petList[i].cellIndex, result);
                    return;
                }
            }
        }

        #endregion
    }

}
