/*
 * Extends the furniture selection panel into a batch-break view. Each time the selection changes,
 * it adds up what breaking every selected piece returns and shows those amounts as a row of reused
 * icons under the list. A drop-down of four filter buttons sets a quality limit. The fast-select
 * button uses that limit to mark every piece at or under it that has no room placement, then
 * refreshes through the base panel's OnlyRefresh. The confirm button is greyed only when nothing
 * is selected, which replaces the base panel's rule.
 */
namespace Dalnoro.Module
{
using Dalnoro.Module;
using Dalnoro.Hotfix;
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.Defined;


public class FurnitureBatchBreakPanel : FurnitureSelectPanel
{
	public GameObject fastChooseBtn;
	/// <summary>
	/// Icons are kept here across refreshes and reused by index; icons left over are hidden rather
	/// than removed.
	/// </summary>
	public ListCache<CommonIcon> returnItems = new ListCache<CommonIcon>(null);
	/// <summary>
	/// Maps a returned item id to its summed amount, rebuilt from empty in every
	/// RefreshAfterChoose.
	/// </summary>
	private Dictionary<uint, uint> returnItemTemp = new Dictionary<uint, uint>();
	public GameObject fiterBtn;
	public UILabel fiterLabel;
	public List<GameObject> fiterBtns;
	public UIScrollView returnSv;
	public UIGrid returnGrid;
	public GameObject dropMenu;
	public GameObject mask;
	/// <summary>
	/// Quality limit that fast select compares with qualityBorder; the filter buttons set it to 2
	/// through 5.
	/// </summary>
	public int filter = 0;

	public override void Awake()
	{
		base.Awake(); this.fiterBtns = new List<GameObject>();
		Transform tr = this.transform.Find("BreakGroup");
		this.fastChooseBtn = this.transform.Find("BreakGroup/FastSelectButton").gameObject;
		this.fiterBtn = this.transform.Find("BreakGroup/FiliterFiliterSelectButton").gameObject;
		this.fiterLabel = this.fiterBtn.GetComponentInChildren<UILabel>();
		this.dropMenu = this.transform.Find("BreakGroup/FilterPanel").gameObject;
		this.fiterBtns.Add(this.transform.Find("BreakGroup/FilterPanel/FiliterFiliterSelectButton0").gameObject);
		this.fiterBtns.Add(this.transform.Find("BreakGroup/FilterPanel/FiliterFiliterSelectButton1").gameObject);
		this.fiterBtns.Add(this.transform.Find("BreakGroup/FilterPanel/FiliterFiliterSelectButton2").gameObject);
		this.fiterBtns.Add(this.transform.Find("BreakGroup/FilterPanel/FiliterFiliterSelectButton3").gameObject);
		UIUtil.UpdatePanelOrder(this.dropMenu.GetComponent<UIPanel>(), 6);
		this.returnGrid = this.transform.Find("BreakGroup/Scroll View/Grid").GetComponent<UIGrid>();
		this.returnSv = this.transform.Find("BreakGroup/Scroll View").GetComponent<UIScrollView>();
		UIUtil.UpdatePanelOrder(this.returnSv.gameObject.GetComponent<UIPanel>(), 3);
		this.mask = this.transform.Find("BreakGroup/FilterPanel/Bg/Mask").gameObject;
	}

	public override void Init(object obj = null, bool isResume = false)
	{
		base.Init(obj, isResume);
		// The label starts as the first filter button's text, and that button's click parameter is
		// 2, so label and filter agree when the panel opens.
		this.fiterLabel.text = this.fiterBtns[0].GetComponentInChildren<UILabel>().text;
		this.filter = 2;
		this.dropMenu.gameObject.SetActive(false);
	}

	protected override void RefreshAfterChoose()
	{
		// The base call sets the count label and greys the confirm button unless exactly count
		// items are selected; the SetGray at the end runs after it and so sets the final grey
		// state.
		base.RefreshAfterChoose();
		// Cleared first so amounts from an earlier selection are not counted again; every selected
		// piece then adds into this one dictionary.
		this.returnItemTemp.Clear();
		foreach (FurnitureSelectInfo info in this.OpenParm.list)
		{
			if (info.isSelect)
			{
				HomeworldItemBreakPanel.CalcBreakReturnItems(info.source, this.returnItemTemp);
			}

		}

		// Icon i is reused if it exists, otherwise a new one is taken from the pool under the
		// grid; e.g. with 5 cached icons and 3 return entries, icons 0 to 2 are updated here and 3
		// and 4 are hidden below.
		int i = 0;
		foreach (KeyValuePair<uint, uint> res in this.returnItemTemp)
		{
			CommonIcon cb;
			if (this.returnItems.Count <= i)
			{
				cb = GameObjectPoolManager.iconCache.AddComponent(this.returnGrid.gameObject);
				this.returnItems.Add(cb);
			}
			else
			{
				cb = this.returnItems[i];
			}
			UIUtil.UpdateIconShow(cb, res.Key, (byte)UnitType.UT_CURRENCY, (long)res.Value, this.fastChooseBtn, cb.gameObject, (TipsTriggerType)Enum.ToObject(typeof(TipsTriggerType), 1), 2);
			i++;
		}

		List<CommonIcon> list = this.returnItems.GetList();
		// Starts at the number of entries just shown, so only leftover icons are hidden.
		for (int i2 = this.returnItemTemp.Count; i2 < list.Count; i2++)
		{
			if (list[i2] != null && list[i2] != null)
			{
				list[i2].gameObject.SetActive(false);
			}
		}

		// Lays out the grid after the icons are updated, then scrolls the return list back to its
		// start.
		this.returnGrid.Reposition();
		this.returnSv.ResetPosition();
		int selectedCount = 0;
		for (int j = 0; j < this.OpenParm.list.Count; j++)
		{
			if (this.OpenParm.list[j].isSelect)
			{
				selectedCount = selectedCount + 1;
			}
		}

		this._surBtnColor.SetGray(selectedCount == 0);
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Button i carries parameter i + 2, so the four buttons choose limits 2, 3, 4 and 5.
		for (int i = 0; i < this.fiterBtns.Count; i++)
		{
			UIEventListener.Get(fiterBtns[i]).parameter = i + 2;
			UIEventListener.Get(fiterBtns[i]).onClick += this.OnClickFiterItem;
		}

		UIEventListener.Get(this.fiterBtn).onClick += this.OnClickFiterBtn;
		UIEventListener.Get(this.fastChooseBtn).onClick += this.OnClickFast;
		UIEventListener.Get(this.mask).onClick += this.OnClickMask;
	}

	public override void OnDisable()
	{
		// Removes the same handlers added in OnEnable so re-enabling does not attach them twice.
		for (int i = 0; i < this.fiterBtns.Count; i++)
		{
			UIEventListener.Get(fiterBtns[i]).onClick -= this.OnClickFiterItem;
		}

		UIEventListener.Get(this.fiterBtn).onClick -= this.OnClickFiterBtn;
		UIEventListener.Get(this.fastChooseBtn).onClick -= this.OnClickFast;
		UIEventListener.Get(this.mask).onClick -= this.OnClickMask;
		base.OnDisable();
	}

	private void OnClickFiterBtn(GameObject go)
	{
		this.dropMenu.gameObject.SetActive(true);
	}

	private void OnClickMask(GameObject go)
	{
		this.dropMenu.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only stores the limit and updates the label; the selection does not change until fast select
	/// is pressed.
	/// </summary>
	private void OnClickFiterItem(GameObject go)
	{
		UIEventListener btn = UIEventListener.Get(go);
		this.filter = Convert.ToInt32(btn.parameter);
		this.dropMenu.gameObject.SetActive(false);
		this.fiterLabel.text = btn.GetComponentInChildren<UILabel>().text;
	}

	private void OnClickFast(GameObject go)
	{
		// Every entry's isSelect is overwritten, so earlier manual picks are replaced; e.g. with
		// filter 3, a piece with qualityBorder 3 and roomIdx -1 is selected, and one with roomIdx
		// 0 is not.
		for (int i = 0; i < this.OpenParm.list.Count; i++)
		{
			var info = this.OpenParm.list[i];
			info.isSelect = (info.source.Def.qualityBorder <= this.filter && info.source.roomIdx < 0 );
		}

		// OnlyRefresh redraws the visible rows and then runs RefreshAfterChoose, which recomputes
		// the return icons.
		OnlyRefresh();
	}
}
}
