/*
 * Replaces the pet fight-setting panel's setup, its save button and its enable/disable hooks. Init
 * stores the FightParam on the panel and loads the saved pet line-up from the server. It then
 * picks the candidate pets by fight way type and picks a background scene. Each PetNewInfo is
 * wrapped in a PetInfo for the list sub-panel. OnEnable keeps the live panel in the static _panel
 * and subscribes to FairArenaManager.OnFormationSave, and OnDisable clears it and unsubscribes, so
 * OnFormationSave reaches only an enabled panel. Saving goes through
 * petFightSettingHandler.SaveToServer, and this code closes the panel itself only when that call
 * returns false or when nothing is saved.
 */
using System;
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.App.Fight;
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Arena;
using Dalnoro.App.FairArena;
using Dalnoro.App.Pet;
using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.PetFightSettingPanel))]
    public class HotPetFightSettingPanel
    {
        /// <summary>
        /// Set while the panel is enabled and null otherwise; OnFormationSave uses it to find the
        /// panel to notify.
        /// </summary>
        static Dalnoro.Module.PetFightSettingPanel _panel;
        static wxb.Hotfix __Hotfix_Init;
        /// <summary>
        /// Handles to the original OnEnable and OnDisable, which the replacements below invoke so
        /// the original behaviour still runs next to the added subscription.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        //========================================================================

        #region Init
        #endregion
        [ReplaceFunction]
        static void Init(Dalnoro.Module.PetFightSettingPanel panel, object obj = null, bool isResume = false)
        {
            // The FightParam is written back onto the panel first so later handlers such as
            // OnSaveButtonClick can read it through _fightParam.
            FightParam fightParam = obj as FightParam;
            panel.SetPrivateField("_fightParam", fightParam);
            (panel.GetPrivateField("_closeButton") as GameObject).SetActive(true);
            // Loading the line-up must come before Sort, which asks ContainsPet which pets are
            // already deployed.
            FightManager.petFightSettingHandler.LoadFromServer(fightParam);

            (panel.GetPrivateField("_petSubPanel") as Dalnoro.Module.PetSubPanel).Init(fightParam);

            var listPanel = panel.GetPrivateField("_petListPanel") as PetFightSettingListSubPanel;
            List<PetInfo> pets = new List<PetInfo>();

            List<PetNewInfo> petNewList = null;

            // Silver-bullet fair and extra fights use the fair arena's own pets, the time-limit
            // boss uses a single activity hero, and every other mode uses the normal fight list.
            if (fightParam.fightWayType == (int)FightWayType.Type_SilverBullet_Fair ||
                fightParam.fightWayType == (int)FightWayType.Type_SilverBullet_Extra)
            {
                // Sort rewrites the list it is given, so this reorders FairArenaManager.petList
                // itself, not a copy.
                petNewList = FairArenaManager.petList;
                Sort(petNewList);
            }
            else if (fightParam.fightWayType == (int)FightWayType.Type_ActivityTimeLimitBoss)
            {
                petNewList = new List<PetNewInfo>();
                var activity = fightParam.extraInfo as ActivityInfo;
                PetNewInfo hero;
                // This branch always yields a one-item list holding the hero returned for this
                // activity id, and it is not sorted.
                HotfixActivityManager.activityTimeLimitBossHandler.GetHeroList(activity.id, out hero);
                petNewList.Add(hero);
            }
            else
            {
                petNewList = PetNewManager.GetFightList();
                Sort(petNewList);
            }

            Transform tip = (panel as IGameHotFixItemInterface).transform.Find("NoGrownPetRemind");

            UIDynamicLoader dynamicLoader = (panel as IGameHotFixItemInterface).transform.GetComponent<UIDynamicLoader>();
            if (dynamicLoader == null)
            {
                dynamicLoader = (panel as IGameHotFixItemInterface).transform.AddComponent<UIDynamicLoader>();
            }

            // An existing sceneDef is kept; otherwise it comes from the level's section bgPreview,
            // or is random when there is no level. The choice is stored on fightParam, so later
            // reads of it see the same scene.
            if (fightParam.sceneDef == null)
            {
                if (fightParam.levelDefinition != null)
                {
                    SectionDefinition sectionDefinition = DuplicateDefined.GetInstance().GetSectionDefinition(fightParam.levelDefinition.sectionId);
                    fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDefinition.bgPreview);
                    dynamicLoader.Init("Dynamic/Bg", fightParam.sceneDef.bgPanelId, true);
                }
                else
                {
                    fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    dynamicLoader.Init("Dynamic/Bg", fightParam.sceneDef.bgPanelId, true);
                }
            }
            else
            {
                dynamicLoader.Init("Dynamic/Bg", fightParam.sceneDef.bgPanelId, true);
            }

            // A non-empty list fills and shows the list panel and hides the optional
            // NoGrownPetRemind tip; a null or empty list does the reverse.
            if (petNewList != null && petNewList.Count > 0)
            {
                listPanel.gameObject.SetActive(true);
                if (tip != null)
                {
                    tip.gameObject.SetActive(false);
                }

                for (int i = 0; i < petNewList.Count; i++)
                {
                    PetNewInfo newPet = petNewList[i];
                    PetInfo petInfo = new PetInfo();
                    petInfo.uid = newPet.uid;
                    petInfo.petId = newPet.petId;
                    petInfo.cellIndex = newPet.cellIndex;
                    petInfo.level = newPet.level;
                    if (petInfo.emptyHotObject == null)
                    {
                        petInfo.emptyHotObject = new Dictionary<string, object>();
                    }
                    // The source PetNewInfo is stashed under "PetNewInfo" so HotPetPositionItem
                    // can read isActivityFixed and skip a lookup by uid.
                    petInfo.emptyHotObject["PetNewInfo"] = newPet;
                    pets.Add(petInfo);
                }
                listPanel.Init(pets);
            }
            else
            {
                listPanel.gameObject.SetActive(false);
                if (tip != null)
                {
                    tip.gameObject.SetActive(true);
                }
            }

            // Fight power is recomputed only after the line-up and the list are both in place.
            panel.CallPrivateMethod("UpdateFightPower");
        }

        /// <summary>
        /// Reorders the list in place: pets already in the line-up come first, then idle ones, and
        /// each group is ordered by OnSort3. For example, [A idle, B deployed, C idle] becomes [B,
        /// A, C] when OnSort3 puts A before C. A null list is left untouched.
        /// </summary>
        private static void Sort(List<PetNewInfo> newlist)
        {
            if (newlist == null)
            {
                return;
            }
            List<PetNewInfo> battleList = new List<PetNewInfo>();
            List<PetNewInfo> idleList = new List<PetNewInfo>();
            foreach (var newInfo in newlist)
            {
                if (FightManager.petFightSettingHandler.ContainsPet(newInfo.uid))
                {
                    battleList.Add(newInfo);
                }
                else
                {
                    idleList.Add(newInfo);
                }

            }
            battleList.Sort(PetNewInfo.OnSort3);
            idleList.Sort(PetNewInfo.OnSort3);
            newlist.Clear();
            newlist.AddRange(battleList);
            newlist.AddRange(idleList);
        }

        /// <summary>
        /// 保存阵型
        /// </summary>
        [ReplaceFunction]
        static void OnSaveButtonClick(Dalnoro.Module.PetFightSettingPanel panel, GameObject go)
        {
            var fightParam = panel.GetPrivateField("_fightParam") as FightParam;
            if (fightParam == null)
            {
                return;
            }

            // The hero check applies only when this fight way has no stored formation with
            // entries; then at least one hero must be in the current setting, or a float tip is
            // shown and the save stops.
            FightSettingInfo formation = FightManager.formationHandler.GetFormation(fightParam.fightWayType);

            if (formation == null || formation.list == null || formation.list.Count <= 0)
            {
                if (FightManager.fightSetting.GetHeroCount() == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("场上至少要存在一个英雄"));
                    return;
                }
            }
            // The server save runs when the player owns fight pets or the mode brings its own pet
            // list; otherwise the panel simply closes.
            if (PetNewManager.GetFightList().Count > 0 || fightParam.fightWayType == (int)FightWayType.Type_SilverBullet_Fair
                || fightParam.fightWayType == (int)FightWayType.Type_SilverBullet_Extra
                || fightParam.fightWayType == (int)FightWayType.Type_ActivityTimeLimitBoss)
            {
                // A nonzero saveSourceFightType replaces fightWayType as the save key. A false
                // result closes the panel here, and a true result leaves it open.
                if (!FightManager.petFightSettingHandler.SaveToServer(
                    (fightParam.saveSourceFightType != 0 ? fightParam.saveSourceFightType : fightParam.fightWayType)))
                {
                    (panel as IGameHotFixPanelInterface).OnClose(null);
                    UIManager.HideModule("PetFightSettingPanel", true);
                }
            }
            else
            {
                (panel as IGameHotFixPanelInterface).OnClose(null);
                UIManager.HideModule("PetFightSettingPanel", true);
            }
        }
        #region OnEnable

        [ReplaceFunction]
        static void OnEnable(Dalnoro.Module.PetFightSettingPanel source)
        {
            // The panel is recorded before the original OnEnable runs.
            _panel = source;
            __Hotfix_OnEnable.Invoke(source);
            // Paired with the removal in OnDisable, so repeated enables don't stack handlers on
            // the static event.
            FairArenaManager.OnFormationSave += OnFormationSave;
        }
        #endregion

        #region OnDisable

        [ReplaceFunction]
        static void OnDisable(Dalnoro.Module.PetFightSettingPanel source)
        {
            _panel = null;
            __Hotfix_OnDisable.Invoke(source);
            FairArenaManager.OnFormationSave -= OnFormationSave;
        }
        #endregion

        /// <summary>
        /// Forwards a fair-arena formation save to the panel's private OnSaveSuccess with an empty
        /// FightSettingInfo, and does nothing when no panel is enabled.
        /// </summary>
        private static void OnFormationSave()
        {
            if (_panel == null)
            {
                return;
            }

            _panel.CallPrivateMethod("OnSaveSuccess", new FightSettingInfo());
        }
    }
}
