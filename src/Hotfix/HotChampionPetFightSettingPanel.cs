/*
 * Replaces the champion pet fight-setting panel's setup and its enable and disable hooks, reaching
 * the panel's private fields, methods and handlers by name through ClassPrivateTool. Init fills
 * the pet list from the fight list and puts pets already in the champion handler's temporary team
 * first, or shows the no-pet reminder when there are no pets. OnEnable runs the original enable
 * handle and then attaches the panel's own private handlers to the save button, formation saving,
 * list selection and model dragging. OnDisable runs the original disable handle and detaches the
 * same handlers. Handlers added in OnEnable stay attached, including to the shared formation
 * handler, until OnDisable removes them.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Pet;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ChampionPetFightSettingPanel))]
    internal class HotChampionPetFightSettingPanel
    {
        private static wxb.Hotfix __Hotfix_Init;
        /// <summary>
        /// Handles to the original OnEnable and OnDisable. The replacements call these before doing
        /// their own wiring.
        /// </summary>
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        #region PublicFunction
        /// <summary>
        /// Rebuilds the panel in a fixed order: load the fight-setting background, initialise the
        /// pet sub-panel, order and show the pets, and finally recompute fight power through the
        /// private UpdateFightPower.
        /// </summary>
        [ReplaceFunction]
        public static void Init(ChampionPetFightSettingPanel source, object obj, bool isResume)
        {
            // The private fields are read by name. A renamed field yields null here and fails with
            // a null reference where it is first used below.
            UIDynamicLoader _bgLoader = (UIDynamicLoader)ClassPrivateTool.GetPrivateField(source, "_bgLoader", null);
            ChampionPetSubPanel _petSubPanel = (ChampionPetSubPanel)ClassPrivateTool.GetPrivateField(source, "_petSubPanel", null);
            GameObject _noGrownPetRemind = (GameObject)ClassPrivateTool.GetPrivateField(source, "_noGrownPetRemind", null);
            ChampionPetFightSettingListSubPanel _petListPanel = (ChampionPetFightSettingListSubPanel)ClassPrivateTool.GetPrivateField(source, "_petListPanel", null);
            _bgLoader.Init("Dynamic/Bg", DynamicBgFixedId.FightSetting, true, null);
            _petSubPanel.Init();
            List<PetNewInfo> fightList = PetNewManager.GetFightList();
            // OnSort3 sets the base order, and the split below keeps that order within each group.
            fightList.Sort(PetNewInfo.OnSort3);
            List<PetInfo> petList = new List<PetInfo>();
            List<PetInfo> otherPets = new List<PetInfo>();
            // Membership is tested with List.IndexOf on the PetInfo returned for each entry.
            // Example: with a fight list A, B, C and only C in tempPetInfo, the result is C, A, B.
            for (int i = 0; i < fightList.Count; i++)
            {
                PetNewInfo petNewInfo = fightList[i];
                PetInfo petInfoByPetNewInfo = HotChampionHandler.GetPetInfoByPetNewInfo(petNewInfo);
                if (ArenaManager.championHandler.tempPetInfo.IndexOf(petInfoByPetNewInfo) != -1)
                {
                    petList.Add(petInfoByPetNewInfo);
                }
                else
                {
                    otherPets.Add(petInfoByPetNewInfo);
                }
            }
            petList.AddRange(otherPets);
            // petList is never null at this point, so only its count decides whether the list or
            // the reminder is shown.
            if (petList != null && petList.Count > 0)
            {
                _noGrownPetRemind.SetActive(false);
                _petListPanel.gameObject.SetActive(true);
                _petListPanel.Init(petList);
            }
            else
            {
                _noGrownPetRemind.SetActive(true);
                _petListPanel.gameObject.SetActive(false);
            }
            // Runs after both sub-panels and the list have been initialised.
            ClassPrivateTool.CallPrivateMethod(source, "UpdateFightPower");
        }
        /// <summary>
        /// Comparison that sorts nulls last and places pets found in tempPetInfo ahead of the
        /// others. Pets with the same membership compare as equal. Example: X in the team and Y not
        /// gives -1, so X comes first.
        /// </summary>
        private static int OnPetListSort(PetInfo itemX, PetInfo itemY)
        {
            if (itemX == null)
            {
                return 1;
            }
            if (itemY == null)
            {
                return -1;
            }
            bool isXInTeam = ArenaManager.championHandler.tempPetInfo.IndexOf(itemX) != -1;
            bool isYInTeam = ArenaManager.championHandler.tempPetInfo.IndexOf(itemY) != -1;
            if (isXInTeam && !isYInTeam)
            {
                return -1;
            }
            if (!isXInTeam && isYInTeam)
            {
                return 1;
            }
            return 0;
        }
        [ReplaceFunction]
        public static void OnEnable(ChampionPetFightSettingPanel source)
        {
            // The original enable runs first, and the private handlers are attached after it.
            __Hotfix_OnEnable.Invoke(source);
            ChampionPetFightSettingListSubPanel _petListPanel = (ChampionPetFightSettingListSubPanel)ClassPrivateTool.GetPrivateField(source, "_petListPanel", null);
            ChampionPetSubPanel _petSubPanel = (ChampionPetSubPanel)ClassPrivateTool.GetPrivateField(source, "_petSubPanel", null);
            GameObject _saveButton = (GameObject)ClassPrivateTool.GetPrivateField(source, "_saveButton", null);
            // Each delegate is built for the named private method and bound to this panel
            // instance. Delegates with the same target and method compare equal, which is what
            // lets OnDisable remove exactly what OnEnable added.
            UIEventListener.VoidDelegate OnSaveButtonClick = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "OnSaveButtonClick", source.GetType(), source) as UIEventListener.VoidDelegate;
            Action<FightSettingInfo> OnSaveSuccess = ClassPrivateTool.GetDelegate(typeof(Action<FightSettingInfo>), "OnSaveSuccess", source.GetType(), source) as Action<FightSettingInfo>;
            Action<PetInfo> PetListPanel_OnItemSelect = ClassPrivateTool.GetDelegate(typeof(Action<PetInfo>), "PetListPanel_OnItemSelect", source.GetType(), source) as Action<PetInfo>;
            Func<PetInfo, bool, bool> PetListPanel_OnItemSelecting = ClassPrivateTool.GetDelegate(typeof(Func<PetInfo, bool, bool>), "PetListPanel_OnItemSelecting", source.GetType(), source) as Func<PetInfo, bool, bool>;
            Action<PetPositionItem> PetSubPanel_OnDragModelOut = ClassPrivateTool.GetDelegate(typeof(Action<PetPositionItem>), "PetSubPanel_OnDragModelOut", source.GetType(), source) as Action<PetPositionItem>;
            Func<object, object, int> OnDragReplacing = ClassPrivateTool.GetDelegate(typeof(Func<object, object, int>), "OnDragReplacing", source.GetType(), source) as Func<object, object, int>;

            UIEventListener.Get(_saveButton).onClick += OnSaveButtonClick;
            FightManager.formationHandler.OnFormationSave += OnSaveSuccess;
            _petListPanel.OnItemSelected += PetListPanel_OnItemSelect;
            _petListPanel.OnItemSelecting += PetListPanel_OnItemSelecting;
            _petSubPanel.petSubPanel.OnDragModelOut += PetSubPanel_OnDragModelOut;
            // OnDragReplacing is combined by hand instead of with +=. When several Func targets
            // are attached, invoking it returns only the last target's result.
            _petSubPanel.petSubPanel.OnDragReplacing = (Func<object, object, int>)Delegate.Combine((Func<object, object, int>)_petSubPanel.petSubPanel.OnDragReplacing, OnDragReplacing);
        }
        [ReplaceFunction]
        public static void OnDisable(ChampionPetFightSettingPanel source)
        {
            // Runs the original disable first, then rebuilds the same bound delegates so they can
            // be detached.
            __Hotfix_OnDisable.Invoke(source);
            ChampionPetFightSettingListSubPanel _petListPanel = (ChampionPetFightSettingListSubPanel)ClassPrivateTool.GetPrivateField(source, "_petListPanel", null);
            ChampionPetSubPanel _petSubPanel = (ChampionPetSubPanel)ClassPrivateTool.GetPrivateField(source, "_petSubPanel", null);
            GameObject _saveButton = (GameObject)ClassPrivateTool.GetPrivateField(source, "_saveButton", null);
            UIEventListener.VoidDelegate OnSaveButtonClick = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "OnSaveButtonClick", source.GetType(), source) as UIEventListener.VoidDelegate;
            Action<FightSettingInfo> OnSaveSuccess = ClassPrivateTool.GetDelegate(typeof(Action<FightSettingInfo>), "OnSaveSuccess", source.GetType(), source) as Action<FightSettingInfo>;
            Action<PetInfo> PetListPanel_OnItemSelect = ClassPrivateTool.GetDelegate(typeof(Action<PetInfo>), "PetListPanel_OnItemSelect", source.GetType(), source) as Action<PetInfo>;
            Func<PetInfo, bool, bool> PetListPanel_OnItemSelecting = ClassPrivateTool.GetDelegate(typeof(Func<PetInfo, bool, bool>), "PetListPanel_OnItemSelecting", source.GetType(), source) as Func<PetInfo, bool, bool>;
            Action<PetPositionItem> PetSubPanel_OnDragModelOut = ClassPrivateTool.GetDelegate(typeof(Action<PetPositionItem>), "PetSubPanel_OnDragModelOut", source.GetType(), source) as Action<PetPositionItem>;
            Func<object, object, int> OnDragReplacing = ClassPrivateTool.GetDelegate(typeof(Func<object, object, int>), "OnDragReplacing", source.GetType(), source) as Func<object, object, int>;

            // Each removal drops only one matching entry. Two passes therefore clear up to two
            // copies of every handler, and a pass with no copy left changes nothing.
            for (int i = 0; i < 2; i++)
            {
                UIEventListener.Get(_saveButton).onClick -= OnSaveButtonClick;
                FightManager.formationHandler.OnFormationSave -= OnSaveSuccess;
                _petListPanel.OnItemSelected -= PetListPanel_OnItemSelect;
                _petListPanel.OnItemSelecting -= PetListPanel_OnItemSelecting;
                _petSubPanel.petSubPanel.OnDragModelOut -= PetSubPanel_OnDragModelOut;
                _petSubPanel.petSubPanel.OnDragReplacing = (Func<object, object, int>)Delegate.Remove((Func<object, object, int>)_petSubPanel.petSubPanel.OnDragReplacing, OnDragReplacing);
            }
        }
        #endregion
    }
}
