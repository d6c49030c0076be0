/*
 * Drives a three-team formation screen. Awake finds fixed child objects. Init reads a
 * FormationsSettingOpenParm, fills the team slots and the hero list, and copies the slots back
 * into the shared _setting.dataSource. Picking, dragging and reordering edit dataSource and redraw
 * slot icons. LoadHeroListFromUI rebuilds dataSource from what the slots show, so it runs after
 * slots are built, reordered or changed by the pet panel. Every handler reads _setting and
 * _fightParam, so Init must run first; the go button only starts a save, which
 * OnSaveFormationCallBack completes.
 */
using System;
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Prefs;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    public class ThroneArenaFormationPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Slot controllers filled in Awake; list order is team order and drives OnCustomSort,
        /// dataSource indexes and each item's one-based index.
        /// </summary>
        private List<ThroneArenaFormationItem> _items = new List<ThroneArenaFormationItem>();

        private HeroSelectSubPanel _heroSelectSubPanel;

        private ToggleButton _skipFightBtn;
        private GameObject _goButton;

        private GameObject _goSprite;

        private GameObject _saveSprite;
        private UILabel _goLabel;

        private UIGrid _grid;
        private FightParam _fightParam;

        private GameObject _containerSprite;
        private GameObject _containerMask;
        private TabBar _containerBar;

        /// <summary>
        /// Slot whose position button was clicked, waiting for a target index from _containerBar;
        /// reset to null by Init.
        /// </summary>
        private ThroneArenaFormationItem _changeItem;
        private UIDynamicLoader _uIDynamic;

        /// <summary>
        /// Set by the go button so OnSaveFormationCallBack can tell a save it started from any
        /// other save; otherwise the callback only refreshes.
        /// </summary>
        private bool _isThis;

        public override void Awake()
        {
            maskClickClose = false;

            //UI动态容器
            _uIDynamic = transform.AddComponent<UIDynamicLoader>();

            _grid = transform.Find("Container").GetComponent<UIGrid>();

            // The loop count fixes three teams: children ArenaCampionFormationItem0 to 2 under
            // Container each get a HotfixItem running ThroneArenaFormationItem.
            for (var i = 0; i < 3; i++)
            {
                var item = transform.Find("Container/ArenaCampionFormationItem" + i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(ThroneArenaFormationItem).Name);
                _items.Add(item.panel as ThroneArenaFormationItem);
            }

            _heroSelectSubPanel = transform.Find("HeroList").AddComponent<HeroSelectSubPanel>();

            _goButton = transform.Find("GoButton").gameObject;
            _saveSprite = _goButton.transform.Find("SaveSprite").gameObject;
            _goSprite = _goButton.transform.Find("GoSprite").gameObject;
            _goLabel = _goButton.transform.Find("Label").GetComponent<UILabel>();
            _skipFightBtn = transform.Find("SkipFightBtn").GetComponent<ToggleButton>();

            _containerSprite = transform.Find("ContainerSprite").gameObject;
            _containerBar = _containerSprite.transform.Find("Grid").AddComponent<TabBar>();
            // The tab bar starts at index 0; its OnSelectChanged handler is attached only in
            // OnPositionClick.
            _containerBar.Initialize(0);
            _containerMask = _containerSprite.transform.Find("Mask").gameObject;
        }

        /// <summary>
        /// Open parameter from Init, holding dataSource, the hero list, mirror formations and
        /// callbacks.
        /// </summary>
        private FormationsSettingOpenParm _setting;

        /// <summary>
        /// Rewrites _setting.dataSource from the slots' current icons. Entry i gets the base
        /// fightWayType plus i, one position per icon with a cell mapped from its UI index, and at
        /// most one pet at cell 21. For example, a base fightWayType of 10 gives 10, 11 and 12 for
        /// the three slots.
        /// </summary>
        private void LoadHeroListFromUI()
        {
            var dataSource = _setting.dataSource;
            // Clearing first rebuilds every entry, one per slot, in _items order, so a reorder of
            // _items is written straight into dataSource.
            dataSource.Clear();
            for (var i = 0; i < _items.Count; i++)
            {
                var icons = _items[i].GetIcons();

                FightSettingInfo fightSettingInfo = null;
                if (i < dataSource.Count)
                {
                    fightSettingInfo = dataSource[i];
                }
                else
                {
                    fightSettingInfo = new FightSettingInfo();
                    dataSource.Add(fightSettingInfo);
                }
                fightSettingInfo.fightWayType = _fightParam.fightWayType + i;
                fightSettingInfo.list.Clear();
                for (var j = 0; j < icons.Count; j++)
                {
                    var info = new FightPositionInfo();
                    var icon = icons[j];
                    if (icon.heroInfo != null)
                    {
                        info.uid = icon.heroInfo.uid;
                        info.unitId = icon.heroInfo.unitId;
                    }
                    info.cellIndex = UnitFightPlace.GetCellIndexByUIIndex(j);
                    fightSettingInfo.list.Add(info);
                }
                fightSettingInfo.petList.Clear();
                if (_items[i].petInfo != null)
                {
                    var info = new FightPositionInfo();
                    info.uid = _items[i].petInfo.uid;
                    info.unitId = _items[i].petInfo.petId;
                    // Pet positions always use cell 21, here and in OnDragPetReplaceing.
                    info.cellIndex = 21;
                    fightSettingInfo.petList.Add(info);
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            // If obj is not a FormationsSettingOpenParm, _setting and _fightParam keep the values
            // from an earlier call, and the rest of Init reads both.
            _changeItem = null;
            _containerSprite.SetActive(false);
            if (obj is FormationsSettingOpenParm)
            {
                _setting = obj as FormationsSettingOpenParm;
                this._fightParam = _setting.fightParam;

                foreach (var item in _items)
                {
                    item.InitSetting(_setting);
                }
            }
            // With no scene set, a level's section supplies the bgPreview scene; with no level
            // either, a random scene is picked. The chosen sceneDef is stored on _fightParam, and
            // its bgPanelId loads the background.
            if (_fightParam.sceneDef == null)
            {
                if (_fightParam.levelDefinition != null)
                {
                    //波数类
                    var section = DuplicateDefined.GetInstance().GetSectionDefinition(_fightParam.levelDefinition.sectionId);
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(section.bgPreview);
                    _uIDynamic.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
                }
                else
                {
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    _uIDynamic.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
                }
            }
            else
            {
                _uIDynamic.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
            }
            // The skip toggle is shown when the skip function has no definition, or when its
            // definition is visible or open. Its state comes from saved prefs and is copied into
            // _fightParam.isSkipFight.
            var skipFuncId = _fightParam.SkipFuncId();
            _skipFightBtn.gameObject.SetActive(false);
            var def = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)skipFuncId);
            if (def != null)
            {
                if (def.isVisible || LevelOpenVerify.IsOpen(def, false))
                {
                    _skipFightBtn.gameObject.SetActive(true);
                    var isSkip = PrefsManager.GetFightFuncSkip(_fightParam.SkipSaveType());
                    _fightParam.isSkipFight = isSkip;
                    _skipFightBtn.selected = isSkip;
                }
            } else
            {
                _skipFightBtn.gameObject.SetActive(true);
                var isSkip = PrefsManager.GetFightFuncSkip(_fightParam.SkipSaveType());
                _fightParam.isSkipFight = isSkip;
                _skipFightBtn.selected = isSkip;
            }

            // The slots are filled from _setting first, and then dataSource is rebuilt from them,
            // so IsHeroChoose below reads positions that match the UI.
            RefreshFormation();

            LoadHeroListFromUI();

            HeroSelectPassInfo listInfo = new HeroSelectPassInfo();
            listInfo.heroList = _setting.heroList;
            // Marks each hero as selected when any dataSource position holds its uid.
            for (var i = 0; i < listInfo.heroList.Count; i++)
            {
                var info = listInfo.heroList[i];
                info.isSelect = IsHeroChoose(info);
            }
            listInfo.sortComparison = _setting.heroSort;
            listInfo.OnHeroChoose = OnHeroChoose;
            listInfo.IsHeroChoose = IsHeroChoose;

            _heroSelectSubPanel.Init(listInfo);
            // Save mode swaps the go sprite and the label text for the save versions.
            _goSprite.SetActive(!_fightParam.isSaveMode);
            _saveSprite.SetActive(_fightParam.isSaveMode);
            if (_fightParam.isSaveMode)
            {
                _goLabel.text = LangDefined.GetText("保存");
            }
            else
            {
                _goLabel.text = LangDefined.GetText("战斗");
            }
            //初始化战斗阵容标题
            if (transform.Find("TitleShowExtend") != null)
            {
                // The title is set only when a TitleShowExtend child exists.
                HotfixUIUtil.SetFightSettingTitle(transform.Find("TitleShowExtend"),_fightParam.fightWayType,4);
            }
        }

        /// <summary>
        /// 刷新阵容
        /// </summary>
        private void RefreshFormation()
        {
            // Mirror settings give each slot a FightMirrorInfo, and other settings give a
            // FightSettingInfo; the slot numbers passed are one-based.
            if (_setting.isMirror)
            {
                for (var i = 0; i < _items.Count; i++)
                {
                    FightMirrorInfo fightInfo = null;
                    fightInfo = _setting.GetMirrorFormaiton(i);
                    _items[i].Init(fightInfo, i + 1, _fightParam);
                }
            }
            else
            {
                for (var i = 0; i < _items.Count; i++)
                {
                    FightSettingInfo fightInfo = null;
                    fightInfo = _setting.GetFormation(i);
                    _items[i].Init(fightInfo, i + 1, _fightParam);
                }
            }
        }

        /// <summary>
        /// True when the hero's uid appears in any team's position list in dataSource.
        /// </summary>
        private bool IsHeroChoose(HeroInfo heroInfo)
        {
            var fightPositionInfo = GetIndexByHeroInfo(heroInfo, out var _);
            return fightPositionInfo != null;
        }

        /// <summary>
        /// Toggles a hero picked from the list. An unselected hero goes into the first free cell,
        /// and nothing happens when every position already holds a hero. A selected hero is
        /// cleared. If the settings forbid changes, a tip is shown instead.
        /// </summary>
        private void OnHeroChoose(HeroInfo heroInfo)
        {
            if (!_setting.canSetHeroAndPet)
            {
                UIManager.ShowFloatTips("无法更换出阵英雄", 1f);
                return;
            }
            var choose = IsHeroChoose(heroInfo);
            if (!choose)
            {
                var cell = GetFreeHeroIndex(out var type);
                if (cell == -1)
                {
                    return;
                }
                InsertHero(heroInfo, type, cell, true);
            }
            else
            {
                ClearHero(heroInfo);
            }
        }

        private HeroInfo GetHeroByUid(uint uid)
        {
            return _setting.GetHeroByUid(uid);
        }

        /// <summary>
        /// Places heroInfo at cellIndex of team type. If heroInfo already sits elsewhere, its old
        /// position takes the target cell's occupant, or uid 0 if the cell was empty, so the two
        /// swap. For example, hero A at team 0 cell 3 dropped on B at team 1 cell 5 leaves B at
        /// team 0 cell 3 and A at team 1 cell 5. Each slot that has a dataSource entry then
        /// refreshes.
        /// </summary>
        private void InsertHero(HeroInfo heroInfo, int type, int cellIndex, bool needRefresh)
        {
            // The target position is read before anything is overwritten, so its previous
            // occupant's uid and unitId can be copied to the hero's old position.
            var heroInfoClump = GetHeroByIndex(type, cellIndex);
            //交换阵容信息
            var fightInfo = GetIndexByHeroInfo(heroInfo, out var type2);
            if (fightInfo != null)
            {
                fightInfo.uid = heroInfoClump.uid;
                fightInfo.unitId = heroInfoClump.unitId;
                if (needRefresh)
                {
                    var iconB = GetFormationHeroIcon(type2, fightInfo.cellIndex);
                    if (fightInfo.uid != 0)
                    {
                        iconB.Init(GetHeroByUid(fightInfo.uid));
                    }
                    else
                    {
                        iconB.Init(null);
                    }
                }
            }
            heroInfoClump.uid = heroInfo.uid;
            heroInfoClump.unitId = heroInfo.unitId;
            //替换阵容信息
            if (needRefresh)
            {
                GetFormationHeroIcon(type, cellIndex).Init(heroInfo);
            }
            
            var dataSource = _setting.dataSource;
            for (var i = 0; i < _items.Count; i++)
            {
                FightSettingInfo settingInfo = null;
                if (i < dataSource.Count)
                {
                    settingInfo = dataSource[i];
                    _items[i].RefreshFight(settingInfo);
                }
            }
        }

        /// <summary>
        /// Finds the position with the given cellIndex in team type's list. Returns null for type
        /// -1, for an index past dataSource, or when no cell matches.
        /// </summary>
        private FightPositionInfo GetHeroByIndex(int type, int cellIndex)
        {
            var dataSource = _setting.dataSource;
            if (type != -1 && type < dataSource.Count)
            {
                var fightInfo = dataSource[type];
                for (var i = 0; i < fightInfo.list.Count; i++)
                {
                    if (fightInfo.list[i].cellIndex == cellIndex)
                    {
                        return fightInfo.list[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the teams in order for the first position whose uid equals the hero's; type
        /// reports that team's index.
        /// </summary>
        private FightPositionInfo GetIndexByHeroInfo(HeroInfo info, out int type)
        {
            var dataSource = _setting.dataSource;
            type = -1;
            for (var i = 0; i < dataSource.Count; i++)
            {
                type = i;
                var fight = dataSource[i];
                for (var j = 0; j < fight.list.Count; j++)
                {
                    if (fight.list[j].uid == info.uid)
                    {
                        return fight.list[j];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the cellIndex of the first position with uid 0, scanning teams in order and each
        /// list in order, and sets type to that team. Returns -1 when no cell is free.
        /// </summary>
        private int GetFreeHeroIndex(out int type)
        {
            var dataSource = _setting.dataSource;
            type = -1;
            for (var i = 0; i < dataSource.Count; i++)
            {
                type = i;
                var fight = dataSource[i];
                for (var j = 0; j < fight.list.Count; j++)
                {
                    if (fight.list[j].uid == 0)
                    {
                        return fight.list[j].cellIndex;
                    }
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Empties the hero's cell by resetting its icon and setting uid and unitId to 0, so the
        /// cell counts as free. Only that team's slot is refreshed.
        /// </summary>
        private void ClearHero(HeroInfo heroInfo)
        {
            var heroInfoClump = GetIndexByHeroInfo(heroInfo, out var type);
            if (heroInfoClump != null && heroInfoClump.uid != 0)
            {
                GetFormationHeroIcon(type, heroInfoClump.cellIndex).Init(null);
                heroInfoClump.uid = 0;
                heroInfoClump.unitId = 0;
                var dataSource = _setting.dataSource;
                
                if(type < dataSource.Count && type < _items.Count)
                {
                    var settingInfo = dataSource[type];
                    _items[type].RefreshFight(settingInfo);
                }
            }
        }

        /// <summary>
        /// type indexes _items directly and must be below the slot count.
        /// </summary>
        private ArenaChampionFormationHeroIcon GetFormationHeroIcon(int type, int cellIndex)
        {
            return _items[type].GetItem(cellIndex);
        }

        /// <summary>
        /// Each subscription added here is removed in OnDisable.
        /// </summary>
        public override void OnEnable()
        {
            for (var i = 0; i < _items.Count; i++)
            {
                _items[i].OnDragModelOut += PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing += PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick += OnPositionClick;
                _items[i].OnDragPetReplacing += OnDragPetReplaceing;
            }
            UIEventListener.Get(_goButton).onClick += OnGoButtonClick;
            _grid.onCustomSort += OnCustomSort;
            UIEventListener.Get(_skipFightBtn.gameObject).onClick += OnSkipBtnClick;
            UIEventListener.Get(_containerMask).onClick += OnContainerClick;

            // When the pet setting panel closes, dataSource is rebuilt from the slots so that pet
            // changes made there are included.
            UIManager.AddEventListener(HotfixUIModuleName.FairArenaPetFightSettingPanel, "OnClose", OnPetClose);
        }

        public override void OnDisable()
        {
            for (var i = 0; i < _items.Count; i++)
            {
                _items[i].OnDragModelOut -= PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing -= PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick -= OnPositionClick;
                _items[i].OnDragPetReplacing -= OnDragPetReplaceing;
            }
            UIEventListener.Get(_goButton).onClick -= OnGoButtonClick;
            _grid.onCustomSort -= OnCustomSort;
            UIEventListener.Get(_skipFightBtn.gameObject).onClick -= OnSkipBtnClick;
            UIEventListener.Get(_containerMask).onClick -= OnContainerClick;

            UIManager.RemoveEventListener(HotfixUIModuleName.FairArenaPetFightSettingPanel, "OnClose", OnPetClose);
            // After re-enabling, a save callback only refreshes until the go button is pressed
            // again.
            _isThis = false;
            // This handler is added in OnPositionClick, not in OnEnable, so it is removed here.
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

        private void OnContainerClick(GameObject go)
        {
            _containerSprite.SetActive(false);
        }

        /// <summary>
        /// Swaps _changeItem with the slot at toIndex in _items, renumbers both one-based, rebuilds
        /// dataSource and repositions the grid, which sorts by _items order. For example, moving
        /// slot 0 to index 2 swaps items 0 and 2, which then get indexes 3 and 1.
        /// </summary>
        private void OnSelectChanged(int toIndex)
        {
            if (_changeItem != null && toIndex >= 0)
            {
                if (toIndex < _items.Count)
                {
                    var changeIndex = _items.IndexOf(_changeItem);
                    if (changeIndex != -1)
                    {
                        var item = _items[toIndex];
                        _items[toIndex] = _changeItem;
                        _changeItem.index = toIndex + 1;

                        _items[changeIndex] = item;
                        item.index = changeIndex + 1;
                        
                        LoadHeroListFromUI();
                        // When heroes and pets are locked, the stored fight indexes under
                        // ChallengeBoss plus each of the two positions are swapped as well, and
                        // OnAttackIndexChange listeners are invoked.
                        if (!_setting.canSetHeroAndPet)
                        {
                            var changeKey = (int)ImmortalFormationType.ChallengeBoss + toIndex;
                            var changeValue = HotfixPlayerPrefsUtil.GetImmortalFightIndex(changeKey);

                            var key = (int)ImmortalFormationType.ChallengeBoss + changeIndex;
                            var value = HotfixPlayerPrefsUtil.GetImmortalFightIndex(key);

                            HotfixPlayerPrefsUtil.SetImmortalFightIndex(changeKey, value);
                            HotfixPlayerPrefsUtil.SetImmortalFightIndex(key, changeValue);
                            ImmortalArrayUtil.OnAttackIndexChange?.Invoke();
                        }
                    }
                }
                // The grid repositions whenever a slot is pending and the index is non-negative,
                // even if no swap happened.
                _grid.Reposition();
            }

            _containerSprite.SetActive(false);
        }

        /// <summary>
        /// When the skip function has a definition, the toggle flips only if IsOpen allows it; with
        /// no definition it always flips. The new state is copied to _fightParam.
        /// </summary>
        private void OnSkipBtnClick(GameObject go)
        {
            var skipFuncId = _fightParam.SkipFuncId();
            var def = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)skipFuncId);
            if (def != null)
            {
                if (LevelOpenVerify.IsOpen(def, true))
                {
                    _skipFightBtn.selected = !_skipFightBtn.selected;
                    _fightParam.isSkipFight = _skipFightBtn.selected;
                }
            } else
            {
                _skipFightBtn.selected = !_skipFightBtn.selected;
                _fightParam.isSkipFight = _skipFightBtn.selected;
            }
        }

        private void OnPetClose(object obj)
        {
            LoadHeroListFromUI();
        }

        /// <summary>
        /// Orders grid children by the position of their ThroneArenaFormationItem in _items;
        /// children without one compare as equal.
        /// </summary>
        private int OnCustomSort(Transform x, Transform y)
        {
            var itemX = x.GetComponent<HotfixItem>().panel as ThroneArenaFormationItem;
            var itemY = y.GetComponent<HotfixItem>().panel as ThroneArenaFormationItem;
            
            if (itemX != null && itemY != null)
            {
                var indexX = _items.IndexOf(itemX);
                var indexY = _items.IndexOf(itemY);
                if (indexX < indexY)
                {
                    return -1;
                }

                if (indexX > indexY)
                {
                    return 1;
                }
                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Remembers the clicked slot and shows the reorder bar with that slot's index selected.
        /// The handler is detached while SelectIndex is set, so setting it cannot call
        /// OnSelectChanged. Removing before adding also keeps a single subscription across repeated
        /// clicks.
        /// </summary>
        private void OnPositionClick(object obj)
        {
            var item = obj as ThroneArenaFormationItem;
            if (item != null)
            {
                var index = _items.IndexOf(item);
                if (index >= 0)
                {
                    _changeItem = item;
                    _containerSprite.SetActive(true);
                    _containerBar.OnSelectChanged -= OnSelectChanged;
                    _containerBar.SelectIndex = index;
                    _containerBar.OnSelectChanged += OnSelectChanged;
                }
            }
        }

        /// <summary>
        /// Only flags the request and calls onClickSave; the result comes back through
        /// OnSaveFormationCallBack.
        /// </summary>
        private void OnGoButtonClick(GameObject go)
        {
            _isThis = true;
            _setting.onClickSave?.Invoke();
        }

        /// <summary>
        /// Called after a save. If this panel started the save, _fightParam is stored on
        /// FightManager.tempFightParam and goCallBack runs; in save mode a tip is then shown and
        /// the panel is hidden. A save started elsewhere only redraws the slots from _setting.
        /// </summary>
        public void OnSaveFormationCallBack()
        {
            if (_isThis)
            {
                _isThis = false;
                FightManager.tempFightParam = _fightParam;
                _fightParam.goCallBack?.Invoke(_fightParam);

                if (_fightParam.isSaveMode)
                {
                    UIManager.ShowFloatTips("保存阵容成功", 1f);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
            } else
            {
                RefreshFormation();
            }
        }

        /// <summary>
        /// A hero icon dragged off the formation is cleared from dataSource, and that hero's entry
        /// in the list is redrawn.
        /// </summary>
        private void PositionPanel_OnDragModelOut(object model)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            var heroInfo = (model as ArenaChampionFormationHeroIcon).heroInfo;
            if (heroInfo != null)
            {
                ClearHero(heroInfo);

                _heroSelectSubPanel.RefreshItem(heroInfo);
            }
        }

        /// <summary>
        /// Dropping one hero icon on another moves the source hero into the target icon's cell
        /// through InsertHero, swapping the two when the source was placed. Always returns 0.
        /// </summary>
        private int PositionPanel_OnDragReplacing(object source, object target)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return 0;
            }
            var iconA = source as ArenaChampionFormationHeroIcon;
            var iconB = target as ArenaChampionFormationHeroIcon;

            var heroA = iconA.heroInfo;

            var cell = GetIconIndex(iconB, out var type);

            InsertHero(heroA, type, cell, true);
            return 0;
        }

        /// <summary>
        /// Finds which slot holds icon and maps its UI index to a cell index, using the same
        /// mapping as LoadHeroListFromUI; returns -1 when no slot holds it.
        /// </summary>
        private int GetIconIndex(ArenaChampionFormationHeroIcon icon, out int type)
        {
            type = 0;
            for (var i = 0; i < _items.Count; i++)
            {
                var icons = _items[i].GetIcons();
                type = i;
                var index = icons.IndexOf(icon);
                if (index != -1)
                {
                    return UnitFightPlace.GetCellIndexByUIIndex(index);
                }
            }
            
            return -1;
        }

        /// <summary>
        /// Swaps pets between two slot pet icons. Nothing happens if the source uid matches no pet.
        /// The source shows the target's pet or is cleared, and the target shows the source pet.
        /// Both slots' petInfo values swap. When both indexes are within dataSource, both petLists
        /// are rebuilt at cell 21. All slots then refresh, and each PetDependShow child is redrawn.
        /// </summary>
        private void OnDragPetReplaceing(ArenaPetIconItem source, ArenaPetIconItem target)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            var sourceInfo = _setting.GetPetByUid(source.uid);
            if (sourceInfo != null)
            {
                //替换
                var petInfo = _setting.GetPetByUid(target.uid);
                if (petInfo != null)
                {
                    if (petInfo.definition != null)
                    {
                        source.InitPet(petInfo.headIconId);
                    }
                    source.SetUid(petInfo.uid);
                }
                else
                {
                    source.Clear();
                }
                // 替换数据
                var sourceIndex = source.index;
                var targetIndex = target.index;
                //不加阵容切换的话  可以直接替换宠物信息
                _items[source.index].petInfo = petInfo;
                _items[target.index].petInfo = sourceInfo;
                //fight内部刷新
                if (sourceIndex < _setting.dataSource.Count && targetIndex < _setting.dataSource.Count)
                {
                    var resource = _setting.dataSource[targetIndex].petList;
                    resource.Clear();
                    if (sourceInfo != null)
                    {
                        var info = new FightPositionInfo();
                        info.uid = sourceInfo.uid;
                        info.unitId = sourceInfo.petId;
                        info.cellIndex = 21;
                        resource.Add(info);
                    }

                    var sourcePosList = _setting.dataSource[sourceIndex].petList;
                    sourcePosList.Clear();
                    if (petInfo != null)
                    {
                        var info = new FightPositionInfo();
                        info.uid = petInfo.uid;
                        info.unitId = petInfo.petId;
                        info.cellIndex = 21;
                        sourcePosList.Add(info);
                    }
                }

                //刷新
                target.InitPet(sourceInfo.headIconId);
                target.SetUid(sourceInfo.uid);

                var dataSource = _setting.dataSource;
                for (var i = 0; i < _items.Count; i++)
                {
                    FightSettingInfo fightInfo = null;
                    if (i < dataSource.Count)
                    {
                        fightInfo = dataSource[i];
                        _items[i].RefreshFight(fightInfo);
                    }
                }
                var dependExpendTrans = source.transform.Find("PetDependShow");
                if (dependExpendTrans != null)
                {
                    HotfixUIUtil.AddPetDependExpend(dependExpendTrans, petInfo, UIWidget.Pivot.Center);
                }
                var targetDependTrans = target.transform.Find("PetDependShow");
                if (targetDependTrans != null)
                {
                    HotfixUIUtil.AddPetDependExpend(targetDependTrans, sourceInfo, UIWidget.Pivot.Center);
                }
            }
        }
    }
}
