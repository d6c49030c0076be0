/*
 * Lets the player arrange three gear formations, stored under keys 81, 82 and 83, and save them.
 * On Init it copies each stored formation into GearManager's temporary hero and pet lists and
 * builds the three GearFormationItem views. Hero picks, drags and pet swaps then edit those
 * temporary lists, where cell i*6+j is slot j of group i, and refresh the matching icons and fight
 * power. Reordering groups through the position tab bar swaps the items in _items and re-reads the
 * lists from the icons. The Go button sends the save with the current shareType, and the save
 * callback closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Gear;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module 
{
	public class GearFormationPanel : IGameHotFixPanelInterface
	{
		/// <summary>
		/// Static, so its value outlives one opening of the panel; Init resets it from
		/// GearManager.shareType, falling back to 81 when that is 0, and OnSelectChanged moves it
		/// to the new fight type of whichever item is shared.
		/// </summary>
		public static int shareType;
        private UILabel _fightLabel;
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
        /// Order in this list is the display order: OnCustomSort sorts grid children by it, and
        /// item i owns cells i*6 to i*6+5 of the temporary hero list and pet slot i.
        /// </summary>
        private List<GearFormationItem> _items = new List<GearFormationItem>();
		/// <summary>
		/// Item whose position button was pressed last; OnSelectChanged moves it to the chosen tab,
		/// and Init clears it.
		/// </summary>
		private GearFormationItem _changeItem;
		private UIDynamicLoader _uIDynamic;

		public override void Awake()
		{			
            maskClickClose = false;
            _uIDynamic = transform.AddComponent<UIDynamicLoader>();
			//阵容
			_grid = transform.Find("Container").GetComponent<UIGrid>();
			// Exactly three groups are built, matching the 81, 82 and 83 formations and the % 3 in
			// GetIndex and GetFormationHeroIcon.
			for (int i = 0; i < 3; i++)
			{
				// Each child is driven through a HotfixItem whose panel is the GearFormationItem
				// instance kept in _items.
				HotfixItem item = transform.Find("Container/GearFormationItem" + i).AddComponent<HotfixItem>();
				item.InitWithHotfixName(typeof(GearFormationItem).Name);
				_items.Add(item.panel as GearFormationItem);
			}
			// 阵容英雄列表
			_heroSelectSubPanel = transform.Find("HeroList").AddComponent<HeroSelectSubPanel>();
			_fightLabel = transform.Find("FightPowerLabel").GetComponent<UILabel>();
			_goButton = transform.Find("GoButton").gameObject;
            _saveSprite = _goButton.transform.Find("SaveSprite").gameObject;
            _goSprite = _goButton.transform.Find("GoSprite").gameObject;
            _goLabel = _goButton.transform.Find("Label").GetComponent<UILabel>();
			//跳过战斗
            _skipFightBtn = transform.Find("SkipFightBtn").GetComponent<ToggleButton>();
            //position
            _containerSprite = transform.Find("ContainerSprite").gameObject;
            _containerBar = _containerSprite.transform.Find("Grid").AddComponent<TabBar>();
            _containerBar.Initialize(0);
            _containerMask = _containerSprite.transform.Find("Mask").gameObject;
		}

        /// <summary>
        /// Rebuilds the temporary lists from what the icons currently show: icon j of item i goes
        /// to cell i*6+j and the item's pet to pet slot i, e.g. the third icon of the second item
        /// lands in cell 1*6+2 = 8. Needed after items are reordered, because cells follow list
        /// position rather than the item.
        /// </summary>
        private void LoadHeroListFromUI()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                List<ArenaChampionFormationHeroIcon> list = _items[i].GetIcons();
                for (int j = 0; j < list.Count; j++)
                {
                    GearManager.SetTempHeroListInfo(list[j].heroInfo, i * 6 + j);
                }
                GearManager.SetTempPetListInfo(_items[i].petInfo, i);
            }
        }

        /// <summary>
        /// obj replaces the stored FightParam only when it is one; otherwise the previous
        /// _fightParam is reused.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            shareType = GearManager.shareType;
            if (shareType == 0)
            {
                shareType = 81;
            }
            _changeItem = null;
            _containerSprite.SetActive(false);
            if (obj is FightParam)
            {
                _fightParam = obj as FightParam;
            }
            // A missing scene is taken from the level's section preview background, or chosen at
            // random when there is no level, and is written back into _fightParam so later opens
            // reuse it; the background panel is loaded in every branch.
            if (_fightParam.sceneDef == null)
            {
                if (_fightParam.levelDefinition != null)
                {
                    SectionDefinition sectionDefinition = DuplicateDefined.GetInstance().GetSectionDefinition(_fightParam.levelDefinition.sectionId);
                    _fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDefinition.bgPreview);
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
            //跳过战斗
            _skipFightBtn.gameObject.SetActive(false);
            // Seed GearManager's temporary lists from the three saved formations; every later edit
            // in this panel works on those lists, not on the saved FightSettingInfo objects.
            FightSettingInfo _info1 = FightManager.formationHandler.GetFormation(81);
            FightSettingInfo _info2 = FightManager.formationHandler.GetFormation(82);
            FightSettingInfo _info3 = FightManager.formationHandler.GetFormation(83);
            GearManager.LoadHeroList(81, _info1);
            GearManager.LoadHeroList(82, _info2);
            GearManager.LoadHeroList(83, _info3);
            RefreshFormation();
            _fightLabel.text = GearManager.GetRealTimeFightPower().ToString();
            //英雄挑战列表
            var passInfo = new HeroSelectPassInfo();
            passInfo.heroList = HotfixHeroManager.GetCanFightHeroList();
            passInfo.sortComparison = UnitSortUtil.HeroSort_Lv_Rank_Camp_Id_Uid;
            passInfo.OnHeroChoose = OnHeroChoose;
            passInfo.IsHeroChoose = IsHeroChoose;
            _heroSelectSubPanel.Init(passInfo);
            //自由布阵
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
            HotfixUIUtil.SetFightSettingTitle(transform.Find("TitleShowExtend"), _fightParam.fightWayType);
        }

        /// <summary>
        /// Items 0 to 2 get order 1 to 3 and fight types 81 to 83, which resets any reordering done
        /// through OnSelectChanged.
        /// </summary>
        private void RefreshFormation()
        {
            FightSettingInfo _info1 = FightManager.formationHandler.GetFormation(81);
            FightSettingInfo _info2 = FightManager.formationHandler.GetFormation(82);
            FightSettingInfo _info3 = FightManager.formationHandler.GetFormation(83);
            _items[0].Init(_info1, 1, _fightParam, 81);
            _items[1].Init(_info2, 2, _fightParam, 82);
            _items[2].Init(_info3, 3, _fightParam, 83);
        }

        /// <summary>
        /// A hero counts as chosen when it sits in any cell of the temporary list.
        /// </summary>
        private bool IsHeroChoose(HeroInfo heroInfo)
        {
            return GearManager.GetHeroInfoIndex(heroInfo) != -1;
        }

        /// <summary>
        /// Toggle from the hero list: a placed hero is removed, an unplaced one goes to the first
        /// empty cell, and nothing happens when every cell is full or heroInfo is null.
        /// </summary>
        private void OnHeroChoose(HeroInfo heroInfo)
        {
            if (heroInfo == null)
            {
                return;
            }
            if (IsHeroChoose(heroInfo))
            {
                ClearHero(heroInfo);
                return;
            }
            int freeIndex = GetFreeHeroIndex();
            if (freeIndex != -1)
            {
                InsertHero(heroInfo, freeIndex, needRefresh:true);
            }
        }

        /// <summary>
        /// Places heroInfo in cellIndex, swapping when the hero is already on the board: the former
        /// occupant of cellIndex moves to the hero's old cell. Example: A in cell 2, B in cell 8;
        /// inserting A at 8 leaves B in 2 and A in 8, and if cell 8 was empty, cell 2 becomes
        /// empty. The total and the affected groups' fight power are then recomputed.
        /// </summary>
        private void InsertHero(HeroInfo heroInfo, int cellIndex, bool needRefresh)
        {
            HeroInfo oldHero = GearManager.tempHeroList[cellIndex];
            int oldIndex = GearManager.GetHeroInfoIndex(heroInfo);
            if (oldIndex != -1)
            {
                GearManager.tempHeroList[oldIndex] = oldHero;
                if (needRefresh)
                {
                    GetFormationHeroIcon(oldIndex).Init(oldHero);
                }
            }
            GearManager.tempHeroList[cellIndex] = heroInfo;
            if (needRefresh)
            {
                GetFormationHeroIcon(cellIndex).Init(heroInfo);
            }
            _fightLabel.text = GearManager.GetRealTimeFightPower().ToString();
            int itemIndex = GetIndex(oldIndex);
            if (itemIndex < _items.Count && itemIndex != -1)
            {
                _items[itemIndex].RefreshFight(itemIndex);
            }
            itemIndex = GetIndex(cellIndex);
            if (itemIndex < _items.Count && itemIndex != -1)
            {
                _items[itemIndex].RefreshFight(itemIndex);
            }
        }

        /// <summary>
        /// Maps a cell to its group: cell 14 gives 14 / 6 = 2, then 2 % 3 = 2.
        /// </summary>
        private int GetIndex(int index)
        {
            return index / 6 % 3;
        }

        /// <summary>
        /// Scans cells in order across all GearManager.GroupNum groups, so a new hero fills group 0
        /// first; -1 means every cell is taken.
        /// </summary>
        private int GetFreeHeroIndex()
        {
            for (int i = 0; i < GearManager.GroupNum * 6; i++)
            {
                if (GearManager.tempHeroList[i] == null)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Empties the hero's cell and icon, then updates the total and the owning group's fight
        /// power; a hero not in the list is ignored.
        /// </summary>
        private void ClearHero(HeroInfo heroInfo)
        {
            int cellIndex = GearManager.tempHeroList.IndexOf(heroInfo);
            if (cellIndex != -1)
            {
                GetFormationHeroIcon(cellIndex).Init(null);
                GearManager.tempHeroList[cellIndex] = null;
                _fightLabel.text = GearManager.GetRealTimeFightPower().ToString();
                int itemIndex = GetIndex(cellIndex);
                if (itemIndex < _items.Count && itemIndex != -1)
                {
                    _items[itemIndex].RefreshFight(itemIndex);
                }
            }
        }

        /// <summary>
        /// Cell 14 maps to item 14 / 6 % 3 = 2 and icon 14 % 6 = 2.
        /// </summary>
        private ArenaChampionFormationHeroIcon GetFormationHeroIcon(int cellIndex)
        {
            int itemIndex = cellIndex / 6;
            itemIndex %= 3;
            int iconIndex = cellIndex % 6;
            return _items[itemIndex].GetItem(iconIndex);
        }

		/// <summary>
		/// Handlers are attached here and detached in OnDisable, so a hidden panel does not react
		/// to item drags, clicks or GearManager saves.
		/// </summary>
		public override void OnEnable()
		{
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].OnDragModelOut += PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing += PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick += OnPositionClick;
                _items[i].OnDragPetReplacing += OnDragPetReplaceing;
                _items[i].OnShareChange += OnShareChange;
            }
            UIEventListener.Get(_goButton).onClick += OnGoButtonClick;
            _grid.onCustomSort += OnCustomSort;
            UIManager.AddEventListener(HotfixUIModuleName.GearPetFightSettingPanel, "OnClose", OnPetClose);
            UIEventListener.Get(_skipFightBtn).onClick += OnSkipBtnClick;
            UIEventListener.Get(_containerMask).onClick += OnContainerClick;
            // OnFormatioSave runs on every save answer while the panel is enabled, alongside the
            // one-shot OnSaveFormationCallBack.
            GearManager.OnSaveFight += OnFormatioSave;
		}

		public override void OnDisable()
		{
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].OnDragModelOut -= PositionPanel_OnDragModelOut;
                _items[i].OnDragReplacing -= PositionPanel_OnDragReplacing;
                _items[i].OnPositionClick -= OnPositionClick;
                _items[i].OnDragPetReplacing -= OnDragPetReplaceing;
                _items[i].OnShareChange -= OnShareChange;
            }
            UIEventListener.Get(_goButton).onClick -= OnGoButtonClick;
            _grid.onCustomSort -= OnCustomSort;
            UIManager.RemoveEventListener(HotfixUIModuleName.GearPetFightSettingPanel, "OnClose", OnPetClose);
            UIEventListener.Get(_skipFightBtn).onClick -= OnSkipBtnClick;
            UIEventListener.Get(_containerMask).onClick -= OnContainerClick;
            GearManager.OnSaveFight -= OnFormatioSave;
            // The tab bar handler is attached in OnPositionClick rather than in OnEnable, and is
            // removed here when the panel hides.
            _containerBar.OnSelectChanged -= OnSelectChanged;
		}

        /// <summary>
        /// Sharing affects all groups, so each item redraws its share state.
        /// </summary>
        private void OnShareChange()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].RefreshShare();
            }
        }

		public override void Start()
		{
        }

		public override void OnDestory()
		{
		}

		public override void OnClose(GameObject button = null)
		{}

        private void OnContainerClick(GameObject go)
        {
            _containerSprite.SetActive(false);
        }

        /// <summary>
        /// Moves _changeItem to tab toIndex by swapping it with the item there: both exchange
        /// places in _items, their 1-based index and their fightType. Example: moving the item at 0
        /// (type 81) to tab 2 (type 83) leaves it with index 3 and type 83, and the other item with
        /// index 1 and type 81. shareType follows the shared item to its new type, and the
        /// temporary lists are re-read from the icons so heroes move with their groups.
        /// </summary>
        private void OnSelectChanged(int toIndex)
        {
            if (_changeItem != null)
            {
                if (toIndex >= 0)
                {
                    if (toIndex < _items.Count)
                    {
                        int fromIndex = _items.IndexOf(_changeItem);
                        if (fromIndex != -1)
                        {
                            GearFormationItem item = _items[toIndex];
                            int type = _changeItem.fightType;
                            _items[toIndex] = _changeItem;
                            _changeItem.index = toIndex + 1;
                            _changeItem.fightType = item.fightType;
                            _items[fromIndex] = item;
                            item.index = fromIndex + 1;
                            item.fightType = type;
                            if (item.isShare)
                            {
                                shareType = item.fightType;
                            }
                            else
                            {
                                if (_changeItem.isShare)
                                {
                                    shareType = _changeItem.fightType;
                                }
                            }
                            LoadHeroListFromUI();
                            LogHeroList();
                        }
                    }
                    // Reposition sorts through OnCustomSort, so the grid follows the new _items
                    // order.
                    _grid.Reposition();
                }
            }
            // The position popup closes on every outcome, including an index out of range.
            _containerSprite.SetActive(false);
        }

        /// <summary>
        /// After a save, reload the stored formations into the temporary lists and rebuild the
        /// items so the panel shows what was saved.
        /// </summary>
        private void OnFormatioSave()
        {
            _fightLabel.text = GearManager.GetRealTimeFightPower().ToString();
            LoadInfoFormationInfo();
            RefreshFormation();
        }

        private void LoadInfoFormationInfo()
        {
            FightSettingInfo _info1 = FightManager.formationHandler.GetFormation(81);
            FightSettingInfo _info2 = FightManager.formationHandler.GetFormation(82);
            FightSettingInfo _info3 = FightManager.formationHandler.GetFormation(83);
            GearManager.LoadHeroList(81, _info1);
            GearManager.LoadHeroList(82, _info2);
            GearManager.LoadHeroList(83, _info3);
        }

        /// <summary>
        /// The skip toggle changes only when the function configured for this fight's skip id
        /// exists and is open; otherwise skipping is forced off.
        /// </summary>
        private void OnSkipBtnClick(GameObject go)
        {
            FuncFixedId funcId = _fightParam.SkipFuncId();
            FuncOpenTipsDefinition funcCfg = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)funcId);
            if (funcCfg != null && LevelOpenVerify.IsOpen(funcCfg, true))
            {
                _skipFightBtn.selected = !_skipFightBtn.selected;
                _fightParam.isSkipFight = _skipFightBtn.selected;
                return;
            }
            _fightParam.isSkipFight = false;
            _skipFightBtn.selected = false;
        }

        /// <summary>
        /// Re-reads the temporary lists from the item icons and pets when the pet panel closes, so
        /// pet changes shown on the items reach GearManager before a save.
        /// </summary>
        private void OnPetClose(object obj)
        {
            LoadHeroListFromUI();
        }

        /// <summary>
        /// Orders grid children by their position in _items; children without a GearFormationItem
        /// compare equal.
        /// </summary>
        private int OnCustomSort(Transform x, Transform y)
        {
            var itemA = x.GetComponent<HotfixItem>().panel as GearFormationItem;
            var itemB = y.GetComponent<HotfixItem>().panel as GearFormationItem;
            if (itemA != null && itemB != null)
            {
                int indexA = _items.IndexOf(itemA);
                int indexB = _items.IndexOf(itemB);
                if (indexA < indexB)
                {
                    return -1;
                }
                if (indexA > indexB)
                {
                    return 1;
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Opens the position popup on the clicked item's current tab. The handler is detached
        /// while SelectIndex is set so setting it from code does not reach OnSelectChanged, and the
        /// -= before += keeps a single subscription.
        /// </summary>
        private void OnPositionClick(object obj)
        {
            var item = obj as GearFormationItem;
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

        private void LogHeroList()
        {
        }

		/// <summary>
		/// Removing before adding keeps the callback attached once, even after repeated clicks.
		/// </summary>
		private void OnGoButtonClick(GameObject go)
		{
            GearManager.OnSaveFight -= OnSaveFormationCallBack;
            GearManager.OnSaveFight += OnSaveFormationCallBack;
            GearManager.ReqSaveFight(shareType);
		}

        /// <summary>
        /// Detaches itself, so only a save started from the button closes the panel; other save
        /// answers reach OnFormatioSave alone.
        /// </summary>
        public void OnSaveFormationCallBack()
        {
            UIManager.ShowFloatTips("保存阵容成功", 1f);
            UIManager.HideModule(HotfixUIModuleName.GearFormationPanel);
            GearManager.OnSaveFight -= OnSaveFormationCallBack;
        }

        /// <summary>
        /// Dragging a placed hero off the board clears its cell and updates its entry in the hero
        /// list.
        /// </summary>
        private void PositionPanel_OnDragModelOut(object model)
        {
            var icon = model as ArenaChampionFormationHeroIcon;
            HeroInfo heroInfo = icon.heroInfo;
            if (heroInfo != null)
            {
                ClearHero(heroInfo);
                _heroSelectSubPanel.RefreshItem(heroInfo);
            }
        }

        /// <summary>
        /// Drops the dragged hero into the target icon's cell using InsertHero's swap rule; the
        /// return value is always 0.
        /// </summary>
        private int PositionPanel_OnDragReplacing(object source, object target)
        {
            LogHeroList();
            var heroTerm = source as ArenaChampionFormationHeroIcon;
            var formationIcon = target as ArenaChampionFormationHeroIcon;
            HeroInfo heroInfo = heroTerm.heroInfo;
            int iconIndex = GetIconIndex(formationIcon);
            InsertHero(heroInfo, iconIndex, needRefresh:true);
            LogHeroList();
            return 0;
        }

        /// <summary>
        /// Inverse of GetFormationHeroIcon: icon 2 of item 1 gives cell 8, and an icon on no item
        /// gives -1.
        /// </summary>
        private int GetIconIndex(ArenaChampionFormationHeroIcon icon)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                int cellIndex = _items[i].GetIcons().IndexOf(icon);
                if (cellIndex != -1)
                {
                    return i * 6 + cellIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Swaps the pets of two pet icons; each icon's index serves both as the item index and as
        /// the temporary pet slot. Nothing happens when the source pet is unknown; when the target
        /// has none, the source is cleared and the target takes the source pet.
        /// </summary>
        private void OnDragPetReplaceing(ArenaPetIconItem source, ArenaPetIconItem target)
        {
            //交换
            PetNewInfo sourcePetInfo = PetNewManager.GetPetInfoByUid(source.uid);
            if (sourcePetInfo != null)
            {
                PetNewInfo targetPetInfo = PetNewManager.GetPetInfoByUid(target.uid);
                if (targetPetInfo != null)
                {
                    if (targetPetInfo.definition != null)
                    {
                        source.InitPet(targetPetInfo.headIconId);
                    }
                    source.SetUid(targetPetInfo.uid);
                }
                else
                {
                    source.Clear();
                }
                GearManager.tempPetInfo[target.index] = sourcePetInfo;
                GearManager.tempPetInfo[source.index] = targetPetInfo;
                _items[source.index].petInfo = targetPetInfo;
                _items[target.index].petInfo = sourcePetInfo;
                if (sourcePetInfo.definition != null)
                {
                    target.InitPet(sourcePetInfo.headIconId);
                }
                target.SetUid(sourcePetInfo.uid);

                _items[source.index].RefreshFight(source.index);
                _items[target.index].RefreshFight(target.index);

                // Each icon's dependency display is redrawn for the pet it now holds.
                Transform sourceDependTrans = source.transform.Find("PetDependShow");
                if (sourceDependTrans != null)
                {
                    HotfixUIUtil.AddPetDependExpend(sourceDependTrans, targetPetInfo, UIWidget.Pivot.Center);
                }
                Transform targetDependTrans = target.transform.Find("PetDependShow");
                if (targetDependTrans != null)
                {
                    HotfixUIUtil.AddPetDependExpend(targetDependTrans, sourcePetInfo, UIWidget.Pivot.Center);
                }
            }
        }
	}
}
