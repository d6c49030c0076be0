/*
 * Shows a hero's skins in a scrolling list, with a detail area for the selected skin: its name,
 * description, attribute rows, and buttons to wear, take off or upgrade it. Awake caches the child
 * widgets. AwakeList then configures the scroll view from itemObject, and Init fills the list
 * through RefreshHeroList and RefreshList. Each row is a HotfixCurrencyLoopBaseInfo whose
 * dictionary carries the ClothesInfo under "info" and, for the player's own heroes, the HeroInfo
 * under "hero". Tab 1 swaps in a deduplicated list of displayed skins, and the static isWear flag
 * tells every row which mode is active. Manager and button events are attached in OnEnable and
 * detached in OnDisable.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroClothesGroup : IGameHotFixItemInterface
    {
		/// <summary>
		/// Row template for the scroll view. It must be assigned before AwakeList, which adds the
		/// row component to it and passes it to ConfigScrollView.
		/// </summary>
		public UnityEngine.GameObject itemObject;
		/// <summary>
		/// One attribute row per child of AttrGrid. RefreshPropUI matches rows by index to
		/// info.attrDef.attrId.
		/// </summary>
		private List<SkinBookDetailsAttrItem> _items = new List<SkinBookDetailsAttrItem>();
		
		private UILabel _nameLabel;
        private UILabel _desLabel;
		private Dalnoro.App.Property.HeroInfo _info;
		/// <summary>
		/// Cached hero uid that OnSortList compares against. It stays 0 when Init receives null.
		/// </summary>
		private uint _infoUid;
		private HotfixCurrencyLoopScrollView _heroListSV;
		private UnityEngine.GameObject _container;
		private UnityEngine.GameObject _lockSprite;
		private UIGrid _buttonGrid;
		private UILabel _wearedLabel;
		private UnityEngine.GameObject _wearUpButton;
		private UnityEngine.GameObject _wearDownButton;
		private UnityEngine.GameObject _upgradeButton;
		private TabBar _tabBar;
		private List<HotfixCurrencyLoopBaseInfo> _heroStateList = new List<HotfixCurrencyLoopBaseInfo>();
		/// <summary>
		/// Static, so every HeroClothesGroupItem reads it in RefreshUI. It is true only while tab 1
		/// is selected, and Init resets it.
		/// </summary>
		public static bool isWear = false;
		private bool _isListFirst = true;

		/// <summary>
		/// Raised through DispathHeroSkinChanged each time SetClothesInfo sets or clears the
		/// previewed skin.
		/// </summary>
		public static System.Action OnHeroSkinChanged;
        public override void Awake()
        {
			_container = this.gameObject.transform.Find("Container").gameObject;
			_lockSprite = this.gameObject.transform.Find("LockSprite").gameObject;

			_buttonGrid = _container.transform.Find("ButtonContainer").GetComponent<UIGrid>();
			_wearedLabel = _buttonGrid.transform.Find("WearedLabel").GetComponent<UILabel>();
			_wearUpButton = _buttonGrid.transform.Find("WearUpButton").gameObject;
			_wearDownButton = _buttonGrid.transform.Find("WearDownButton").gameObject;

			_nameLabel = _container.transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = _container.transform.Find("DesLabel").GetComponent<UILabel>();

			_upgradeButton = _container.transform.Find("UpgradeButton").gameObject;

			UnityEngine.Transform attrGrid = _container.transform.Find("AttrGrid");
			// The children must be named HeroClothesGroupAttrItem0 through
			// HeroClothesGroupAttrItem(childCount-1), because each one is found by its index
			// suffix.
			for (int i = 0; i < attrGrid.childCount; i++)
			{
				var item = attrGrid.Find("HeroClothesGroupAttrItem" + i.ToString()).AddComponent<HotfixItem>()
					.InitWithHotfixName(typeof(SkinBookDetailsAttrItem).Name);
				_items.Add(item.panel as SkinBookDetailsAttrItem);
			}
			_heroListSV = _container.transform.Find("HeroScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
			_heroListSV.GetComponent<UIPanel>().addOrder = 7;
            // Gives the scroll panel a depth one above the enclosing panel, so the rows draw above
            // it.
            _heroListSV.GetComponent<UIPanel>().depth = gameObject.GetComponentInParent<UIPanel>().depth + 1;

			_tabBar = _container.transform.Find("TabBar").AddComponent<TabBar>();
			_tabBar.Initialize(0);
		}

		/// <summary>
		/// Call this after Awake, which creates _heroListSV, and after assigning itemObject. It
		/// must also run before Init fills the list.
		/// </summary>
		public void AwakeList()
        {
			UIGrid grid = _heroListSV.transform.Find("Grid").GetComponent<UIGrid>(); 
			itemObject.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(HeroClothesGroupItem).Name; 
			_heroListSV.ConfigScrollView(itemObject, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
			_heroListSV.isImmediately = true;
			_heroListSV.immediatelyNum = 9;

			if (_heroListSV != null)
			{
				// Removing the handler before adding it keeps one subscription even if OnEnable
				// has already attached it.
				_heroListSV.OnItemSelectEvent -= this.HeroListSV_OnItemSelectEvent;
				_heroListSV.OnItemSelectEvent += this.HeroListSV_OnItemSelectEvent;
			}
		}

        /// <summary>
        /// Resets isWear so rows start in the "in use" label mode that matches tab 0. The
        /// _isListFirst flag is set again before the refresh.
        /// </summary>
        public void Init(Dalnoro.App.Property.HeroInfo info)
		{
			isWear = false;
			this._info = info;
			this._infoUid = 0;
			if (_info != null)
            {
				_infoUid = _info.uid;
			}
			this._isListFirst = true;
			this.RefreshUI();
        }

		private void RefreshUI()
		{
			this.RefreshHeroList();
		}

		private void RefreshHeroList()
        {
			_heroStateList.Clear();
			List<ClothesInfo> clothesList = null;
            // Picks the list source in three cases. For another hero, it shows only that hero's
            // current skin and hides the tabs. For an inactive own hero, it shows placeholders for
            // every skin of the unit. Otherwise it shows the owned clothes, with the tab bar shown
            // and reset to 0.
            if (HotHeroMainPanel.IsOtherHero(_info))
            {
				_tabBar.gameObject.SetActive(false);
				clothesList = new List<ClothesInfo>();
				ClothesInfo selectedClothes = NewSkinManager.GetSkinInfo(_info);
				if (selectedClothes != null)
                {
					clothesList.Add(selectedClothes);
				}
			}
            else if (!_info.isActive)
			{
				_tabBar.gameObject.SetActive(false);
				clothesList = GetClothesList(_info);
			}
			else
            {
				_tabBar.gameObject.SetActive(true);
				_tabBar.ChangeIndex(0);
				clothesList = NewSkinManager.GetClothesList(_info, true);
			}
			// OnSortList puts clothes worn by this hero ahead of the rest.
			clothesList.Sort(OnSortList);
			RefreshList(clothesList, HotHeroMainPanel.IsOtherHero(_info));
		}

		/// <summary>
		/// An empty source shows the lock sprite and hides the whole container. The "hero" key is
		/// left out for other heroes, so their rows have no HeroInfo and ignore hero-specific
		/// events.
		/// </summary>
		private void RefreshList(List<ClothesInfo> source, bool isOtherHero)
        {
			if (source.Count > 0)
            {
				_lockSprite.SetActive(false);
				_container.SetActive(true);
				_heroStateList.Clear();
				for (int i = 0; i < source.Count; i++)
				{
					ClothesInfo clothesInfo = source[i];

					HotfixCurrencyLoopBaseInfo loopBaseInfo = new HotfixCurrencyLoopBaseInfo();
					loopBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
					loopBaseInfo.hotfixExtendedDict["info"] = clothesInfo;
					if (!isOtherHero)
					{
						loopBaseInfo.hotfixExtendedDict["hero"] = _info;
					}

					_heroStateList.Add(loopBaseInfo);
				}
				HeroListSVInit();
				// The detail area is filled from whatever row the scroll view reports as selected
				// after its Init.
				this.RefreshPropUI(GetSelectInfo());
			}
			else
            {
				_lockSprite.SetActive(true);
				_container.SetActive(false);
			}
		}

        /// <summary>
        /// Builds unowned placeholders, marked inactive at level 1, for every skin definition whose
        /// chara equals the hero's unitId. A null hero gives an empty list, which RefreshList shows
        /// as locked.
        /// </summary>
        public List<ClothesInfo> GetClothesList(Dalnoro.App.Property.HeroInfo info)
        {
			List<ClothesInfo> clothesInfos = new List<ClothesInfo>();
            if (info == null)
            {
				return clothesInfos;
			}
			var definitons = ClothesDefined.GetInstance().newSkinList;
			for (int i = 0; i < definitons.Count; i++)
            {
				ClothesDefinition definition = definitons[i];
				if (definition.skinDefinition.chara == info.unitId)
                {
					ClothesInfo newClothesInfo = new ClothesInfo(definition.id);
					newClothesInfo.isActive = false;
					newClothesInfo.level = 1;
					clothesInfos.Add(newClothesInfo);
				}
            }
			return clothesInfos;
		}

		/// <summary>
		/// Clothes whose heroUid matches the cached uid sort first. For example, with _infoUid 5
		/// and x.heroUid 5, it returns -1, so x goes before y. Other pairs use NewSkinManager's
		/// ordering.
		/// </summary>
		private int OnSortList(ClothesInfo x, ClothesInfo y)
		{
			if (x.heroUid == _infoUid)
			{
				return -1;
			}
			if (y.heroUid == _infoUid)
			{
				return 1;
			}
			return NewSkinManager.SortClothesList(x, y);
		}

		/// <summary>
		/// Reads the "info" entry of the scroll view's selected row. It returns null when nothing
		/// is selected.
		/// </summary>
		private ClothesInfo GetSelectInfo()
		{
			if (_heroListSV.selectInfo != null)
			{
				return _heroListSV.selectInfo.hotfixExtendedDict["info"] as ClothesInfo;
			}
			return null;
		}

		private void HeroListSVInit()
        {
			_heroListSV.Init(_heroStateList, 0, false);
			_isListFirst = false;
		}

        public override void OnDestory()
        {
			
		}

        /// <summary>
        /// For an inactive own hero, it clears the preview skin that RefreshPropUI applied through
        /// SetClothesInfo, so the preview does not outlast the panel. It then detaches every
        /// handler that OnEnable attached.
        /// </summary>
        public override void OnDisable()
        {
			if (_info != null && !_info.isActive && !HotHeroMainPanel.IsOtherHero(_info))
			{
				SetClothesInfo(null);
			}
			if (_heroListSV != null)
			{
				_heroListSV.OnItemSelectEvent -= this.HeroListSV_OnItemSelectEvent;
			}
			UIEventListener.Get(_wearUpButton).onClick -= OnWearUpButtonClick;
			UIEventListener.Get(_wearDownButton).onClick -= OnWearDownButtonClick;
			UIEventListener.Get(_upgradeButton).onClick -= OnUpgradeButtonClick;
			NewSkinManager.OnNewSkinWear -= OnClothesWear;
			NewSkinManager.OnNewSkinPut -= OnClothesPut;
			NewSkinManager.OnNewSkinLevelUp -= OnClothesLevel;
			NewSkinManager.OnNewSkinOnlyShow -= OnNewSkinOnlyShow;
			_tabBar.OnSelectChanged -= OnSelectChanged;
		}

        /// <summary>
        /// Mirrors OnDisable. The scroll event is removed before it is added because AwakeList may
        /// already have attached it.
        /// </summary>
        public override void OnEnable()
        {
			if (_heroListSV != null)
			{
				_heroListSV.OnItemSelectEvent -= this.HeroListSV_OnItemSelectEvent;
				_heroListSV.OnItemSelectEvent += this.HeroListSV_OnItemSelectEvent;
			}

			UIEventListener.Get(_wearUpButton).onClick += OnWearUpButtonClick;
			UIEventListener.Get(_wearDownButton).onClick += OnWearDownButtonClick;
			UIEventListener.Get(_upgradeButton).onClick += OnUpgradeButtonClick;
			NewSkinManager.OnNewSkinWear += OnClothesWear;
			NewSkinManager.OnNewSkinPut += OnClothesPut;
			NewSkinManager.OnNewSkinLevelUp += OnClothesLevel;
			NewSkinManager.OnNewSkinOnlyShow += OnNewSkinOnlyShow;
			_tabBar.OnSelectChanged += OnSelectChanged;
		}

		/// <summary>
		/// Only reacts when the event's uid is this hero's uid.
		/// </summary>
		private void OnNewSkinOnlyShow(uint obj)
		{
			if (_info != null && obj == _info.uid)
			{
				var item = GetSelectInfo();
				if (item != null)
				{
					RefreshPropUI(item);
				}
			}
		}

		/// <summary>
		/// Tab 1 lists the distinct skins that can be displayed. Sorting by level first means the
		/// first copy of each id is the highest-level one. For example, A lv3, B lv2, A lv1 reduces
		/// to A lv3, B lv2. Tab 0 goes back to the owned list ordered by OnSortList.
		/// </summary>
		private void OnSelectChanged(int obj)
        {
			isWear = obj == 1;
			bool isOtherHero = HotHeroMainPanel.IsOtherHero(_info);
			List<ClothesInfo> source = NewSkinManager.GetClothesList(_info, true);
			if (obj == 1)
            {
				source.Sort(SortLevel);
				List<ClothesInfo> list = new List<ClothesInfo>();
				for (int i = 0; i < source.Count; i++)
				{
					var clothes = source[i];
					if (list.Find(p => p.id == clothes.id) == null)
					{
						list.Add(clothes);
					}
				}
				// This must be read before list.Sort, because OnSortList2 compares against it.
				_showSkinId = HotHeroInfo.GetHeroShowClothes(_info);
				list.Sort(OnSortList2);
				RefreshList(list, isOtherHero);
			}
			else
            {
				source.Sort(OnSortList);
				RefreshList(source, isOtherHero);
			}
		}

		/// <summary>
		/// Orders clothes by level, highest first.
		/// </summary>
		private int SortLevel(ClothesInfo x, ClothesInfo y)
        {
			if (x.level < y.level)
			{
				return 1;
			}
			if (x.level > y.level)
			{
				return -1;
			}
			return 0;
		}

		private uint _showSkinId;

		/// <summary>
		/// With no displayed skin (id 0), it falls back to NewSkinManager's ordering. Otherwise
		/// only the displayed skin moves to the front, and all other pairs compare equal.
		/// </summary>
		private int OnSortList2(ClothesInfo x, ClothesInfo y)
		{
            if (_showSkinId == 0)
            {
				return NewSkinManager.SortClothesList(x, y);
            }
			if (x.id == _showSkinId)
			{
				return -1;
			}
			if (y.id == _showSkinId)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// The uid is ignored. The detail area is redrawn for the current selection.
		/// </summary>
		private void OnClothesLevel(uint uid)
        {
			var item = GetSelectInfo();
			if (item != null)
			{
				RefreshPropUI(item);
			}
		}

		private void OnClothesPut(uint obj)
        {
			RefreshPropUI(GetSelectInfo());
		}

		private void OnClothesWear(uint obj)
        {
			RefreshPropUI(GetSelectInfo());
		}

        private void OnUpgradeButtonClick(UnityEngine.GameObject go)
        {
			ClothesInfo info = GetSelectInfo();
            if (info != null)
            {
				Dalnoro.App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.SkinDetailsPanel, info);
			}
		}

        /// <summary>
        /// On tab 1 it requests a wear with skin id 0, clearing the displayed skin. On tab 0 it
        /// takes the clothes off this hero.
        /// </summary>
        private void OnWearDownButtonClick(UnityEngine.GameObject go)
        {
			if (GetSelectInfo() != null)
			{
				if (_tabBar.SelectIndex == 1)
				{
					NewSkinManager.ReqNewSkinWear(null, this._info.uid, 0);
				}
				else
				{
					NewSkinManager.ReqNewSkinPutOut(this._info.uid, null);
				}
			}
		}

        /// <summary>
        /// Tab 1 sends only the skin id with no ClothesInfo. Tab 0 sends the selected ClothesInfo
        /// itself.
        /// </summary>
        private void OnWearUpButtonClick(UnityEngine.GameObject go)
        {
			ClothesInfo info = GetSelectInfo();
			if (info != null)
			{
				if (_tabBar.SelectIndex == 1)
				{
					NewSkinManager.ReqNewSkinWear(null, _info.uid, info.id);
				}
				else
				{
					NewSkinManager.ReqNewSkinWear(info, _info.uid, info.id);
				}
			}
		}

		/// <summary>
		/// Only selection (flag true) updates the detail area. Deselection is ignored.
		/// </summary>
		private void HeroListSV_OnItemSelectEvent(UnityEngine.GameObject go, bool flag)
        {
			if (flag)
            {
				HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
				if (item != null)
				{
					ClothesInfo info = item.Info.hotfixExtendedDict["info"] as ClothesInfo;
					RefreshPropUI(info);
				}
			}
		}

		/// <summary>
		/// Pairs attrId[i] with attrNum[i] for each row and hides rows beyond the attribute count.
		/// For example, 4 rows with 2 attributes shows rows 0 and 1 and hides rows 2 and 3.
		/// </summary>
		private void RefreshPropUI(ClothesInfo info)
        {
			_nameLabel.text = info.skinDefinition.name;
            _desLabel.text = info.skinDefinition.des;
			for (int i = 0; i < _items.Count; i++)
			{
				var item = _items[i];
                if (i < info.attrDef.attrId.Length)
                {
					item.gameObject.SetActive(true);
					string key = info.attrDef.attrId[i];

					AttributeDefinition definition = AttributeDefined.GetInstance().GetAttributeDefinition(key);

					item.Refresh(AttributeDefined.GetInstance().GetShowValue(definition, info.attrDef.attrNum[i]), definition.typeName);
				}
                else
                {
					item.gameObject.SetActive(false);
				}
			}
			// No action buttons appear for another hero, for an inactive own hero, or for an
			// unowned skin.
			if (HotHeroMainPanel.IsOtherHero(_info))
			{
				_wearUpButton.gameObject.SetActive(false);
				_wearDownButton.gameObject.SetActive(false);
				_wearedLabel.gameObject.SetActive(false);
				_upgradeButton.SetActive(false);
			}
			else if (!_info.isActive)
			{
				_wearUpButton.SetActive(false);
				_wearedLabel.gameObject.SetActive(false);
				_wearDownButton.SetActive(false);
				_upgradeButton.SetActive(false);
				// For an inactive hero, selecting a skin applies it as a preview. OnDisable undoes
				// the preview.
				this.SetClothesInfo(info);
			}
            else if (!info.isActive)
            {
				_wearUpButton.SetActive(false);
				_wearedLabel.gameObject.SetActive(false);
				_wearDownButton.SetActive(false);
				_upgradeButton.SetActive(false);
			}
            else
            {
				// On tab 0, the buttons depend on who wears the clothes. A heroUid of 0 means
				// unworn, so wear is offered. This hero's uid means take-off is offered. Any other
				// uid offers wear and labels the current wearer by name and level.
				if (_tabBar.SelectIndex == 0)
				{
					_upgradeButton.SetActive(true);
					if (info.heroUid == 0)
					{
						_wearUpButton.SetActive(true);
						_wearedLabel.gameObject.SetActive(false);
						_wearDownButton.SetActive(false);
					}
					else if (info.heroUid == _info.uid)
					{
						_wearUpButton.SetActive(false);
						_wearedLabel.gameObject.SetActive(false);
						_wearDownButton.SetActive(true);
					}
					else
					{
						_wearUpButton.SetActive(true);
						_wearedLabel.gameObject.SetActive(true);
						_wearDownButton.SetActive(false);

						Dalnoro.App.Property.HeroInfo heroInfo = Dalnoro.App.Property.HeroManager.GetInfoByUid(info.heroUid);
                        _wearedLabel.text = string.Format("已装备给{0}", heroInfo.name + " lv." + heroInfo.level.ToString());
					}
				}
				else
				{
					// On tab 1, the buttons depend on whether this skin id is the hero's displayed
					// clothes.
					_upgradeButton.SetActive(false);
					_wearedLabel.gameObject.SetActive(false);
					if (HotHeroInfo.GetHeroShowClothes(_info) == info.id)
					{
						_wearUpButton.SetActive(false);
						_wearDownButton.SetActive(true);
					}
					else
					{
						_wearUpButton.SetActive(true);
						_wearDownButton.SetActive(false);
					}
				}
			}
			// Buttons were toggled, so the grid is laid out again to close the gaps.
			_buttonGrid.Reposition();
		}

		/// <summary>
		/// A null skin removes the "Skin" entry and zeroes both skinId and the displayed clothes.
		/// Otherwise it stores the ClothesInfo under "Skin" and sets both to skinDefinition.id.
		/// Both branches notify OnHeroSkinChanged.
		/// </summary>
		private void SetClothesInfo(ClothesInfo skinInfo)
        {
			if (skinInfo == null)
			{
				if (_info.emptyHotObject != null)
				{
					_info.emptyHotObject.Remove("Skin");
				}
				_info.skinId = 0;
				HotHeroInfo.SetHeroShowClothes(_info, 0);

				DispathHeroSkinChanged();
			}
			else
			{
				if (_info.emptyHotObject == null)
				{
					_info.emptyHotObject = new System.Collections.Generic.Dictionary<string, object>();
				}
				_info.emptyHotObject["Skin"] = skinInfo;
				_info.skinId = skinInfo.skinDefinition.id;
				HotHeroInfo.SetHeroShowClothes(_info, skinInfo.skinDefinition.id);

				DispathHeroSkinChanged();
			}
		}

        public override void Start()
        {
		}

		/// <summary>
		/// The null check skips the call when nothing has subscribed.
		/// </summary>
		public static void DispathHeroSkinChanged()
		{
			if (OnHeroSkinChanged != null)
			{
				OnHeroSkinChanged();
			}
		}
	}
}
