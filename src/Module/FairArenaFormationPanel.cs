/*
 * Lets the player fill three formation slots, each a FairArenaFormationItem, by picking heroes
 * from a HeroSelectSubPanel, dragging hero and pet icons between slots, and reordering whole slots
 * through a tab popup. Init loads the saved formations into the items with RefreshFormation, then
 * LoadHeroListFromUI copies what the items show into the shared
 * FairArenaManager.tempFormationList. Later edits change that list directly and push it back to
 * the items with RefreshFight. Slot i always stands for fightWayType + i. The go button starts a
 * save, and the OnFormationSave callback either runs the fight parameter's callback or reloads the
 * formations.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.App.Fight;
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.Misc;
using Dalnoro.App.Prefs;
using Dalnoro.App.User;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class FairArenaFormationPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Position in this list is the slot order. OnSelectChanged swaps entries, so an item's
        /// place here, not its GameObject name, decides which fightWayType offset it is saved under
        /// and where the grid lays it out.
        /// </summary>
        private List<FairArenaFormationItem> _items = new List<FairArenaFormationItem>();
        private HeroSelectSubPanel _heroSelectSubPanel;
        private ToggleButton _skipFightBtn;
        private GameObject _goButton;
        private GameObject _goSprite;
        private GameObject _saveSprite;
        private UILabel _goLabel;
        private UIGrid _grid;
        private FightParam _fightParam;
        /// <summary>
        /// Popup holding the slot tab bar and a mask. OnPositionClick opens it, and a mask click or
        /// any tab selection closes it.
        /// </summary>
        private GameObject _containerSprite = null;

        private GameObject _containerMask;
        private TabBar _containerBar;
        /// <summary>
        /// The slot whose position button was last clicked, which the next tab selection moves.
        /// Init clears it.
        /// </summary>
        private FairArenaFormationItem _changeItem;
        private UIDynamicLoader _uIDynamic;
        /// <summary>
        /// Set only by the go button and cleared by OnSaveFormationCallBack or OnDisable. It lets a
        /// save reply that this panel started be told apart from saves raised elsewhere.
        /// </summary>
        private bool _isThis;
        public override void Awake()
        {
            maskClickClose = false;
            _uIDynamic = transform.AddComponent<UIDynamicLoader>();
            _grid = transform.Find("Container").GetComponent<UIGrid>();
            // Wires exactly three items from the children with suffix 0 to 2. Each HotfixItem is
            // created from the formation item's type name and its panel is cast back, so _items
            // follows child order until a swap.
            for (int i = 0; i < 3; i++)
            {
                HotfixItem item = transform.Find("Container/ArenaCampionFormationItem" + i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(FairArenaFormationItem).Name);
                _items.Add(item.panel as FairArenaFormationItem);
            }
            _heroSelectSubPanel = transform.Find("HeroList").AddComponent<HeroSelectSubPanel>();
            _goButton = transform.Find("GoButton").gameObject;
            _saveSprite = _goButton.transform.Find("SaveSprite").gameObject;
            _goSprite = _goButton.transform.Find("GoSprite").gameObject;
            _goLabel = _goButton.transform.Find("Label").GetComponent<UILabel>();

            _skipFightBtn = transform.Find("SkipFightBtn").GetComponent<ToggleButton>();
            _containerSprite = transform.Find("ContainerSprite").gameObject;
            _containerBar = _containerSprite.transform.Find("Grid").AddComponent<TabBar>();
            _containerBar.Initialize(0);
            _containerMask = _containerSprite.transform.Find("Mask").gameObject;
        }

        /// <summary>
        /// Rebuilds tempFormationList from the icons and pets the items currently display, one
        /// FightSettingInfo per item in _items order. Each one gets fightWayType + itemIndex, so a
        /// base of 10 gives 10, 11 and 12. An icon with no hero still adds an entry with uid 0, and
        /// GetFreeHeroIndex and the drop logic rely on those empty cells existing.
        /// </summary>
        private void LoadHeroListFromUI()
        {
            List<FightSettingInfo> formationList = FairArenaManager.tempFormationList;
            formationList.Clear();
            for (int itemIndex = 0; itemIndex < _items.Count; itemIndex++)
            {
                List<ArenaChampionFormationHeroIcon> icons = _items[itemIndex].GetIcons();
                FightSettingInfo fightSettingInfo = null;
                if (itemIndex < formationList.Count)
                {
                    fightSettingInfo = formationList[itemIndex];
                }
                else
                {
                    fightSettingInfo = new FightSettingInfo();
                    formationList.Add(fightSettingInfo);
                }
                fightSettingInfo.fightWayType = _fightParam.fightWayType + itemIndex;
                fightSettingInfo.list.Clear();
                for (int i = 0; i < icons.Count; i++)
                {
                    FightPositionInfo info = new FightPositionInfo();
                    ArenaChampionFormationHeroIcon icon = icons[i];
                    if (icon.heroInfo != null)
                    {
                        info.uid = icon.heroInfo.uid;
                        info.unitId = icon.heroInfo.unitId;
                    }
                    // The UI index is turned into a fight cell through UnitFightPlace.
                    // GetIconIndex uses the same mapping, so cell lookups in GetHeroByIndex match
                    // what is written here.
                    info.cellIndex = UnitFightPlace.GetCellIndexByUIIndex(i);
                    fightSettingInfo.list.Add(info);
                }
                // A slot's pet list holds at most one entry, added only when the item has a
                // petInfo.
                fightSettingInfo.petList.Clear();
                if (_items[itemIndex].petInfo != null)
                {
                    FightPositionInfo info = new FightPositionInfo();
                    info.uid = _items[itemIndex].petInfo.uid;
                    info.unitId = _items[itemIndex].petInfo.petId;
                    info.cellIndex = 21;
                    fightSettingInfo.petList.Add(info);
                }
            }
        }

        /// <summary>
        /// When obj is not a FightParam, the _fightParam from the previous call is kept.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _changeItem = null;
            _containerSprite.SetActive(false);

            if (obj is FightParam)
            {
                _fightParam = obj as FightParam;
            }
            // If no scene is set, one is resolved from the level's section background preview, or
            // picked at random when there is no level. It is stored back into _fightParam. Every
            // branch then loads the background from Dynamic/Bg with that scene's bgPanelId.
            if (_fightParam.sceneDef == null)
            {
                if (_fightParam.levelDefinition != null)
                {
                    SectionDefinition sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(_fightParam.levelDefinition.sectionId);
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);

                    _uIDynamic.Init("Dynamic/Bg",
                            _fightParam.sceneDef.bgPanelId, true, null);
                }
                else
                {
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    _uIDynamic.Init("Dynamic/Bg",
                            _fightParam.sceneDef.bgPanelId, true, null);
                }
            }
            else
            {
                _uIDynamic.Init("Dynamic/Bg",
                            _fightParam.sceneDef.bgPanelId, true, null);
            }

            Dalnoro.Enums.FuncFixedId skipFuncId = _fightParam.SkipFuncId();
            // The skip toggle is hidden by default. It is shown only when its function definition
            // exists and is visible or open. In that case the saved preference sets both
            // isSkipFight and the toggle. Otherwise isSkipFight is left unchanged.
            _skipFightBtn.gameObject.SetActive(false);
            var funDef = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)skipFuncId);
            if (funDef != null)
            {
                if (funDef.isVisible || LevelOpenVerify.IsOpen(funDef, showTips: false))
                {
                    _skipFightBtn.gameObject.SetActive(true);
                    bool skipFight = PrefsManager.GetFightFuncSkip(_fightParam.SkipSaveType());
                    _fightParam.isSkipFight = skipFight;
                    _skipFightBtn.selected = skipFight;
                }
            }

            // The order matters. The items must first show the saved formations so that
            // LoadHeroListFromUI copies them into tempFormationList. IsHeroChoose reads that list
            // when it sets each hero's isSelect flag below.
            RefreshFormation();

            LoadHeroListFromUI();
            HeroSelectPassInfo passInfo = new HeroSelectPassInfo();
            passInfo.heroList = FairArenaManager.heroList;
            for (int i = 0; i < passInfo.heroList.Count; i++)
            {
                HeroInfo hero = passInfo.heroList[i];
                hero.isSelect = IsHeroChoose(hero);
            }
            passInfo.sortComparison = FairArenaManager.HeroSort;
            // The sub panel calls OnHeroChoose to toggle a hero in or out, and IsHeroChoose to
            // draw its selection state.
            passInfo.OnHeroChoose = OnHeroChoose;
            passInfo.IsHeroChoose = IsHeroChoose;
            _heroSelectSubPanel.Init(passInfo);


            // Save mode swaps the button sprite and picks the other localized label text.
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
        }

        /// <summary>
        /// Item i is given the stored formation for fightWayType + i and the display number i + 1.
        /// </summary>
        private void RefreshFormation()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                FightSettingInfo info = FairArenaManager.GetFormation(_fightParam.fightWayType + i);
                _items[i].Init(info, i + 1, _fightParam);
            }
        }

        /// <summary>
        /// True when the hero's uid appears in any position entry of any slot in tempFormationList.
        /// </summary>
        private bool IsHeroChoose(HeroInfo heroInfo)
        {
            return GetIndexByHeroInfo(heroInfo, out _) != null;
        }

        /// <summary>
        /// A hero not yet placed goes into the first free cell, scanning slots in order and then
        /// cells. When every cell is taken (-1), nothing happens. A hero already placed is removed
        /// instead.
        /// </summary>
        private void OnHeroChoose(HeroInfo heroInfo)
        {
            if (!IsHeroChoose(heroInfo))
            {
                int type, cellIndex;
                cellIndex = GetFreeHeroIndex(out type);
                if (cellIndex == -1) return;
                InsertHero(heroInfo, type, cellIndex, true);
            }
            else
            {
                ClearHero(heroInfo);
            }
        }

        /// <summary>
        /// Puts heroInfo into cell (type, cellIndex). If the hero already sits elsewhere, that old
        /// entry first takes whatever occupied the target, so a move between occupied cells swaps
        /// the two heroes. For example, A in slot 0 dragged onto B in slot 1 leaves B in A's old
        /// cell and A in B's. The target is read before it is overwritten, which is why the old
        /// entry must be updated first.
        /// </summary>
        private void InsertHero(HeroInfo heroInfo, int type, int cellIndex, bool needRefresh)
        {
            FightPositionInfo replaceInfo = GetHeroByIndex(type, cellIndex);
            FightPositionInfo info = GetIndexByHeroInfo(heroInfo, out int replaceType);
            if (info != null)
            {
                info.uid = replaceInfo.uid;
                info.unitId = replaceInfo.unitId;

                if (needRefresh)
                {
                    // Redraws the hero's old cell with the hero that was swapped into it, or
                    // empties it when the target had uid 0.
                    ArenaChampionFormationHeroIcon iconChange = GetFormationHeroIcon(replaceType, info.cellIndex);
                    if (info.uid != 0)
                    {
                        iconChange.Init(FairArenaManager.GetHeroInfoByUid(info.uid));
                    }
                    else
                    {
                        iconChange.Init(null);
                    }
                }
            }

            replaceInfo.uid = heroInfo.uid;
            replaceInfo.unitId = heroInfo.unitId;

            if (needRefresh)
            {
                GetFormationHeroIcon(type, cellIndex).Init(heroInfo);
            }

            // Every item is refreshed, because a swap can change two slots.
            List<FightSettingInfo> formationList = FairArenaManager.tempFormationList;
            for (int itemIndex = 0; itemIndex < _items.Count; itemIndex++)
            {
                FightSettingInfo fightSettingInfo = null;
                if (itemIndex < formationList.Count)
                {
                    fightSettingInfo = formationList[itemIndex];
                    _items[itemIndex].RefreshFight(fightSettingInfo);
                }
            }
        }

        /// <summary>
        /// Finds the entry with this cellIndex in slot type. It returns null for type -1, a slot
        /// beyond the list, or a cell that is not found.
        /// </summary>
        private FightPositionInfo GetHeroByIndex(int type, int cellIndex)
        {
            List<FightSettingInfo> formationList = FairArenaManager.tempFormationList;
            if (type != -1 && type < formationList.Count)
            {
                FightSettingInfo fightSettingInfo = formationList[type];
                for (int i = 0; i < fightSettingInfo.list.Count; i++)
                {
                    if (fightSettingInfo.list[i].cellIndex == cellIndex)
                    {
                        return fightSettingInfo.list[i];
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the first entry, by slot then cell, whose uid matches, and sets type to its
        /// slot. When nothing matches, the return is null and type holds the last slot scanned, so
        /// callers must test the return value.
        /// </summary>
        private FightPositionInfo GetIndexByHeroInfo(HeroInfo info, out int type)
        {
            List<FightSettingInfo> formationList = FairArenaManager.tempFormationList;
            type = -1;
            for (int itemIndex = 0; itemIndex < formationList.Count; itemIndex++)
            {
                type = itemIndex;
                FightSettingInfo fightSettingInfo = formationList[itemIndex];
                for (int i = 0; i < fightSettingInfo.list.Count; i++)
                {
                    if (fightSettingInfo.list[i].uid == info.uid)
                    {
                        return fightSettingInfo.list[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the cellIndex of the first uid-0 entry and sets type to its slot. For example,
        /// if slot 0 is full and slot 1's first empty entry sits at UI index 2, the result is type
        /// 1 with that index's mapped cell. It returns -1 when no cell is free.
        /// </summary>
        private int GetFreeHeroIndex(out int type)
        {
            List<FightSettingInfo> formationList = FairArenaManager.tempFormationList;
            type = -1;
            for (int itemIndex = 0; itemIndex < formationList.Count; itemIndex++)
            {
                type = itemIndex;
                FightSettingInfo fightSettingInfo = formationList[itemIndex];
                for (int i = 0; i < fightSettingInfo.list.Count; i++)
                {
                    if (fightSettingInfo.list[i].uid == 0)
                    {
                        return fightSettingInfo.list[i].cellIndex;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Only a placed hero is cleared. The icon is emptied first, while type and cellIndex are
        /// still known. Then the entry's uid and unitId are zeroed and only that slot is refreshed.
        /// </summary>
        private void ClearHero(HeroInfo heroInfo)
        {
            FightPositionInfo info = GetIndexByHeroInfo(heroInfo, out int type);

            if (info != null && info.uid != 0)
            {
                GetFormationHeroIcon(type, info.cellIndex).Init(null);

                info.uid = 0;
                info.unitId = 0;

                List<FightSettingInfo> formationList = FairArenaManager.tempFormationList;
                if (type < formationList.Count && type < _items.Count)
                {
                    FightSettingInfo fightSettingInfo = formationList[type];
                    _items[type].RefreshFight(fightSettingInfo);
                }
            }
        }

        /// <summary>
        /// Expects type to be a valid index into _items.
        /// </summary>
        private ArenaChampionFormationHeroIcon GetFormationHeroIcon(int type, int cellIndex)
        {
            return _items[type].GetItem(cellIndex);
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so showing the panel again
        /// does not make handlers fire twice. The tab bar's OnSelectChanged is added in
        /// OnPositionClick instead.
        /// </summary>
        public override void OnEnable()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].OnDragModelOut += PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing += PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick += OnPositionClick;
                _items[i].OnDragPetReplacing += OnDragPetReplaceing;
            }
            UIEventListener.Get(_goButton).onClick += OnGoButtonClick;
            _grid.onCustomSort += OnCustomSort;

            UIEventListener.Get(_skipFightBtn).onClick += OnSkipBtnClick;

            UIEventListener.Get(_containerMask).onClick += OnContainerClick;

            FairArenaManager.OnFormationSave += OnSaveFormationCallBack;
            UIManager.AddEventListener(HotfixUIModuleName.FairArenaPetFightSettingPanel, "OnClose", OnPetClose);
        }

        public override void OnDisable()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].OnDragModelOut -= PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing -= PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick -= OnPositionClick;
                _items[i].OnDragPetReplacing -= OnDragPetReplaceing;
            }
            UIEventListener.Get(_goButton).onClick -= OnGoButtonClick;
            _grid.onCustomSort -= OnCustomSort;
            UIEventListener.Get(_skipFightBtn).onClick -= OnSkipBtnClick;
            UIEventListener.Get(_containerMask).onClick -= OnContainerClick;

            FairArenaManager.OnFormationSave -= OnSaveFormationCallBack;

            UIManager.RemoveEventListener(HotfixUIModuleName.FairArenaPetFightSettingPanel, "OnClose", OnPetClose);

            // Clears any pending go click, so a later enable does not treat an unrelated save as
            // this panel's.
            _isThis = false;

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
        /// Moves _changeItem to the chosen tab position by swapping it with the item there and
        /// renumbering both. With [A, B, C], clicking C and picking tab 0 gives [C, B, A] numbered
        /// 1 to 3. LoadHeroListFromUI then rewrites tempFormationList, so each slot's entries take
        /// the fightWayType offset of its new position.
        /// </summary>
        private void OnSelectChanged(int toIndex)
        {
            if (_changeItem != null && toIndex >= 0)
            {
                if (toIndex < _items.Count)
                {
                    //交换
                    int fromIndex = _items.IndexOf(_changeItem);
                    if (fromIndex != -1)
                    {
                        FairArenaFormationItem _tempItem = _items[toIndex];

                        _items[toIndex] = _changeItem;
                        _changeItem.index = toIndex + 1;

                        _items[fromIndex] = _tempItem;
                        _tempItem.index = fromIndex + 1;

                        //更改阵容编辑列表
                        LoadHeroListFromUI();
                    }
                }
                // Reposition lays the grid out through OnCustomSort, which follows the new _items
                // order.
                _grid.Reposition();
            }
            _containerSprite.SetActive(false);
        }


        /// <summary>
        /// The toggle flips only when the skip function is open, and tips are shown if it is not.
        /// Otherwise both the toggle and isSkipFight are forced off.
        /// </summary>
        private void OnSkipBtnClick(GameObject go)
        {
            FuncFixedId skipFuncId = _fightParam.SkipFuncId();
            var funDef = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)skipFuncId);
            if (funDef != null && LevelOpenVerify.IsOpen(funDef, showTips: true))
            {
                _skipFightBtn.selected = !_skipFightBtn.selected;
                _fightParam.isSkipFight = _skipFightBtn.selected;
            }
            else
            {
                _fightParam.isSkipFight = false;
                _skipFightBtn.selected = false;
            }
        }

        /// <summary>
        /// Rebuilds tempFormationList from the items whenever the pet setting panel raises OnClose.
        /// </summary>
        private void OnPetClose(object obj)
        {
            LoadHeroListFromUI();
        }

        /// <summary>
        /// Orders grid children by their item's position in _items. Children without a formation
        /// item compare as equal.
        /// </summary>
        private int OnCustomSort(Transform x, Transform y)
        {
            FairArenaFormationItem xItem = x.GetComponent<HotfixItem>().panel as FairArenaFormationItem;
            FairArenaFormationItem yItem = y.GetComponent<HotfixItem>().panel as FairArenaFormationItem;
            if (xItem != null && yItem != null)
            {
                int xIndex = _items.IndexOf(xItem);
                int yIndex = _items.IndexOf(yItem);

                if (xIndex < yIndex) return -1;
                if (xIndex > yIndex) return 1;
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Opens the popup for this item. The handler is removed before SelectIndex is set to the
        /// item's own position and added back after, so the preset does not trigger a swap and
        /// repeated clicks do not stack subscriptions.
        /// </summary>
        private void OnPositionClick(object obj)
        {
            FairArenaFormationItem item = obj as FairArenaFormationItem;
            if (item != null)
            {
                int index = _items.IndexOf(item);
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

        private void OnGoButtonClick(GameObject go)
        {
            // Marked before the save request so the callback can tell this save apart.
            _isThis = true;
            FairArenaManager.SaveFormations3(_fightParam.fightWayType);
        }

        /// <summary>
        /// For a save this panel started, the fight parameter is stored in
        /// FightManager.tempFightParam and goCallBack is invoked. In save mode a tip is also shown
        /// and the panel is hidden. Any other save only reloads the items from the stored
        /// formations.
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
                    UIManager.HideModule(HotfixUIModuleName.FairArenaFormationPanel, true);
                }
            }
            else
            {
                RefreshFormation();
            }
        }

        /// <summary>
        /// Dragging an icon out removes its hero from the formation, and the hero's list entry is
        /// redrawn so its selected mark clears.
        /// </summary>
        private void PositionPanel_OnDragModelOut(object model)
        {
            HeroInfo heroInfo = (model as ArenaChampionFormationHeroIcon).heroInfo;
            if (heroInfo != null)
            {
                ClearHero(heroInfo);
                _heroSelectSubPanel.RefreshItem(heroInfo);
            }
        }

        /// <summary>
        /// Dropping onto another icon resolves that icon's slot and cell, then uses InsertHero,
        /// which swaps when the target is occupied. The return value is always 0.
        /// </summary>
        private int PositionPanel_OnDragReplacing(object source, object target)
        {
            ArenaChampionFormationHeroIcon sourceIcon = source as ArenaChampionFormationHeroIcon;
            ArenaChampionFormationHeroIcon targetIcon = target as ArenaChampionFormationHeroIcon;

            HeroInfo heroInfo = sourceIcon.heroInfo;
            int type, cellIndex;
            cellIndex = GetIconIndex(targetIcon, out type);
            InsertHero(heroInfo, type, cellIndex, true);
            return 0;
        }

        /// <summary>
        /// Searches the items in order and returns the mapped cell of the icon's UI index, with
        /// type set to its slot. It returns -1 when the icon belongs to no item, and type is then
        /// the last slot.
        /// </summary>
        private int GetIconIndex(ArenaChampionFormationHeroIcon icon, out int type)
        {
            type = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                List<ArenaChampionFormationHeroIcon> icons = _items[i].GetIcons();
                type = i;
                int index = icons.IndexOf(icon);
                if (index != -1)
                {
                    return UnitFightPlace.GetCellIndexByUIIndex(index);
                }
            }
            return -1;
        }

        /// <summary>
        /// Swaps pets between two slots. The source icon takes the target's pet or is cleared, the
        /// items' petInfo values are exchanged, and both petLists are rebuilt. The target icon then
        /// shows the source pet, and all items are refreshed. For example, pet X dragged from slot
        /// 0 onto an empty slot 2 leaves slot 0 empty and slot 2 holding X. Nothing happens when
        /// the source uid has no pet info.
        /// </summary>
        private void OnDragPetReplaceing(ArenaPetIconItem source, ArenaPetIconItem target)
        {
            PetNewInfo sourceInfo = FairArenaManager.GetPetInfoByUid(source.uid);
            if (sourceInfo != null)
            {
                PetNewInfo targetInfo = FairArenaManager.GetPetInfoByUid(target.uid);
                if (targetInfo != null)
                {
                    if (targetInfo.definition != null)
                    {
                        source.InitPet(targetInfo.headIconId);
                    }
                    source.SetUid((targetInfo.uid));
                }
                else
                {
                    source.Clear();
                }

                int currentIndex = source.index;
                int targetIndex = target.index;

                // The icons' index values are used directly as zero-based positions in _items and
                // tempFormationList, so they must be valid slot indexes.
                _items[source.index].petInfo = targetInfo;
                _items[target.index].petInfo = sourceInfo;
                //在临时阵容表里
                if (currentIndex < FairArenaManager.tempFormationList.Count
                    && targetIndex < FairArenaManager.tempFormationList.Count)
                {
                    // Pet entries written here use cell 21, as in LoadHeroListFromUI.
                    List<FightPositionInfo> list = FairArenaManager.tempFormationList[targetIndex].petList;
                    list.Clear();
                    if (sourceInfo != null)
                    {
                        FightPositionInfo info = new FightPositionInfo();
                        info.uid = sourceInfo.uid;
                        info.unitId = sourceInfo.petId;
                        info.cellIndex = 21;
                        list.Add(info);
                    }

                    list = FairArenaManager.tempFormationList[currentIndex].petList;
                    list.Clear();
                    if (targetInfo != null)
                    {
                        FightPositionInfo info = new FightPositionInfo();
                        info.uid = targetInfo.uid;
                        info.unitId = targetInfo.petId;
                        info.cellIndex = 21;
                        list.Add(info);
                    }
                }
                target.InitPet(sourceInfo.headIconId);
                target.SetUid((sourceInfo.uid));

                List<FightSettingInfo> formationList = FairArenaManager.tempFormationList;
                for (int itemIndex = 0; itemIndex < _items.Count; itemIndex++)
                {
                    FightSettingInfo fightSettingInfo = null;
                    if (itemIndex < formationList.Count)
                    {
                        fightSettingInfo = formationList[itemIndex];
                        _items[itemIndex].RefreshFight(fightSettingInfo);
                    }
                }

            }
        }
    }
}
