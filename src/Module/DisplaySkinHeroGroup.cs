/*
 * Shows the hero-skin tab as a list in a loop scroll view, with three modes: owned clothes, a
 * catalog ("book") of every skin, and a dispose mode for choosing owned clothes to break down.
 * RefreshClothesList does all the rebuilding. It filters by the camp tab, sorts the rows, wraps
 * each one for the scroll view, then updates the empty sprite and the button set. Dispose choices
 * are kept in the shared NewSkinManager.disposeSelect list, and the cells read that list to draw
 * their highlight. Awake must run first, then InitSv with the item prefab, then OnEnable to wire
 * the events, and only then Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	public class DisplaySkinHeroGroup : IGameHotFixItemInterface
	{
		private TabBar _campTabBar;
		private List<ClothesInfo> _source;
		private HotfixCurrencyLoopScrollView _heroListSV;
		public override void Awake()
		{
			_disposeSprite = transform.Find("DisposeLabel").gameObject;
			_disposeButton = transform.Find("DisposeButton").gameObject;
			_endDisposeButton = transform.Find("EndDisposeButton").gameObject;
			_okDisposeButton = transform.Find("OkDisposeButton").gameObject;
			_bookButton = transform.Find("BookButton").GetComponent<ToggleButton>();
			_noSkinSprite = transform.Find("NoSkinSprite").gameObject;
			// Camp index 0 stands for every camp; every other index is compared directly with a
			// camp value.
			_campTabBar = transform.Find("CampTabBar").AddComponent<TabBar>();
			_campTabBar.Initialize("item",0);
			_heroListSV = transform.Find("HeroScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
		}
		public void InitSv(GameObject go)
		{
			var grid = _heroListSV.transform.Find("Grid").GetComponent<UIGrid>();
			_heroListSV.ConfigScrollView(go, ArrangeDirection.Left, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, false);
			_heroListSV.isImmediately = true;
			_heroListSV.immediatelyNum = 15;
		}
		/// <summary>
		/// Init does not rebuild the list itself. Setting the camp tab to 0 hands the rebuild to
		/// OnCampChange when the tab reports a selection change.
		/// </summary>
		public void Init()
		{
			QuitDisposeMode();
			_bookButton.selected = false;
			_heroListSV.gameObject.SetActive(true);
			_campTabBar.SelectIndex = 0;
		}

		private void OnCampChange(int index)
		{
			RefreshClothesList();
		}

		/// <summary>
		/// Each row holds either a catalog definition under "def" or an owned ClothesInfo under
		/// "info", which is how DisplaySkinItem tells the two kinds apart.
		/// </summary>
		private void RefreshClothesList()
		{
			_heroStateList.Clear();
			// _source stays null in book mode, and only the owned path passes it on to the details
			// panel.
			_source = null;
			if (_bookButton.selected)
			{
				// The definitions are copied into a new list so that the Sort below cannot reorder
				// the shared catalog list.
				List<ClothesDefinition> skinDefs = new List<ClothesDefinition>(ClothesDefined.GetInstance().newSkinList);
				if (_campTabBar.SelectIndex != 0)
				{
					// For example, tab 2 keeps only the definitions whose camp is 2.
					skinDefs = skinDefs.FindAll((p) => { return p.camp == _campTabBar.SelectIndex; });
				}
				skinDefs.Sort(NewSkinManager.SortClothesBook);
				for (int i = 0; i < skinDefs.Count; i++)
				{
					var def = skinDefs[i];
					HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
					info.hotfixExtendedDict = new Dictionary<string, object>();
					info.hotfixExtendedDict["def"] = def;
					_heroStateList.Add(info);
				}
			}
			else
			{
				// With camp 0 outside dispose mode, no FindAll copy is made, so the Sort below
				// works on NewSkinManager.list itself.
				_source = NewSkinManager.list;
				if (_campTabBar.SelectIndex == 0)
				{
					if (_isDisposeMode)
					{
						_source = _source.FindAll((p) => { return !p.isLock; });
					}
				}
				else
				{
					// Dispose mode leaves out locked clothes in both camp branches, so they never
					// appear as rows to select.
					_source = _source.FindAll((p) => { return _isDisposeMode ? p.definition.camp == _campTabBar.SelectIndex && !p.isLock : p.definition.camp == _campTabBar.SelectIndex; });
				}
				_source.Sort(NewSkinManager.SortClothesList);
				for (int j = 0; j < _source.Count; j++)
				{
					var clothesInfo = _source[j];
					HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
					info.hotfixExtendedDict = new Dictionary<string, object>();
					info.hotfixExtendedDict["info"] = clothesInfo;
					_heroStateList.Add(info);
				}
			}

			// The no-skin sprite shows only when the filtered list is empty.
			_noSkinSprite.SetActive(_heroStateList.Count <= 0);
			HeroListSVInit();
			RefreshDisposeButton();
		}

		/// <summary>
		/// There are three button states. Book mode hides every dispose control. Dispose mode shows
		/// confirm, end and the label, and hides the dispose and book buttons. Normal mode shows
		/// dispose and book.
		/// </summary>
		private void RefreshDisposeButton()
		{
			if(_bookButton.selected)
			{
				_okDisposeButton.SetActive(false);
				_endDisposeButton.SetActive(false);
				_disposeButton.SetActive(false);
				_disposeSprite.SetActive(false);
				_bookButton.gameObject.SetActive(true);
			}
			else if (_isDisposeMode)
			{
				_okDisposeButton.SetActive(true);
				_endDisposeButton.SetActive(true);
				_disposeButton.SetActive(false);
				_disposeSprite.SetActive(true);
				_bookButton.gameObject.SetActive(false);
			}
			else
			{
				_okDisposeButton.SetActive(false);
				_endDisposeButton.SetActive(false);
				_disposeButton.SetActive(true);
				_disposeSprite.SetActive(false);
				_bookButton.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// A cell with an owned ClothesInfo is either toggled in dispose mode or opens its details.
		/// A catalog cell has no info but has a def, and it opens the book details instead.
		/// </summary>
		private void OnItemSelectEvent(GameObject go, bool arg2)
		{
			var panel = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as DisplaySkinItem;
			if (panel != null)
			{
				var info = panel.GetInfo();
				if (info != null)
				{
					if (_isDisposeMode)
					{
						if(info.isLock)
						{
							UIManager.ShowFloatTips("当前装束已锁定",1f);
							return;
						}
						// IndexOf returns -1 when the uid is not selected yet. Toggling in this
						// way never stores the same uid twice.
						if (NewSkinManager.disposeSelect.IndexOf(info.uid) == -1)
						{
							NewSkinManager.disposeSelect.Add(info.uid);
						}
						else
						{
							NewSkinManager.disposeSelect.Remove(info.uid);
						}
						// Only this cell is redrawn so its highlight follows the changed selection
						// list.
						panel.RefreshUI();
					}
					else
					{
						// The current filtered and sorted list goes along with the item, in the
						// same order the rows are drawn.
						UIManager.ShowModule(HotfixUIModuleName.SkinDetailsPanel, new object[] { info, _source });
					}
				}
				else if (panel.def != null)
				{
					UIManager.ShowModule(HotfixUIModuleName.SkinBookDetailsPanel, panel.def);
				}
			}
		}

		private void OnActivateEvent(HeroInfo obj, bool isReset)
		{
			RefreshClothesList();
		}

		private void OnHeroRemoveEvent(List<HeroInfo> obj)
		{
			RefreshClothesList();
		}

		private List<HotfixCurrencyLoopBaseInfo> _heroStateList = new List<HotfixCurrencyLoopBaseInfo>();

		private void HeroListSVInit()
		{
			_heroListSV.Init(_heroStateList, 0, true);
		}

		private void OnHeroMainClose(object obj)
		{
			RefreshClothesList();
		}

		private void StopAssetHeroMainCoroutine()
		{

		}

		public override void OnDestory()
		{

		}
		/// <summary>
		/// This mirrors OnEnable. Resetting the tab to -1 makes Init's later assignment of 0 differ
		/// from the stored value.
		/// </summary>
		public override void OnDisable()
		{
			_campTabBar.OnSelectChanged -= OnCampChange;
			_campTabBar.SelectIndex = -1;
			_heroListSV.OnItemSelectEvent -= OnItemSelectEvent;
			HeroManager.OnActivateEvent -= OnActivateEvent;
			HeroManager.OnHeroRemoveEvent -= OnHeroRemoveEvent;
			StopAssetHeroMainCoroutine();
			UIManager.RemoveEventListener("HeroMainPanel", "OnClose", OnHeroMainClose);
			UIEventListener.Get(_bookButton.gameObject).onClick -= OnBookButtonClick;
			UIEventListener.Get(_disposeButton).onClick -= OnDisposeButtonClick;
			UIEventListener.Get(_endDisposeButton).onClick -= OnEndDisposeButtonClick;
			UIEventListener.Get(_okDisposeButton).onClick -= OnOkDisposeButtonClick;
			NewSkinManager.OnNewSkinDecompose -= OnDispose;
			// The shared selection is cleared here so choices do not carry over into the next
			// opening.
			QuitDisposeMode();
		}
		public override void OnEnable()
		{
			_campTabBar.OnSelectChanged += OnCampChange;
			_heroListSV.OnItemSelectEvent += OnItemSelectEvent;
			HeroManager.OnActivateEvent += OnActivateEvent;
			HeroManager.OnHeroRemoveEvent += OnHeroRemoveEvent;
			UIEventListener.Get(_bookButton.gameObject).onClick += OnBookButtonClick;
			UIEventListener.Get(_disposeButton).onClick += OnDisposeButtonClick;
			UIEventListener.Get(_endDisposeButton).onClick += OnEndDisposeButtonClick;
			UIEventListener.Get(_okDisposeButton).onClick += OnOkDisposeButtonClick;
			NewSkinManager.OnNewSkinDecompose += OnDispose;
		}

		/// <summary>
		/// After a decompose, the chosen clothes are gone, so the mode is left and the rows are
		/// rebuilt.
		/// </summary>
		private void OnDispose()
		{
			QuitDisposeMode();
			RefreshClothesList();
		}

		private void OnOkDisposeButtonClick(GameObject go)
		{
			if (NewSkinManager.disposeSelect.Count == 0)
			{
				UIManager.ShowFloatTips("当前没有选择任何皮肤",1f);
				return;
			}
			// A copy is passed so that a later QuitDisposeMode, which clears disposeSelect, does
			// not empty the list the panel received.
			UIManager.ShowModule(HotfixUIModuleName.DisposeSkinPanel, new List<uint>(NewSkinManager.disposeSelect));
		}

		private bool _isDisposeMode = false;
		private GameObject _disposeSprite;
		private GameObject _disposeButton;
		private GameObject _endDisposeButton;
		private GameObject _okDisposeButton;

		private void OnDisposeButtonClick(GameObject go)
		{
			_isDisposeMode = true;
			RefreshClothesList();
		}

		private void OnEndDisposeButtonClick(GameObject go)
		{
			QuitDisposeMode();
			RefreshClothesList();
		}

		/// <summary>
		/// This resets state only. The callers that need new rows follow it with
		/// RefreshClothesList.
		/// </summary>
		private void QuitDisposeMode()
		{
			_isDisposeMode = false;
			NewSkinManager.disposeSelect.Clear();
		}

		private ToggleButton _bookButton;
		private GameObject _noSkinSprite;

		private void OnBookButtonClick(GameObject go)
		{
			_bookButton.selected = !_bookButton.selected;
			// Dispose mode is left because catalog rows have no uid to select.
			QuitDisposeMode();
			RefreshClothesList();
		}
		public override void Start()
		{
		}
	}
}
