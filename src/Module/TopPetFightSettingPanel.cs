/*
 * Runs the pet formation screen for the top arena. Awake wires a pit row (TopPetSubPanel) and a
 * scrolling pet list (TopPetFightSettingListSubPanel) as hotfix children. Init expects a
 * FightParam, fills both children and picks a background. Picking from the list, clicking a pit
 * and dragging between pits all write into HotfixArenaManager.topArenaHandler.tempPetInfo, using
 * slots 3 to 5 when FightParam.isSaveMode is set and slots 0 to 2 otherwise. The save button hands
 * the formation to RegSave3Formation, and the module is hidden by its callback or by the
 * formation-saved event. Event handlers are attached in OnEnable and removed in OnDisable in
 * matching pairs.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.Mount;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Guide;
using Dalnoro.App.Util;

namespace Dalnoro.Module {
    class TopPetFightSettingPanel : IGameHotFixPanelInterface {
        #region INTERFACE
        private GameObject _saveButton;
        private GameObject _closeButton;
        private UILabel _fightPowerLabel;
        private TopPetSubPanel _petSubPanel;
        protected TopPetFightSettingListSubPanel _petListPanel;

        private GameObject _noGrownPetRemind;
        private PrefabMount _prefabMount;
        protected FightParam _fightParam;
        private UIDynamicLoader _bgLoader;

        public override void Awake() {
            _prefabMount = gameObject.GetComponent<PrefabMount>();
            _closeButton = transform.Find("Title/CloseButton").gameObject;
            _saveButton = gameObject.transform.Find("SaveButton").gameObject;
            _noGrownPetRemind = gameObject.transform.Find("NoGrownPetRemind").gameObject;
            _fightPowerLabel = gameObject.transform.Find("FightPowerLabel").GetComponent<UILabel>();

            _fightPowerLabel.gameObject.SetActive(false);

            var hotfixItem = transform.Find("ChampionPetSubPanel").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(TopPetSubPanel).Name);
            _petSubPanel = hotfixItem.panel as TopPetSubPanel;

            hotfixItem = transform.Find("ChampionPetFightSettingListSubPanel").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(TopPetFightSettingListSubPanel).Name);
            _petListPanel = hotfixItem.panel as TopPetFightSettingListSubPanel;

            GameObject _loopItemObject = _prefabMount.GetGameObject("TopPetFightSettingListItem");
            // The shared list item prefab gets its HotfixCurrencyLoopBaseItem only once. That
            // component names TopPetFightSettingListItem as the hotfix logic for every row the
            // list spawns from the prefab.
            if(_loopItemObject.GetComponent<HotfixCurrencyLoopBaseItem>() == null) {
                _loopItemObject.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(TopPetFightSettingListItem).Name;
            }

            _petListPanel.itemObject = _loopItemObject;
            
            _bgLoader = transform.AddComponent<UIDynamicLoader>();
        }

        public override void Init(object obj, bool isResume) {
            // A fixed background is loaded first and replaced below once the fight scene
            // background is known.
            _bgLoader.Init("Dynamic/Bg", DynamicBgFixedId.FightSetting, true);
            
            _fightParam = obj as FightParam;
            _petSubPanel.Init();
        
            List<PetNewInfo> petInfos = PetNewManager.GetFightList();
            if(petInfos != null && petInfos.Count > 0) {
                _noGrownPetRemind.SetActive(false);
                _petListPanel.gameObject.SetActive(true);
                // Sorting before Init puts pets already in the formation at the top of the list
                // (see OnPetListSort).
                petInfos.Sort(OnPetListSort);
                _petListPanel.Init(petInfos);
            } else {
                _noGrownPetRemind.SetActive(true);
                _petListPanel.gameObject.SetActive(false);
            }

            // A missing sceneDef is resolved from the level's section preview, or chosen at random
            // when there is no level. It is stored back into the FightParam, so later users of the
            // same object see the same scene.
            if (_fightParam.sceneDef == null)
            {
                if (_fightParam.levelDefinition != null)
                {
                    SectionDefinition sectionDefinition = DuplicateDefined.GetInstance().GetSectionDefinition(_fightParam.levelDefinition.sectionId);
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition((uint)sectionDefinition.bgPreview);
                    _bgLoader.Init("Dynamic/Bg", (uint)_fightParam.sceneDef.bgPanelId, true);
                }
                else
                {
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    _bgLoader.Init("Dynamic/Bg", (uint)_fightParam.sceneDef.bgPanelId, true);
                }
            }
            else
            {
                _bgLoader.Init("Dynamic/Bg", (uint)_fightParam.sceneDef.bgPanelId, true);
            }

            UpdateFightPower();
        }

        public override void OnEnable() {
            UIEventListener.Get(_saveButton).onClick += OnSaveButtonClick;
            UIEventListener.Get(_closeButton).onClick += OnClickClose;
            FightManager.formationHandler.OnFormationSave += OnSaveSuccess;
            _petListPanel.OnItemSelected += PetListPanel_OnItemSelect;
            _petListPanel.OnItemSelecting += PetListPanel_OnItemSelecting;
            _petSubPanel.petSubPanel.OnDragModelOut += PetSubPanel_OnDragModelOut;
            _petSubPanel.petSubPanel.OnDragReplacing += OnDragReplacing;
        }

        public override void OnDisable() {
            UIEventListener.Get(_saveButton).onClick -= OnSaveButtonClick;
            UIEventListener.Get(_closeButton).onClick -= OnClickClose;
            FightManager.formationHandler.OnFormationSave -= OnSaveSuccess;
            _petListPanel.OnItemSelected -= PetListPanel_OnItemSelect;
            _petListPanel.OnItemSelecting -= PetListPanel_OnItemSelecting;
            _petSubPanel.petSubPanel.OnDragModelOut -= PetSubPanel_OnDragModelOut;
            _petSubPanel.petSubPanel.OnDragReplacing -= OnDragReplacing;
        }
        
        private int OnDragReplacing(object source, object target) {
            PetNewPositionItem sItem = source as PetNewPositionItem;
            PetNewPositionItem tItem = target as PetNewPositionItem;

            PetNewInfo targetInfo = tItem.petInfo;
            // Data is swapped only when the target pit holds a pet, which matches the sub panel:
            // it dispatches a replace only onto a filled pit. Pits 0 to 2 map to slots 0 to 2, or
            // to slots 3 to 5 in save mode. Dragging pit 0 onto pit 2 in save mode writes the
            // source pet to slot 5 and the target pet to slot 3.
            if(targetInfo != null) {
                int sIndex = _petSubPanel.petSubPanel.GetIndexByItem(sItem);
                int tIndex = _petSubPanel.petSubPanel.GetIndexByItem(tItem);
                if (_fightParam.isSaveMode) {
                    sIndex += 3;
                    tIndex += 3;
                }
                HotfixArenaManager.topArenaHandler.tempPetInfo[tIndex] = sItem.petInfo;
                HotfixArenaManager.topArenaHandler.tempPetInfo[sIndex] = targetInfo;
            }
            return 0;
        }

        protected void UpdateFightPower() {
        }
        
        private void OnSaveSuccess(FightSettingInfo info) {
            UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"),1);
            // DelayClose defers the hide by one frame, so it runs after the save event's handlers
            // have returned.
            Qingame.Utils.Tick.StartCoroutineInvoke(DelayClose());
        }

        private IEnumerator DelayClose() {
            yield return null;
            UIManager.HideModule(HotfixUIModuleName.TopPetFightSettingPanel);
        }

        private void OnSaveButtonClick(GameObject go) {
            bool isSaveMode = _fightParam.isSaveMode;
            HotfixArenaManager.topArenaHandler.RegSave3Formation(isSaveMode, () => {
                UIManager.HideModule(HotfixUIModuleName.TopPetFightSettingPanel);
            });
        }

        /// <summary>
        /// Fired when a filled pit is clicked. The pet is passed back to the list through
        /// SelectItem with both flags false.
        /// </summary>
        private void PetSubPanel_OnDragModelOut(PetNewPositionItem model) {
            PetNewInfo info = model.petInfo;
            if(info != null) {
                _petListPanel.SelectItem(info, false, false);
            }
        }

        private void PetListPanel_OnItemSelect(PetNewInfo item) {
            UpdateFightPower();
        }

        /// <summary>
        /// Called by the list when a pet is picked. It returns true if a pit changed and false when
        /// the pet is new and no slot is free. A pet already in the active half is removed: in save
        /// mode, a pet at slot 4 gives index 1 in GetRange(3, 3), and SetPet with isAdd false
        /// clears pit 1 and slot 4. The lookup runs only when tempPetInfo has exactly six entries;
        /// otherwise the pet is treated as not yet placed.
        /// </summary>
        private bool PetListPanel_OnItemSelecting(PetNewInfo info, bool needAlert) {
            int oldSelectIndex = -1;
            List<PetNewInfo> infos = HotfixArenaManager.topArenaHandler.tempPetInfo;
            if (infos != null && infos.Count == 6) {
                if (_fightParam.isSaveMode) {
                    oldSelectIndex = infos.GetRange(3, 3).LastIndexOf(info);
                }
                else {
                    oldSelectIndex = infos.GetRange(0, 3).IndexOf(info);
                }
            }

            if(oldSelectIndex != -1) {
                _petSubPanel.petSubPanel.SetPet(info, oldSelectIndex % 3, false, true);
                return true;
            }

            // The free index may be a slot from 3 to 5, so % 3 maps it to pits 0 to 2; slot 5, for
            // instance, fills pit 2.
            int index = HotfixArenaManager.topArenaHandler.GetFreePetIndex(_fightParam.isSaveMode);
            if(index != -1) {
                _petSubPanel.petSubPanel.SetPet(info, index % 3, true, true);
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Null entries sort last, and pets placed in the active half of tempPetInfo sort before
        /// the rest. Ties fall through to PetNewInfo.OnSort3. In normal mode, for example, a pet at
        /// slot 1 comes before one at slot 4, since only slots 0 to 2 count as selected.
        /// </summary>
        private int OnPetListSort(PetNewInfo itemX, PetNewInfo itemY) {

            if(itemX == null) return 1;
            if(itemY == null) return -1;

            bool isSelectX = false;
            bool isSelectY = false;
            
            int xIndex = HotfixArenaManager.topArenaHandler.tempPetInfo.IndexOf(itemX);
            int yIndex = HotfixArenaManager.topArenaHandler.tempPetInfo.IndexOf(itemY);

            if (_fightParam.isSaveMode) {
                isSelectX = xIndex >= 3 && xIndex < 6;
                isSelectY = yIndex >= 3 && yIndex < 6;
            }else {
                isSelectX = xIndex >= 0 && xIndex < 3;
                isSelectY = yIndex >= 0 && yIndex < 3;
            }

            if(isSelectX && !isSelectY) return -1;
            if(!isSelectX && isSelectY) return 1;

            return PetNewInfo.OnSort3(itemX, itemY);
        }

        public override void OnClose(GameObject button = null) {

        }

        public override void Start() {

        }

        public override void OnDestory() {

        }

        /// <summary>
        /// Closes the screen without calling RegSave3Formation.
        /// </summary>
        private void OnClickClose(GameObject closeBtn) {
            UIManager.HideModule(HotfixUIModuleName.TopPetFightSettingPanel);
        }
        #endregion
    }
}
