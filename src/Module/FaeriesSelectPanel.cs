/*
 * Lets the player pick up to a target number of units from a list of faeries and items, then
 * reports back through a callback. The caller passes a FaeriesSelectInfo holding the entries, the
 * target num and the callback. Init resets each entry's working count to its committed value and
 * wraps the entries for the scroll view. A tap toggles an entry between unselected and as many
 * units as still fit, and the select button commits the working counts before calling back and
 * closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	public class FaeriesSelectInfo
	{
		public Action callBack;
		public uint num;
		public List<FaeriesSelectItemInfo> selectList;

		/// <summary>
		/// selectNum totals the working counts being edited; selectData totals the committed ones,
		/// which change only through SetData.
		/// </summary>
		public uint selectNum
		{
			get
			{
				if (selectList == null)
					return 0;

				uint total = 0;

				for (int i = 0; i < selectList.Count; i++)
				{
					total += selectList[i].selectCount;
				}

				return total;
			}
		}

		public uint selectData
		{
			get
			{
				if (selectList == null)
					return 0;

				uint total = 0;

				for (int i = 0; i < selectList.Count; i++)
				{
					total += selectList[i].rawData;
				}

				return total;
			}
		}

		public void Refresh()
		{
			if (selectList == null)
				return;

			for (int i = 0; i < selectList.Count; i++)
			{
				selectList[i].Refresh();
			}
		}

		public void SetData()
		{
			if (selectList == null)
				return;

			for (int i = 0; i < selectList.Count; i++)
			{
				selectList[i].SetData();
			}
		}
	}

	public class FaeriesSelectPanel : IGameHotFixPanelInterface
	{
		private UILabel _noLabel;
		private UILabel _selectNumLabel;
		private GameObject _selectButton;
		private HotfixCurrencyLoopScrollView _sv;
		private PrefabMount _prefabMount;

		public GameObject FaeriesSelectItem;

		private FaeriesSelectInfo _selectInfo;

		public override void Awake()
		{
			_prefabMount = transform.GetComponent<PrefabMount>();
			FaeriesSelectItem = _prefabMount.GetGameObject("FaeriesSelectItem");

			// Twelve cells are built at once. The Grid's cell size and per-line count drive the
			// layout, with 100 × 100 and three per line used when no UIGrid is found.
			_sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
			_sv.isImmediately = true;
			_sv.immediatelyNum = 12;
			UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

			if (grid != null)
			{
				_sv.ConfigScrollView(FaeriesSelectItem, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
			}
			else
			{
				_sv.ConfigScrollView(FaeriesSelectItem, ArrangeDirection.Down, 100, 100, 0, 3);
			}


			_noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
			_selectNumLabel = transform.Find("SelectNumLabel").GetComponent<UILabel>();
			_selectButton = transform.Find("SelectButton").gameObject;
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			// The argument must be a FaeriesSelectInfo; with a null or empty list the counter
			// reads 0/num, the empty notice shows and the scroll view is cleared.
			_selectInfo = obj as FaeriesSelectInfo;

			if (_selectInfo.selectList == null || _selectInfo.selectList.Count <= 0)
			{
				_selectNumLabel.text = "0/" + _selectInfo.num;
				_noLabel.gameObject.SetActive(true);
				_sv.Init(null);
			}
			else
			{
				// This discards edits left from a showing that closed without pressing select,
				// because only SetData writes rawData.
				_selectInfo.Refresh();
				_selectNumLabel.text = _selectInfo.selectNum + "/" + _selectInfo.num;
				_noLabel.gameObject.SetActive(false);

				List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();

				for (int i = 0; i < _selectInfo.selectList.Count; i++)
				{
					HotfixCurrencyLoopBaseInfo cInfo = new HotfixCurrencyLoopBaseInfo();
					cInfo.hotfixExtendedDict = new Dictionary<string, object>();
					// Each entry is passed by reference under the key info, which
					// FaeriesSelectItem.Init reads, so edits made in the cells change the caller's
					// list directly.
					cInfo.hotfixExtendedDict["info"] = _selectInfo.selectList[i];
					baseInfos.Add(cInfo);
				}

				_sv.Init(baseInfos);
			}
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			_sv.OnItemSelectEvent -= OnItemSelectEvent;
			UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
		}

		public override void OnEnable()
		{
			_sv.OnItemSelectEvent += OnItemSelectEvent;
			UIEventListener.Get(_selectButton).onClick += OnSelectClick;
		}

		private void OnItemSelectEvent(GameObject go, bool arg2)
		{
			var item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
			if (item != null)
			{
				var cItem = item.panel as FaeriesSelectItem;
				if (cItem != null)
				{
					// A selected entry is cleared entirely, and an unselected one takes as many
					// units as still fit. Example: num 10, 7 already selected and a stack of 5
					// give min(3, 5) = 3. The subtraction is done in long so a total above num
					// gives a negative remainder instead of wrapping.
					if (cItem.info.selectCount > 0)
					{
						cItem.info.selectCount = 0;
						cItem.RefreshUI();
						_selectNumLabel.text = _selectInfo.selectNum + "/" + _selectInfo.num;
					}
					else
					{
						long remainNum = (long)_selectInfo.num - (long)_selectInfo.selectNum;
						if (remainNum <= 0)
						{
							UIManager.ShowFloatTips(LangDefined.GetText("选中数量已满足要求!"), 1);
							return;
						}
						cItem.info.selectCount = (uint)Math.Min(remainNum, cItem.info.count);
						cItem.RefreshUI();
						_selectNumLabel.text = _selectInfo.selectNum + "/" + _selectInfo.num;
					}
				}
			}
		}

		private void OnSelectClick(GameObject go)
		{
			// Counts are committed before the callback so the caller reads them through rawData
			// and selectData.
			_selectInfo.SetData();

			if (_selectInfo.callBack != null)
			{
				_selectInfo.callBack();
			}

			UIManager.HideModule(HotfixUIModuleName.FaeriesSelectPanel, true);
		}

		public override void Start()
		{
		}
	}
}
