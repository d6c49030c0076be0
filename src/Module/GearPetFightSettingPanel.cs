/*
 * Screen for choosing which pets go into the gear fight formation. The working formation lives in
 * GearManager.tempPetInfo, which both the pet list (GearPetFightSettingListPanel) and the slot
 * strip (GearPetSubPanel) read and write. This panel wires their events together: a list selection
 * fills or empties a slot, and a drag between slots swaps the stored entries. Init fills the list
 * with current formation members first and picks a fight scene for the background. The save button
 * sends the formation through GearManager, and the screen hides once the save is acknowledged.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.User;
using Qingame.Utils;
using System.Collections;
using Dalnoro.App.Gear;

namespace Dalnoro.Module
{
    public class GearPetFightSettingPanel : IGameHotFixPanelInterface
    {
        private GameObject _saveButton;
        private GameObject _closeButton;
        private UILabel _fightPowerLabel;
        private GearPetSubPanel _petSubPanel;
        protected GearPetFightSettingListPanel _petListPanel;
        private GameObject _noGrownPetRemind;
        PrefabMount _prefabMount;
        protected FightParam _fightParam;
        UIDynamicLoader _bgLoader;

        public override void Awake()
        {
            _prefabMount = gameObject.GetComponent<PrefabMount>();
            _closeButton = transform.Find("Title/CloseButton").gameObject;
            _saveButton = gameObject.transform.Find("SaveButton").gameObject;
            _noGrownPetRemind = gameObject.transform.Find("NoGrownPetRemind").gameObject;
            _fightPowerLabel = gameObject.transform.Find("FightPowerLabel").GetComponent<UILabel>();
            _fightPowerLabel.gameObject.SetActive(false);
            // Both child panels are hotfix items created by name; their panel objects are cast
            // back so this class can call them and hook their events in OnEnable.
            HotfixItem item = transform.Find("ChampionPetSubPanel").AddComponent<HotfixItem>();
            item.InitWithHotfixName(nameof(GearPetSubPanel));
            _petSubPanel = item.panel as GearPetSubPanel;
            item = transform.Find("ChampionPetFightSettingListSubPanel").AddComponent<HotfixItem>();
            item.InitWithHotfixName(nameof(GearPetFightSettingListPanel));
            _petListPanel = item.panel as GearPetFightSettingListPanel;

            var itemObject = _prefabMount.GetGameObject("GearPetFightSettingListItem");
            // The loop item component is added only if missing, so reopening the screen does not
            // stack a second one on the shared prefab; its hotfixName is what makes each row run
            // GearPetFightSettingListItem.
            if (itemObject.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
            {
                itemObject.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = nameof(GearPetFightSettingListItem);
            }
            _petListPanel.itemObject = itemObject;
            _bgLoader = transform.AddComponent<UIDynamicLoader>();
        }

        public override void Init(object obj, bool isResume)
        {
            // Starts loading the fixed fight-setting background; it is re-initialised below with
            // the scene's own background once a scene is known.
            _bgLoader.Init("Dynamic/Bg", DynamicBgFixedId.FightSetting);
            _fightParam = obj as FightParam;
            _petSubPanel.Init();
            List<PetNewInfo> infoList = PetNewManager.GetFightList();
            // A null or empty list shows the no-pet reminder and hides the list instead.
            if (infoList != null && infoList.Count > 0)
            {
                _noGrownPetRemind.SetActive(false);
                _petListPanel.gameObject.SetActive(true);
                infoList.Sort(OnPetListSort);
                _petListPanel.Init(infoList);
            }
            else
            {
                _noGrownPetRemind.SetActive(true);
                _petListPanel.gameObject.SetActive(false);
            }
            // If the caller supplies no scene, one is taken from the level's section preview, or
            // chosen at random when there is no level. The result is written back into _fightParam
            // so the same scene travels on with the parameters.
            if (_fightParam.sceneDef == null)
            {
                if (_fightParam.levelDefinition != null)
                {
                    var def = DuplicateDefined.GetInstance().GetSectionDefinition(_fightParam.levelDefinition.sectionId);
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(def.bgPreview);
                    _bgLoader.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
                }
                else
                {
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    _bgLoader.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
                }
            }
            else
            {
                _bgLoader.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
            }
            UpdateFightPower();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_saveButton).onClick += OnSaveButtonClick;
            UIEventListener.Get(_closeButton).onClick += OnClickClose;
            // OnSaveFight is not subscribed here but on each save click.
            FightManager.formationHandler.OnFormationSave += OnSaveSuccess;
            _petListPanel.OnItemSelected += PetListPanel_OnItemSelect;
            _petListPanel.OnItemSelecting += PetListPanel_OnItemSelecting;
            _petSubPanel.OnDragModelOut += PetSubPanel_OnDragModelOut;
            _petSubPanel.OnDragReplacing += OnDragReplacing;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_saveButton).onClick -= OnSaveButtonClick;
            UIEventListener.Get(_closeButton).onClick -= OnClickClose;
            FightManager.formationHandler.OnFormationSave -= OnSaveSuccess;
            _petListPanel.OnItemSelected -= PetListPanel_OnItemSelect;
            _petListPanel.OnItemSelecting -= PetListPanel_OnItemSelecting;
            _petSubPanel.OnDragModelOut -= PetSubPanel_OnDragModelOut;
            _petSubPanel.OnDragReplacing -= OnDragReplacing;
            // Drops a pending save callback if the screen is disabled before GearManager raises
            // OnSaveFight.
            GearManager.OnSaveFight -= OnSaveFight;
        }

        /// <summary>
        /// Mirrors a slot swap into GearManager.tempPetInfo. It must run before the slots exchange
        /// their pets, as GearPetSubPanel.OnItemDrop does. For source slot 0 holding A and target
        /// slot 2 holding B, it sets tempPetInfo[2] = A and tempPetInfo[0] = B. When the target
        /// slot has no pet the list is left unchanged, and the return value is always 0.
        /// </summary>
        private int OnDragReplacing(object source, object target)
        {
            var s = source as PetNewPositionItem;
            var t = target as PetNewPositionItem;
            PetNewInfo targetPet = t.petInfo;
            if (targetPet != null)
            {
                int indexA = _petSubPanel.GetIndexByItem(s);
                int indexB = _petSubPanel.GetIndexByItem(t);
                GearManager.tempPetInfo[indexB] = s.petInfo;
                GearManager.tempPetInfo[indexA] = targetPet;
            }
            return 0;
        }

        protected void UpdateFightPower()
        {
        }

        private void OnSaveSuccess(FightSettingInfo info)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"), 1f);
            Tick.StartCoroutineInvoke(DelayClose());
        }

        /// <summary>
        /// Yields one frame before hiding, so the hide runs after the save event dispatch has
        /// returned rather than inside it.
        /// </summary>
        IEnumerator DelayClose()
        {
            yield return null;
            UIManager.HideModule(HotfixUIModuleName.GearPetFightSettingPanel);
        }

        private void OnSaveButtonClick(GameObject go)
        {
            // Remove-then-add keeps exactly one subscription even if the button is clicked several
            // times before a reply arrives.
            GearManager.OnSaveFight -= OnSaveFight;
            GearManager.OnSaveFight += OnSaveFight;
            GearManager.ReqSaveFight(GearFormationPanel.shareType);
        }

        void OnSaveFight()
        {
            GearManager.OnSaveFight -= OnSaveFight;
            UIManager.HideModule(HotfixUIModuleName.GearPetFightSettingPanel);
        }

        private void PetSubPanel_OnDragModelOut(PetNewPositionItem model)
        {
            PetNewInfo modelInfo = model.petInfo;
            if (modelInfo != null)
            {
                // A click on a filled slot arrives here from GearPetSubPanel; the pet is routed
                // back through the list panel's SelectItem rather than being cleared here.
                _petListPanel.SelectItem(modelInfo, false, false);
            }
        }

        private void PetListPanel_OnItemSelect(PetNewInfo item)
        {
            UpdateFightPower();
        }

        /// <summary>
        /// Decides what a list selection does to the formation. A pet already in tempPetInfo is
        /// removed from its slot; otherwise it is placed in the slot returned by
        /// GearManager.GetFreePetIndex. It returns false only when the pet is absent and no free
        /// index (-1) exists, and true whenever a slot changed. A null tempPetInfo counts as the
        /// pet being absent.
        /// </summary>
        private bool PetListPanel_OnItemSelecting(PetNewInfo info, bool needAlert)
        {
            int index = -1;
            List<PetNewInfo> tempPets = GearManager.tempPetInfo;
            if (tempPets != null)
            {
                index = tempPets.IndexOf(info);
            }
            if (index != -1)
            {
                _petSubPanel.SetPet(info, index, false, needInsertToData: true);
                return true;
            }
            else
            {
                int freeIndex = GearManager.GetFreePetIndex();
                if (freeIndex != -1)
                {
                    _petSubPanel.SetPet(info, freeIndex, true, needInsertToData: true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Comparison for List.Sort. Nulls go last, and pets present in tempPetInfo go ahead of
        /// pets that are not. Two pets on the same side fall back to PetNewInfo.OnSort3. For
        /// example, X in the formation and Y not gives -1, so X is listed first.
        /// </summary>
        private int OnPetListSort(PetNewInfo itemX, PetNewInfo itemY)
        {
            if (itemX == null)
            {
                return 1;
            }
            if (itemY == null)
            {
                return -1;
            }
            bool flagX = false;
            bool flagY = false;
            int indexX = GearManager.tempPetInfo.IndexOf(itemX);
            int indexY = GearManager.tempPetInfo.IndexOf(itemY);
            flagX = indexX > -1 ? true : false;
            flagY = indexY > -1 ? true : false;
            if (flagX && flagY == false)
            {
                return -1;
            }
            else if (flagY && flagX == false)
            {
                return 1;
            }
            return PetNewInfo.OnSort3(itemX, itemY);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnClickClose(GameObject closeBtn)
        {
            UIManager.HideModule(HotfixUIModuleName.GearPetFightSettingPanel);
        }
    }
}
