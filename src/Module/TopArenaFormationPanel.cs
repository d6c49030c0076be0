/*
 * Runs the formation screen for three top-arena teams, where heroes go into six slots per team and
 * teams and pets can be rearranged. Init resolves the background scene and skip toggle from the
 * FightParam, loads the three saved formations for the current mode into topArenaHandler, and
 * binds them to the three TopArenaFormationItem views. The handler's tempHeroList is the shared
 * state: each edit writes to it at cell team*6+slot, offset by 18 in save mode, then redraws the
 * matching icon and fight power. The Go button asks the handler to save all three formations, and
 * OnSaveFormationCallBack then hands the FightParam on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Prefs;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class TopArenaFormationPanel : IGameHotFixPanelInterface
    {
        // 战斗力
        private UILabel _fightLabel;

        // 英雄列表
        private HeroSelectSubPanel _heroSelectSubPanel;
        private ToggleButton _skipFightBtn;
        private GameObject closeBtn;

        //出战按钮
        private GameObject _goButton;
        private GameObject _goSprite;
        private GameObject _saveSprite;
        private UILabel _goLabel;
        private UIGrid _grid;
        /// <summary>
        /// Kept across Init calls, since Init only replaces it when given a FightParam; its
        /// isSaveMode flag picks the TopArena or TopArenaMatchAttack groups and the lower or upper
        /// cell range throughout the panel.
        /// </summary>
        private FightParam _fightParam;

        //布阵选择
        private GameObject _containerSprite;
        private GameObject _containerMask;
        private TabBar _containerBar;
        /// <summary>
        /// Team whose position button was last clicked; OnSelectChanged moves it to the chosen
        /// position, and Init clears it.
        /// </summary>
        private TopArenaFormationItem _changeItem;
        /// <summary>
        /// Order in this list is the team order: position i owns cells i*6 to i*6+5 (plus 18 in
        /// save mode), pet slot i, and its place in the grid through OnCustomSort.
        /// </summary>
        private List<TopArenaFormationItem> _items = new List<TopArenaFormationItem>();

        private UIDynamicLoader _uIDynamic;
        public override void Awake()
        {
            _uIDynamic = transform.AddComponent<UIDynamicLoader>();
            _grid = transform.Find("Container").GetComponent<UIGrid>();
            for (int i=0;i<3;i++) {
                // Each team view is wrapped in a HotfixItem that creates the TopArenaFormationItem
                // by type name, and the created panel is what gets stored, so the list starts in
                // child order 0, 1, 2.
                HotfixItem item = transform.Find("Container/ArenaCampionFormationItem" + i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(TopArenaFormationItem).Name);
                _items.Add(item.panel as TopArenaFormationItem);
            }
            _heroSelectSubPanel = transform.Find("HeroList").AddComponent<HeroSelectSubPanel>();
            _fightLabel = transform.Find("FightPowerLabel").GetComponent<UILabel>();
            _goButton = transform.Find("GoButton").gameObject;
            _saveSprite = _goButton.transform.Find("SaveSprite").gameObject;
            _goSprite = _goButton.transform.Find("GoSprite").gameObject;
            _goLabel = _goButton.transform.Find("Label").GetComponent<UILabel>();
            _skipFightBtn = transform.Find("SkipFightBtn").GetComponent<ToggleButton>();

            _containerSprite = transform.Find("ContainerSprite").gameObject;
            _containerBar = _containerSprite.transform.Find("Grid").AddComponent<TabBar>();
            // The tab bar is only listened to once OnPositionClick subscribes OnSelectChanged.
            _containerBar.Initialize(0);
            _containerMask = _containerSprite.transform.Find("Mask").gameObject;

            closeBtn = transform.Find("Title/CloseButton").gameObject;
        }

        //保存布阵
        private void LoadHeroListFromUI()
        {
            // Rewrites the handler's temp lists from what the views show, so after a team swap
            // each hero takes the cell of its team's new position; for example the fourth icon of
            // the second team goes to 1*6+3 = 9, with the save-mode flag passed along to the
            // handler. Pet i is written from team i.
            for (int i = 0; i < _items.Count; i++) {
                List<ArenaChampionFormationHeroIcon> icons = _items[i].GetIcons();
                for (int j = 0; j < icons.Count; j++) {
                    HotfixArenaManager.topArenaHandler.SetTempHeroListInfo(
                        icons[j].heroInfo, i * 6 + j, _fightParam.isSaveMode);
                }
                HotfixArenaManager.topArenaHandler.SetTempPetListInfo(_items[i].petInfo, i, _fightParam.isSaveMode);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _changeItem = null;
            _containerSprite.SetActive(false);
            // Any other argument, such as null, keeps the FightParam from the previous Init.
            if (obj is FightParam) {
                _fightParam = obj as FightParam;
            }
            // A scene given by the caller is used as is; otherwise it comes from the level's
            // section preview, or at random when there is no level, and is stored back into the
            // FightParam. Every branch loads the background under Dynamic/Bg by the scene's panel
            // id.
            if (_fightParam.sceneDef == null) {
                if (_fightParam.levelDefinition != null) {
                    SectionDefinition section = DuplicateDefined.GetInstance().GetSectionDefinition(_fightParam.levelDefinition.sectionId);
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(section.bgPreview);
                    _uIDynamic.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
                }
                else {
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    _uIDynamic.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
                }
            }
            else {
                _uIDynamic.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
            }
            FuncFixedId id = _fightParam.SkipFuncId();
            // The skip toggle stays hidden unless its definition exists and is visible or already
            // open; even then it is hidden in save mode, while the saved skip preference is still
            // copied into the FightParam.
            _skipFightBtn.gameObject.SetActive(false);
            FuncOpenTipsDefinition definition = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)id);
            if (definition != null) {
                if (definition.isVisible || LevelOpenVerify.IsOpen(definition)) {
                    _skipFightBtn.gameObject.SetActive(!_fightParam.isSaveMode);
                    bool isSkip = PrefsManager.GetFightFuncSkip(_fightParam.SkipSaveType());
                    _fightParam.isSkipFight = isSkip;
                    _skipFightBtn.selected = isSkip;
                }
            }

            // The handler loads each saved group into its temp lists here, before RefreshFormation
            // binds the views.
            if (!_fightParam.isSaveMode) {
                FightSettingInfo group1 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena1);
                FightSettingInfo group2 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena2);
                FightSettingInfo group3 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena3);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArena1, group1);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArena2, group2);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArena3, group3);
            }
            else {
                FightSettingInfo group1 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack1);
                FightSettingInfo group2 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack2);
                FightSettingInfo group3 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack3);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArenaMatchAttack1, group1);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArenaMatchAttack2, group2);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArenaMatchAttack3, group3);
            }
            // Must follow the loads above, since the power label reads the handler's temp state.
            RefreshFormation();
            _fightLabel.text = HotfixArenaManager.topArenaHandler.GetRealTimeFightPower().ToString();

            // The hero list calls OnHeroChoose on a tap and asks IsHeroChoose to mark heroes that
            // the handler already places for the current mode.
            HeroSelectPassInfo info = new HeroSelectPassInfo();
            info.heroList = HotfixHeroManager.GetCanFightHeroList();
            info.sortComparison = UnitSortUtil.HeroSort_Lv_Rank_Camp_Id_Uid;
            info.OnHeroChoose = OnHeroChoose;
            info.IsHeroChoose = IsHeroChoose;
            _heroSelectSubPanel.Init(info);

            _goSprite.SetActive(!_fightParam.isSaveMode);
            _saveSprite.SetActive(_fightParam.isSaveMode);
            if (_fightParam.isSaveMode) {
                _goLabel.text = LangDefined.GetText("保存");
            }
            else {
                _goLabel.text = LangDefined.GetText("战斗");
            }
            HotfixUIUtil.SetFightSettingTitle(transform.Find("TitleShowExtend"), _fightParam.fightWayType);
        }
        /// <summary>
        /// Binds the view at list position i to group i+1 with its 1-based team number; after a
        /// swap, the view now at position 0 gets group 1.
        /// </summary>
        private void RefreshFormation()
        {
            if(!_fightParam.isSaveMode) {
                FightSettingInfo group1 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena1);
                FightSettingInfo group2 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena2);
                FightSettingInfo group3 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena3);
                _items[0].Init(group1, 1, _fightParam);
                _items[1].Init(group2, 2, _fightParam);
                _items[2].Init(group3, 3, _fightParam);
            }
            else {
                FightSettingInfo group1 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack1);
                FightSettingInfo group2 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack2);
                FightSettingInfo group3 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack3);
                _items[0].Init(group1, 1, _fightParam);
                _items[1].Init(group2, 2, _fightParam);
                _items[2].Init(group3, 3, _fightParam);
            }
        }

        private bool IsHeroChoose(HeroInfo heroInfo)
        {
            // A hero counts as chosen when the handler returns an index other than -1 for the
            // current mode.
            return HotfixArenaManager.topArenaHandler.GetHeroInfoIndex(heroInfo, _fightParam.isSaveMode) != -1;
        }

        private void OnHeroChoose(HeroInfo heroInfo)
        {
            // Tapping a placed hero removes it; otherwise it goes into the first empty cell, and
            // when all 18 cells of the mode are filled the tap is ignored.
            if(IsHeroChoose(heroInfo)) {
                ClearHero(heroInfo);
            }
            else {
                int cellIndex = GetFreeHeroIndex();
                if(cellIndex == -1) {
                    return;
                }
                InsertHero(heroInfo, cellIndex, true);
            }
        }

        /// <summary>
        /// 插入英雄
        /// </summary>
        private void InsertHero(HeroInfo heroInfo, int cellIndex, bool needRefresh)
        {
            // Placement is a swap: whatever sits in the target cell, possibly null, moves into the
            // hero's old cell when the hero was already placed. For example, dragging the hero in
            // cell 2 onto cell 9 held by another hero leaves that other hero in cell 2 and the
            // dragged one in 9.
            HeroInfo targetInfo = HotfixArenaManager.topArenaHandler.tempHeroList[cellIndex];
            bool isAttack = _fightParam.isSaveMode;
            int index = HotfixArenaManager.topArenaHandler.GetHeroInfoIndex(heroInfo, isAttack);

            if (index != -1) {
                HotfixArenaManager.topArenaHandler.tempHeroList[index] = targetInfo;
                if (needRefresh)
                    GetFormationHeroIcon(index).Init(targetInfo);
            }

            // With needRefresh false only the data changes, leaving the icons for the caller to
            // redraw.
            HotfixArenaManager.topArenaHandler.tempHeroList[cellIndex] = heroInfo;
            if (needRefresh)
                GetFormationHeroIcon(cellIndex).Init(heroInfo);

            //刷新战斗力
            _fightLabel.text = HotfixArenaManager.topArenaHandler.GetRealTimeFightPower().ToString();

            // Both touched teams get their power recomputed; a swap within one team refreshes it
            // twice.
            int itemIndex = GetIndex(index);
            if (itemIndex < _items.Count && itemIndex != -1) {
                _items[itemIndex].RefreshFight(itemIndex, _fightParam.isSaveMode);
            }
            itemIndex = GetIndex(cellIndex);
            if (itemIndex < _items.Count && itemIndex != -1) {
                _items[itemIndex].RefreshFight(itemIndex, _fightParam.isSaveMode);
            }
        }

        private int GetIndex(int index)
        {
            // Maps a cell to its team; the % 3 folds the save-mode cells back onto the same views,
            // so cell 25 gives 25/6 = 4 and 4 % 3 = 1, the second team.
            return index / 6 % 3;
        }

        private int GetFreeHeroIndex()
        {
            // Scans the 18 cells of the current mode in order, 0-17 normally and 18-35 in save
            // mode, and returns the absolute cell so callers can index tempHeroList directly; -1
            // means every cell is taken.
            for (int i = 0; i < 18; i++) {
                int idx = _fightParam.isSaveMode ? i + 18 : i;
                if (HotfixArenaManager.topArenaHandler.tempHeroList[idx] == null) {
                    return idx;
                }
            }
            return -1;
        }

        private void ClearHero(HeroInfo heroInfo)
        {
            // Looks the hero up within the current mode's range.
            int index = HotfixArenaManager.topArenaHandler.GetHeroInfoIndex(heroInfo, _fightParam.isSaveMode);
            if (index != -1) {
                // Only the total label and this team's power are refreshed here; the hero list
                // entry is updated by the caller, as the drag-out handler does.
                GetFormationHeroIcon(index).Init((HeroInfo)null);
                HotfixArenaManager.topArenaHandler.tempHeroList[index] = null;

                //刷新战斗力
                _fightLabel.text = HotfixArenaManager.topArenaHandler.GetRealTimeFightPower().ToString();

                int itemIndex = GetIndex(index);
                if (itemIndex < _items.Count && itemIndex != -1) {
                    _items[itemIndex].RefreshFight(itemIndex, _fightParam.isSaveMode);
                }
            }
        }

        private ArenaChampionFormationHeroIcon GetFormationHeroIcon(int cellIndex)
        {
            // Same mapping as GetIndex plus the slot: cell 20 gives team 20/6 = 3, 3 % 3 = 0, and
            // icon 20 % 6 = 2.
            int index = cellIndex/6;
            index = index % 3;
            int iconIndex = cellIndex % 6;
            return _items[index].GetItem(iconIndex);
        }
        public override void OnEnable()
        {
            // Everything added here is removed in OnDisable, so the panel reacts only while shown.
            for (int i=0;i<_items.Count;i++) {
                _items[i].OnDragModelOut += PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing += PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick += OnPositionClick;
                _items[i].OnDragPetReplacing += OnDragPetReplaceing;
            }
            UIEventListener.Get(_goButton).onClick += OnGoButtonClick;
            _grid.onCustomSort += OnCustomSort;
            UIManager.AddEventListener(HotfixUIModuleName.TopPetFightSettingPanel, "OnClose", OnPetClose);
            UIEventListener.Get(_skipFightBtn).onClick += OnSkipBtnClick;
            UIEventListener.Get(_containerMask).onClick += OnContainerClick;
            UIEventListener.Get(closeBtn).onClick += OnCloseBtnClick;
            // OnFormatioSave runs on every save event, including those started by the Go button,
            // alongside OnSaveFormationCallBack.
            HotfixArenaManager.topArenaHandler.OnFormationSave += OnFormatioSave;
        }
        public override void OnDisable()
        {
            for (int i = 0; i < _items.Count; i++) {
                _items[i].OnDragModelOut -= PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing -= PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick -= OnPositionClick;
                _items[i].OnDragPetReplacing -= OnDragPetReplaceing;
            }
            UIEventListener.Get(_goButton).onClick -= OnGoButtonClick;
            _grid.onCustomSort -= OnCustomSort;
            UIManager.RemoveEventListener(HotfixUIModuleName.TopPetFightSettingPanel, "OnClose", OnPetClose);
            UIEventListener.Get(_skipFightBtn).onClick -= OnSkipBtnClick;
            UIEventListener.Get(_containerMask).onClick -= OnContainerClick;
            UIEventListener.Get(closeBtn).onClick -= OnCloseBtnClick;
            HotfixArenaManager.topArenaHandler.OnFormationSave -= OnFormatioSave;
            // This handler is added in OnPositionClick rather than OnEnable, so it is removed here
            // in case the selector was opened.
            _containerBar.OnSelectChanged -= OnSelectChanged;
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnClose(GameObject button = null)
        {
        }
        private void OnCloseBtnClick(GameObject go)
        {
            // Closing only hides the module; the temp lists are reloaded from the saved formations
            // by the next Init.
            UIManager.HideModule(HotfixUIModuleName.TopArenaFormationPanel, true);
        }
        private void OnContainerClick(GameObject go)
        {
            _containerSprite.SetActive(false);
        }
        private void OnSelectChanged(int toIndex)
        {
            // Swaps the clicked team with the team at the chosen position and renumbers both
            // 1-based. For example with teams [A, B, C], clicking C and choosing 0 gives [C, B, A]
            // with C numbered 1 and A 3; the temp lists are then rebuilt from the views so hero
            // cells follow the new order, and Reposition re-sorts the grid through OnCustomSort.
            if (_changeItem != null && toIndex >= 0) {
                if (toIndex < _items.Count) {
                    int fromIndex = _items.IndexOf(_changeItem);
                    if (fromIndex != -1) {
                        TopArenaFormationItem tempItem = _items[toIndex];
                        _items[toIndex] = _changeItem;
                        _changeItem.index = toIndex + 1;
                        _items[fromIndex] = tempItem;
                        tempItem.index = fromIndex + 1;
                        LoadHeroListFromUI();
                        LogHeroList();
                    }
                }
                _grid.Reposition();
            }
            // Any selection, even an out-of-range or unchanged one, closes the selector.
            _containerSprite.SetActive(false);
        }

        //保存回调
        private void OnFormatioSave()
        {
            // Runs after the handler reports a save; the temp lists are reloaded from the stored
            // formations and the views rebound, so the screen shows what was saved.
            _fightLabel.text = HotfixArenaManager.topArenaHandler.GetRealTimeFightPower().ToString();
            LoadInfoFormationInfo();
            RefreshFormation();
        }
        //读取保存的信息
        private void LoadInfoFormationInfo()
        {
            if (!_fightParam.isSaveMode) {
                FightSettingInfo group1 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena1);
                FightSettingInfo group2 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena2);
                FightSettingInfo group3 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArena3);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArena1, group1);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArena2, group2);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArena3, group3);
            }
            else {
                FightSettingInfo group1 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack1);
                FightSettingInfo group2 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack2);
                FightSettingInfo group3 = FightManager.formationHandler.GetFormation((int)FormationGroupId.TopArenaMatchAttack3);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArenaMatchAttack1, group1);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArenaMatchAttack2, group2);
                HotfixArenaManager.topArenaHandler.LoadHeroList((int)FormationGroupId.TopArenaMatchAttack3, group3);
            }
        }
        private void OnSkipBtnClick(GameObject go)
        {
            FuncFixedId id = _fightParam.SkipFuncId();
            FuncOpenTipsDefinition definition = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)id);
            // Toggling needs the function open at click time; otherwise skipping is forced off in
            // both the FightParam and the button.
            if (definition != null && LevelOpenVerify.IsOpen(definition, true)) {
                _skipFightBtn.selected = !_skipFightBtn.selected;
                _fightParam.isSkipFight = _skipFightBtn.selected;
            }
            else {
                _fightParam.isSkipFight = false;
                _skipFightBtn.selected = false;
            }
        }
        private void OnPetClose(object obj)
        {
            // The pet panel may have changed pets, so the temp lists are rebuilt from the views.
            LoadHeroListFromUI();
        }
        private int OnCustomSort(Transform x, Transform y)
        {
            // Grid comparator: team transforms sort by their position in _items, and a transform
            // without a TopArenaFormationItem compares equal to anything.
            TopArenaFormationItem itemX = (x.GetComponent<HotfixItem>().panel as TopArenaFormationItem);
            TopArenaFormationItem itemY = (y.GetComponent<HotfixItem>().panel as TopArenaFormationItem);
            if (itemX != null && itemY != null) {
                int indexX = _items.IndexOf(itemX);
                int indexY = _items.IndexOf(itemY);
                if (indexX < indexY) {
                    return -1;
                }
                else if (indexX > indexY) {
                    return 1;
                }
                else {
                    return 0;
                }
            }
            return 0;
        }

        private void OnPositionClick(object obj)
        {
            TopArenaFormationItem item = obj as TopArenaFormationItem;
            if(item != null) {
                int index = _items.IndexOf(item);

                if(index >= 0) {
                    _changeItem = item;
                    _containerSprite.SetActive(true);
                    // OnSelectChanged is detached while the bar is preselected to the clicked
                    // team's position, so setting SelectIndex cannot start a swap, then
                    // reattached; removing first also keeps it from being added twice.
                    _containerBar.OnSelectChanged -= OnSelectChanged;
                    _containerBar.SelectIndex = index;
                    _containerBar.OnSelectChanged += OnSelectChanged;
                }
            }
        }

        void LogHeroList()
        {
        }

        private void OnGoButtonClick(GameObject go)
        {
            //开始战斗
            bool isAttack = _fightParam.isSaveMode;
            // Removing before adding keeps one subscription across repeated taps; the callback
            // removes itself after the first save event.
            HotfixArenaManager.topArenaHandler.OnFormationSave -= OnSaveFormationCallBack;
            HotfixArenaManager.topArenaHandler.OnFormationSave += OnSaveFormationCallBack;
            HotfixArenaManager.topArenaHandler.RegSave3Formation(isAttack);
        }

        public void OnSaveFormationCallBack()
        {
            // Stored globally before goCallBack runs; in save mode the panel then closes with a
            // tip, while in normal mode closing is left to the callback.
            FightManager.tempFightParam = _fightParam;
            _fightParam.goCallBack?.Invoke(_fightParam);
            if (_fightParam.isSaveMode) {
                UIManager.ShowFloatTips("保存阵容成功", 1.0f);
                UIManager.HideModule(HotfixUIModuleName.TopArenaFormationPanel, true);
            }
            HotfixArenaManager.topArenaHandler.OnFormationSave -= OnSaveFormationCallBack;
        }

        private void PositionPanel_OnDragModelOut(object model)
        {
            // Dropping a hero outside the slots removes it and updates its entry in the hero list.
            HeroInfo heroInfo = (model as ArenaChampionFormationHeroIcon).heroInfo;
            if (heroInfo != null) {
                ClearHero(heroInfo);
                _heroSelectSubPanel.RefreshItem(heroInfo);
            }
        }

        private int PositionPanel_OnDragReplacing(object source, object target)
        {
            LogHeroList();
            ArenaChampionFormationHeroIcon sourceIcon = source as ArenaChampionFormationHeroIcon;
            ArenaChampionFormationHeroIcon targetIcon = target as ArenaChampionFormationHeroIcon;
            HeroInfo heroInfo = sourceIcon.heroInfo;
            // The drop target's absolute cell is computed and the dragged hero swapped into it;
            // the return value is always 0.
            int index = GetIconIndex(targetIcon);
            InsertHero(heroInfo, index, true);
            LogHeroList();
            return 0;
        }

        private int GetIconIndex(ArenaChampionFormationHeroIcon icon)
        {
            for (int i = 0;i< _items.Count;i++) { 
                int index = _items[i].GetIcons().IndexOf(icon);
                if (index != -1) {
                    // In save mode the offset moves the result into cells 18-35: the third icon of
                    // the second team gives 1*6 + 2 + 18 = 26.
                    if (_fightParam.isSaveMode) {
                        index = index + 18;
                    }
                    return i * 6 + index;
                }
            }
            return -1;
        }

        private void OnDragPetReplaceing(ArenaPetIconItem source, ArenaPetIconItem target)
        {
            PetNewInfo sourceInfo = PetNewManager.GetPetInfoByUid(source.uid);
            // Nothing happens unless the dragged icon holds a known pet. The two teams then
            // exchange pets: the source icon takes the target's pet, or is cleared when the target
            // is empty.
            if (sourceInfo != null) {
                PetNewInfo targetInfo = PetNewManager.GetPetInfoByUid(target.uid);
                if (targetInfo != null) {
                    if (targetInfo.definition != null) {
                        source.InitPet(targetInfo.headIconId);
                    }
                    source.SetUid(targetInfo.uid);
                }
                else {
                    source.Clear();
                }

                // Save mode keeps its pets in tempPetInfo slots 3-5 and normal mode in 0-2,
                // indexed by the icons' team index.
                if (_fightParam.isSaveMode) {
                    HotfixArenaManager.topArenaHandler.tempPetInfo[target.index + 3] = sourceInfo;
                    HotfixArenaManager.topArenaHandler.tempPetInfo[source.index + 3] = targetInfo;
                }
                else {
                    HotfixArenaManager.topArenaHandler.tempPetInfo[target.index] = sourceInfo;
                    HotfixArenaManager.topArenaHandler.tempPetInfo[source.index] = targetInfo;
                }

                // Views, team power and the dependency displays are then updated to match the
                // swapped data.
                _items[source.index].petInfo = targetInfo;
                _items[target.index].petInfo = sourceInfo;

                if (sourceInfo.definition != null) {
                    target.InitPet(sourceInfo.headIconId);
                }
                target.SetUid(sourceInfo.uid);

                _items[source.index].RefreshFight(source.index,_fightParam.isSaveMode);
                _items[target.index].RefreshFight(target.index, _fightParam.isSaveMode);

                Transform oldPetExpend = source.transform.Find("PetDependShow");
                if (oldPetExpend != null) {
                    HotfixUIUtil.AddPetDependExpend(oldPetExpend, targetInfo);
                }
                Transform newPetExpend = target.transform.Find("PetDependShow");
                if (newPetExpend != null) {
                    HotfixUIUtil.AddPetDependExpend(newPetExpend, sourceInfo);
                }
            }
        }
    }
}
