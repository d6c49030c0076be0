/*
 * Shows a scrollable list of furniture to pick from, driven by an open parameter that holds the
 * list, the target count and the callbacks. The panel never flips isSelect itself: a row click
 * goes to selectCallback, and then the panel recounts the selected entries, updates the
 * "selected/count" label and greys the confirm button. Callers can raise RefreshEvent to make the
 * panel redraw visible rows and recount. Confirm calls submitCallback only when no more than count
 * entries are selected.
 */
namespace Dalnoro.Module
{
using Dalnoro.Hotfix;
using System;
using System.Reflection;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;


public class FunitureSelectPanelOpenParm
{
	/// <summary>
	/// Shared with the opener; the panel reads and counts isSelect on these same objects.
	/// </summary>
	public List<FurnitureSelectInfo> list;
	//选择几个
	public int count;
	public Action submitCallback;
	public Action<FurnitureSelectInfo> selectCallback;
	/// <summary>
	/// Init adds OnlyRefresh to this delegate and OnDisable removes it.
	/// </summary>
	public Action RefreshEvent;
}

public class FurnitureSelectInfo
{
	//是否被选中
	public bool isSelect;

	public HomeworldFurnitureInfo source;
	//是否被锁定
	public bool isLock;
}

public class FurnitureSelectPanel : IGameHotFixPanelInterface
{
	private GameObject _sureBtn;
	protected UIWidget _surBtnColor;
	private UILabel _emptyLabel;
	private UILabel _selectNumberLabel;
	private HotfixCurrencyLoopScrollView _sv;
	private FunitureSelectPanelOpenParm _openParm;

	public FunitureSelectPanelOpenParm OpenParm
	{
		get
		{
			return _openParm;
		}
	}

	public override void Awake()
	{
		maskClickClose = false;
		GameObject itemGo = this.transform.GetComponent<PrefabMount>().GetGameObject("FurnitureSelectItem");
		this._sv = this.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
		this._sv.ConfigScrollView(itemGo, ArrangeDirection.Vertical, 120, 140, 0, 8, false);
		this._sureBtn = this.transform.Find("SelectButton").gameObject;
		this._surBtnColor = this._sureBtn.GetComponent<UIWidget>();
		this._emptyLabel = this.transform.Find("NoHeroLabel").GetComponent<UILabel>();
		this._selectNumberLabel = this.transform.Find("SelectNumLabel").GetComponent<UILabel>();
		UIPanel sel = this._sv.GetComponent<UIPanel>();
		if (sel != null)
		{
			UIUtil.UpdatePanelOrder(sel, 4);
		}
	}

	public override void Init(object obj = null, bool isResume = false)
	{
		_openParm = obj as FunitureSelectPanelOpenParm;
		if (this._openParm != null)
		{
			this._openParm.RefreshEvent += this.OnlyRefresh;
			// The empty label shows only when the list has no entries.
			this._emptyLabel.gameObject.SetActive(_openParm.list.Count == 0);
		}

		this.RefreshUI();
	}

	public void OnlyRefresh()
	{
		// Only rows that exist and are active in the hierarchy are redrawn before the counts are
		// updated.
		if (this._sv.itemsList != null)
		{
			foreach (var items in this._sv.itemsList)
			{
				if (items != null)
				{
					foreach (var item in items)
					{
						if (item != null && item.gameObject.activeInHierarchy)
						{
							(item.panel as FurnitureSelectItem).RefreshUI();
						}
					}
				}
			}
		}
		RefreshAfterChoose();
	}

	public void RefreshUI()
	{
		List<FurnitureSelectInfo> list = this._openParm.list;
		List<HotfixCurrencyLoopBaseInfo> dataList = new List<HotfixCurrencyLoopBaseInfo>();
		for (int i = 0; i < list.Count; i++)
		{
			var info = new HotfixCurrencyLoopBaseInfo();
			info.hotfixExtendedDict = new Dictionary<string, object>();
			info.hotfixExtendedDict["info"] = list[i];
			// Each row gets its own data entry, but all of them share OnClickListItem, so every
			// click passes through the panel.
			Action<FurnitureSelectInfo> cb = OnClickListItem;
			info.hotfixExtendedDict["clickCallback"] = cb;
			dataList.Add(info);
		}

		this._sv.Init(dataList, -1, false);
		this.RefreshAfterChoose();
	}
	protected virtual void RefreshAfterChoose() {
		int selectedCount = 0;
		for (int j = 0; j < this._openParm.list.Count; j++)
		{
			if (this._openParm.list[j].isSelect)
			{
				selectedCount = selectedCount + 1;
			}
		}

		// E.g. with 2 of 3 selected the label shows "2/3" and the button is greyed; only exactly 3
		// ungreys it.
		this._selectNumberLabel.text = string.Format("{0}/{1}", selectedCount, this._openParm.count);
		this._surBtnColor.SetGray(selectedCount != this._openParm.count);
	}

	public override void OnDestory()
	{
	}

	public override void Start()
	{
	}

	public override void OnClose(GameObject button = null)
	{
	}

	public override void OnEnable()
	{
		UIEventListener.Get(this._sureBtn).onClick += this.OnClickConfirm;
	}

	public override void OnDisable()
	{
		UIEventListener.Get(this._sureBtn).onClick -= this.OnClickConfirm;
		if (this._openParm != null) {
			this._openParm.RefreshEvent -= this.OnlyRefresh;
		}
	}

	private void OnClickConfirm(GameObject go)
	{
		int selectCount = 0;
		for (int i = 0; i < this._openParm.list.Count; i++)
		{
			if (this._openParm.list[i].isSelect)
			{
				selectCount++;
			}
		}

		// Fewer than count is accepted too; e.g. with count 3, selecting 4 shows the too-many tip
		// and calls nothing.
		if (selectCount <= this._openParm.count)
		{
			this._openParm.submitCallback?.Invoke();
		}
		else
		{
			UIManager.ShowFloatTips(LangDefined.GetText("选择数量过多"), 1f);
		}
	}

	private void OnClickListItem(FurnitureSelectInfo info)
	{
		// Any change the opener's callback makes to the selection is picked up by the recount
		// after it.
		this._openParm.selectCallback?.Invoke(info);
		this.RefreshAfterChoose();
	}
}
}
