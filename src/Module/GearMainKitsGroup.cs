/*
 * Lists the current level's kits in a pooled, scrolling grid and shows the total still unused
 * beside a reset button. Init stores the level definition and rebuilds the rows; saving kits
 * elsewhere fires OnSaveKits, which only recounts. Rows are created on demand from the
 * GearMainKitsItem template and reused, with extras hidden rather than destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
	public class GearMainKitsGroup : IGameHotFixItemInterface
	{
		private List<GearMainKitsItem> _itemList = new List<GearMainKitsItem>();

		private UIScrollView _sv;

		/// <summary>
		/// Row template; the panel must assign it before Init, because GetItem instantiates from
		/// it.
		/// </summary>
		public GameObject GearMainKitsItem;

		private UIGrid _grid;

		private UILabel _numLabel;

		private GearLevelDefinition _levelDef;

		private UIWidget _resetButton;

		public override void Awake()
		{
			_sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
			_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
			_numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
			_resetButton = transform.Find("ResetButton").GetComponent<UIWidget>();
		}

		public void Init(GearLevelDefinition levelDef)
		{
			_levelDef = levelDef;
			RefreshUI();
		}

		/// <summary>
		/// Row count is the shorter of the two arrays, and zero if either is null; with 3 ids and 2
		/// counts, two rows show and any further pooled rows are hidden.
		/// </summary>
		private void RefreshUI()
		{
			int count = 0;
			if (_levelDef.kitsId != null && _levelDef.kitsNum != null)
			{
				count = Math.Min(_levelDef.kitsId.Length, _levelDef.kitsNum.Length);
			}
			for (int i = 0; i < count; i++)
			{
				var item = GetItem(i);
				item.gameObject.SetActive(true);
				item.Init(_levelDef.kitsId[i], _levelDef.kitsNum[i]);
			}
			for (int i = count; i < _itemList.Count; i++)
			{
				_itemList[i].gameObject.SetActive(false);
			}
			_grid.Reposition();
			_sv.ResetPosition();

			RefreshNum();
		}

		/// <summary>
		/// Only active rows count. With rows of 3 kits (1 used) and 2 kits (2 used), the label
		/// reads 2/5, and the reset button is greyed only when nothing is in use.
		/// </summary>
		private void RefreshNum()
		{
			var useNum = (uint)0;
			var numItem = (uint)0;
			for (int i = 0; i < _itemList.Count; i++)
			{
				var item = _itemList[i];
				if (item.gameObject.activeSelf)
				{
					useNum += item.RefreshNum();
					numItem += item.num;
				}
			}
			_numLabel.text = string.Format("{0}/{1}", numItem - useNum, numItem);
			if (useNum == 0)
			{
				_resetButton.SetGray(true);
			}
			else
			{
				_resetButton.SetGray(false);
			}
		}

		/// <summary>
		/// RefreshUI asks for indexes in order, so a new row is created only when index equals the
		/// pool size and its list position matches the index.
		/// </summary>
		public GearMainKitsItem GetItem(int index)
		{
			if (index < _itemList.Count)
			{
				return _itemList[index];
			}
			else
			{
				var go = NGUITools.AddChild(_grid.gameObject, this.GearMainKitsItem);
				var item = go.GetComponent<HotfixItem>();
				if(item.panel == null)
				{
					item.InitWithHotfixName(typeof(GearMainKitsItem).Name);
				}
				var hfi = item.panel as GearMainKitsItem;
				_itemList.Add(hfi);
				return hfi;
			}
		}

		public override void OnDestory()
		{

		}

		public override void OnDisable()
		{
			Dalnoro.App.Gear.GearManager.OnSaveKits -= OnSaveKits;
			UIEventListener.Get(_resetButton.gameObject).onClick -= OnResetClick;
		}

		public override void OnEnable()
		{
			Dalnoro.App.Gear.GearManager.OnSaveKits += OnSaveKits;
			UIEventListener.Get(_resetButton.gameObject).onClick += OnResetClick;
		}

		/// <summary>
		/// The reset request goes out only after the confirmation alert's callback; the numbers
		/// refresh later through OnSaveKits.
		/// </summary>
		private void OnResetClick(GameObject go)
		{
			Dalnoro.App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否重置所有锦囊设置？"), (o) => {
				Dalnoro.App.Gear.GearManager.ReqResetKits();
			});
		}

		private void OnSaveKits()
		{
			RefreshNum();
		}

		public override void Start()
		{

		}
	}
}
