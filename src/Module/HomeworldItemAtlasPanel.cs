/*
 * Lists furniture definitions by type in a tabbed catalogue. The selected tab index plus one is
 * the furniture type shown, and the tab labels are named from the same numbering. RefreshSv
 * filters the full definition list by that type, sorts owned pieces first, then higher quality,
 * then lower id, and hands each definition to the loop scroll view under the key "Def". Changing
 * tab rebuilds the list and raises the static TabChanged with the new index. The close button
 * hides this panel and HomeworldSetItemPanel together.
 */
namespace Dalnoro.Module
{
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Enums;

internal class HomeworldItemAtlasPanel : IGameHotFixPanelInterface
{
	List<HomeworldFurnitureDefintion> showDef = new List<HomeworldFurnitureDefintion>();
	private TabBar _tabBar;
	private HotfixCurrencyLoopScrollView itemSv;
	private GameObject emptyFlag;
	private GameObject closeBtn2;
	/// <summary>
	/// Static, so its handlers are shared by every instance and stay until they are removed.
	/// </summary>
	public static Action<int> TabChanged;
	private PrefabMount _perfabMount;
	private GameObject _furnitureSetItem;
	private GameObject _TabBarGo;
	private UIScrollView _ItemScrollViewSv;
	private UIGrid _ItemScrollViewGrid;

	private void GenAwake()
	{
		this._perfabMount = this.transform.GetComponent<PrefabMount>();
		this._furnitureSetItem = this._perfabMount.GetGameObject("FurnitureAtlasItem");
		// Names the item prefab after FurnitureAtlasItem so the loop view's rows run that class.
		hot.Extension.GetOrAddHComponent<HotfixCurrencyLoopBaseItem>(this._furnitureSetItem).hotfixName = typeof(FurnitureAtlasItem).Name;
		this._TabBarGo = this.transform.Find("_TabBarGo").gameObject;
		this._ItemScrollViewSv = this.transform.Find("_ItemScrollView").GetComponent<UIScrollView>();
		this._ItemScrollViewGrid = this.transform.Find("_ItemScrollView/Grid").GetComponent<UIGrid>();
	}

	public override void Awake()
	{
		maskAlpha = 0.01f;
		maskClickClose = false;
		GenAwake();
		var sv = this._ItemScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
		sv.isImmediately = true;
		sv.immediatelyNum = 6;
		// Row size and items per line come from the grid's own settings.
		sv.ConfigScrollView(this._furnitureSetItem, ArrangeDirection.Vertical, this._ItemScrollViewGrid.cellWidth, this._ItemScrollViewGrid.cellHeight, 0, this._ItemScrollViewGrid.maxPerLine, false);
		this.itemSv = sv;
		this._tabBar = _TabBarGo.AddComponent<TabBar>();
		this._tabBar.Initialize("item", 0);
		this._tabBar.SelectIndex = 0;
		this.emptyFlag = this.transform.Find("EmptyFlag").gameObject;
		SetTabLabel();
		closeBtn2 = transform.Find("CloseButton2").gameObject;
		// Lock sprites are hidden on every tab.
		for (int i = 0; i < _tabBar.transform.childCount; i++)
		{
			_tabBar.transform.GetChild(i).Find("LockSprite").gameObject.SetActive(false);
		}
	}

	public override void Init(object obj = null, bool isResume = false)
	{
		// An int argument picks the tab; otherwise the current tab is kept.
		if (obj is int)
		{
			this._tabBar.SelectIndex = (int)obj;
		}

		this.RefreshSv();
	}
	public void RefreshSv(bool InitPos = true)
	{
		this.showDef.Clear();
		List<HomeworldFurnitureDefintion> list = HomeworldDefined.GetInstance().GetFurnitureDefList();
		for (int i = 0; i < list.Count; i++)
		{
			// Tab 0 shows type 1, tab 1 shows type 2, and so on.
			if (list[i].type == (this._tabBar.SelectIndex + 1))
			{
				showDef.Add(list[i]);
			}
		}

		this.showDef.Sort(this.FurnitureInfoSort);
		List<HotfixCurrencyLoopBaseInfo> sendList = new List<HotfixCurrencyLoopBaseInfo>();
		foreach (HomeworldFurnitureDefintion def in this.showDef)
		{
			HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
			info.hotfixExtendedDict = new Dictionary<string, object>();
			info.hotfixExtendedDict["Def"] = def;
			sendList.Add(info);
		}

		this.emptyFlag.SetActive(this.showDef.Count == 0);
		// Passing -1 starts from the top; outDataIndex keeps the current scroll position when
		// refreshing in place.
		if (InitPos)
		{
			this.itemSv.Init(sendList, -1, false);
		}
		else
		{
			this.itemSv.Init(sendList, itemSv.outDataIndex, false);
		}
	}

	/// <summary>
	/// E.g. an owned piece of quality 2 comes before an unowned one of quality 5; two owned pieces
	/// of quality 3 and 4 put 4 first; at equal quality, id 3 comes before id 7.
	/// </summary>
	public int FurnitureInfoSort(HomeworldFurnitureDefintion left, HomeworldFurnitureDefintion right)
	{
		bool leftIsGet = HomeworldManager.HasGetFurniture(left.id);
		bool rightIsGet = HomeworldManager.HasGetFurniture(right.id);

		if (leftIsGet && !rightIsGet)
		{
			return -1;
		}
		else if (!leftIsGet && rightIsGet)
		{
			return 1;
		}
		else
		{
			if (left.quality > right.quality)
			{
				return -1;
			}
			else if (left.quality < right.quality)
			{
				return 1;
			}
			else
			{
				return left.id.CompareTo(right.id);
			}
		}
	}

	public void SetTabLabel()
	{
		for (int i = 0; i < _tabBar.transform.childCount; ++i)
		{
			Transform tr = _tabBar.transform.GetChild(i);
			// Uses i + 1 to match the type filter in RefreshSv.
			tr.Find("NormalSprite/Label").GetComponent<UILabel>().text = FurnitureType.GetName(i + 1);
			tr.Find("SelectSprite/Label").GetComponent<UILabel>().text = FurnitureType.GetName(i + 1);
		}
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

	public override void OnDisable()
	{
		this._tabBar.OnSelectChanged -= OnTabSelect;
		UIEventListener.Get(this.closeBtn2).onClick -= OnClickClose2;
	}

	public override void OnEnable()
	{
		this._tabBar.OnSelectChanged += OnTabSelect;
		UIEventListener.Get(this.closeBtn2).onClick += OnClickClose2;
	}

	public void OnTabSelect(int index)
	{
		// Uses the default InitPos, so the new tab's list starts from the top.
		this.RefreshSv();
		TabChanged?.Invoke(index);
	}
	public void OnClickClose2(GameObject btn)
	{
		UIManager.HideModule(HotfixUIModuleName.HomeworldItemAtlasPanel, true);
		UIManager.HideModule(HotfixUIModuleName.HomeworldSetItemPanel, true);
	}
}
}
