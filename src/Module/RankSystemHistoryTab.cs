/*
 * Drives the month selector of a history ranking view: a current-period button, a toggle that
 * opens a drop-down, and itemCount drop-down buttons for earlier months. RefreshRank reads the
 * AncientWarsHistory list for each past month from HotfixRankManager. It requests missing lists,
 * shows buttons for months whose lists have entries, and is rerun by OnRankListBack whenever a
 * list arrives. Months are keyed by EncodeTime's year*100+month integer. Choosing a month stores
 * how many months back it is in curChoose, relabels the buttons and passes that count to
 * ChooseIndexEvent. Awake must run first, and OnEnable and OnDisable add and remove the click and
 * list-back handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	internal class RankSystemHistoryTab : IGameHotFixItemInterface
	{
		public override void Awake()
		{
			this.bg = base.transform.Find("DropBarPanel/Container").GetComponent<UIWidget>();
			this.timeButtons = new List<GameObject>();
			for (int i = 0; i < this.itemCount; i++)
			{
				// The prefab needs children pastTime0 to pastTime(itemCount-1) under the
				// container; button i stands for the month i+1 months back.
				this.timeButtons.Add(base.transform.Find("DropBarPanel/Container/pastTime" + i.ToString()).gameObject);
			}
			this.curButton = base.transform.Find("Curtime").gameObject;
			this.pastTimeButton = base.transform.Find("pastTime").gameObject;
			this.dropMenu = base.transform.Find("DropBarPanel").gameObject;
			this.mask = base.transform.Find("DropBarPanel/Mask").gameObject;
			UIUtil.UpdatePanelOrder(this.dropMenu.GetComponent<UIPanel>(), 9);
			this.toggleButton = this.pastTimeButton.GetComponent<ToggleButton>();
		}

		public void Init()
		{
			this.curChoose = 0;
			HotfixRankManager.GetList(RankType.AncientWarsHistory, RankSystemHistoryTab.GetPastEncodeTime(1), 0u);
			this.RefreshRank();
		}

		/// <summary>
		/// A null list counts as not loaded: its month key is requested only if it is not already
		/// in reqing, and its button keeps whatever state it had. A non-empty list shows its button
		/// and adds to hasDataCount, while an empty list hides its button. The container is 70
		/// units tall per month with data, so two such months give 140, and the past button is
		/// grayed when no month has data.
		/// </summary>
		public void RefreshRank()
		{
			this.hasDataCount = 0;
			for (int i = 0; i < this.itemCount; i++)
			{
				HotfixRankList rankList = HotfixRankManager.GetList(RankType.AncientWarsHistory, RankSystemHistoryTab.GetPastEncodeTime(i + 1), 0u);
				if (rankList != null)
				{
					if (rankList.info.list.Count > 0)
					{
						this.hasDataCount++;
						this.timeButtons[i].gameObject.SetActive(true);
					}
					else
					{
						this.timeButtons[i].gameObject.SetActive(false);
					}
				}
				else
				{
					int pastEncodeTime = RankSystemHistoryTab.GetPastEncodeTime(i + 1);
					if (!this.reqing.Contains(pastEncodeTime))
					{
						this.reqing.Add(pastEncodeTime);
						HotfixRankManager.RequestRankList(RankType.AncientWarsHistory, RankSystemHistoryTab.GetPastEncodeTime(i + 1), true, true, null);
					}
				}
			}
			this.pastTimeButton.GetComponent<UIWidget>().SetGray(this.hasDataCount == 0);
			this.bg.height = 70 * this.hasDataCount;
		}

		public void ShowTime(GameObject gameObject, DateTime time, uint style)
		{
			// Style 0, used for the main button, puts a line break between year and month; any
			// other style keeps them on one line.
			if (style == 0u)
			{
				this.ShowTime(gameObject, time.ToString(LangDefined.GetText("yyyy年\nMM月")));
				return;
			}
			this.ShowTime(gameObject, time.ToString(LangDefined.GetText("yyyy年MM月")));
		}

		public void ShowTime(GameObject gameObject, string str)
		{
			UILabel uilabel = gameObject.transform.Find("Label")?.GetComponent<UILabel>();
			if (uilabel != null)
			{
				uilabel.text = str;
			}
		}

		/// <summary>
		/// AddMonths handles the year wrap, so pastmonth 1 in January gives the previous year's key
		/// ending in 12.
		/// </summary>
		public static int GetPastEncodeTime(int pastmonth)
		{
			return RankSystemHistoryTab.EncodeTime(TimeManager.serverLocalTodayStart.AddMonths(-pastmonth));
		}

		/// <summary>
		/// Month 7 of year Y gives Y*100+7. The day and time are dropped, and a later month always
		/// gives a larger key.
		/// </summary>
		public static int EncodeTime(DateTime time)
		{
			return time.Year * 100 + time.Month;
		}

		/// <summary>
		/// index counts months back, with 0 being the current period; close hides the drop-down
		/// after the choice.
		/// </summary>
		public void SetIndex(int index, bool close = true)
		{
			this.curChoose = index;
			this.RefreshLabel();
			this.dropMenu.SetActive(!close);
		}

		private void RefreshLabel()
		{
			DateTime serverLocalTodayStart = TimeManager.serverLocalTodayStart;
			if (this.curChoose == 0)
			{
				this.ShowTime(this.curButton, serverLocalTodayStart, 0u);
				this.toggleButton.selected = true;
			}
			else
			{
				this.ShowTime(this.curButton, serverLocalTodayStart.AddMonths(-this.curChoose), 0u);
				this.toggleButton.selected = false;
			}
			// The drop-down labels do not depend on the choice: button i always shows the month
			// i+1 months back, which matches its click parameter.
			for (int i = 0; i < this.timeButtons.Count; i++)
			{
				this.ShowTime(this.timeButtons[i], serverLocalTodayStart.AddMonths(-1 - i), 1u);
			}
		}

		public void Refresh()
		{
		}

		public override void OnDestory()
		{
		}

		public override void Start()
		{
		}

		public override void OnEnable()
		{
			UIEventListener.Get(this.curButton).onClick += new UIEventListener.VoidDelegate(this.OnClickCurBtn);
			UIEventListener.Get(this.pastTimeButton).onClick += new UIEventListener.VoidDelegate(this.OnClickPastBtn);
			for (int i = 0; i < this.timeButtons.Count; i++)
			{
				UIEventListener.Get(this.timeButtons[i]).onClick += new UIEventListener.VoidDelegate(this.OnClickPastTime);
				UIEventListener.Get(this.timeButtons[i]).parameter = i + 1;
			}
			UIEventListener.Get(this.mask).onClick += new UIEventListener.VoidDelegate(this.OnClickMask);
			HotfixRankManager.OnRankListBack += new Action<HotfixRankList>(this.OnRankListBack);
		}

		public override void OnDisable()
		{
			UIEventListener.Get(this.curButton).onClick -= new UIEventListener.VoidDelegate(this.OnClickCurBtn);
			UIEventListener.Get(this.pastTimeButton).onClick -= new UIEventListener.VoidDelegate(this.OnClickPastBtn);
			for (int i = 0; i < this.timeButtons.Count; i++)
			{
				UIEventListener.Get(this.timeButtons[i]).onClick -= new UIEventListener.VoidDelegate(this.OnClickPastTime);
				UIEventListener.Get(this.timeButtons[i]).parameter = i + 1;
			}
			UIEventListener.Get(this.mask).onClick -= new UIEventListener.VoidDelegate(this.OnClickMask);
			HotfixRankManager.OnRankListBack -= new Action<HotfixRankList>(this.OnRankListBack);
		}

		/// <summary>
		/// The arriving list's exParm is added to reqing so that key is not requested again, and
		/// then every month is rechecked.
		/// </summary>
		private void OnRankListBack(HotfixRankList obj)
		{
			if (obj != null && !this.reqing.Contains(obj.exParm))
			{
				this.reqing.Add(obj.exParm);
			}
			this.RefreshRank();
		}

		public void OnClickCurBtn(GameObject go)
		{
		}

		/// <summary>
		/// From the current period, this opens the drop-down, or shows a tip when no past month has
		/// data. From a past period, it returns to the current one and reports 0 to
		/// ChooseIndexEvent.
		/// </summary>
		private void OnClickPastBtn(GameObject go)
		{
			if (this.curChoose == 0)
			{
				if (this.hasDataCount > 0)
				{
					this.dropMenu.SetActive(true);
					return;
				}
				UIManager.ShowFloatTips(LangDefined.GetText("没有往期数据"), 1f);
				return;
			}
			else
			{
				this.SetIndex(0, true);
				Action<int> chooseIndexEvent = this.ChooseIndexEvent;
				if (chooseIndexEvent == null)
				{
					return;
				}
				chooseIndexEvent(0);
				return;
			}
		}

		private void OnClickPastTime(GameObject go)
		{
			// This is the int set in OnEnable; for example, the second drop-down button gives 2,
			// meaning two months back.
			int pastIndex = (int)UIEventListener.Get(go).parameter;
			this.SetIndex(pastIndex, true);
			Action<int> chooseIndexEvent = this.ChooseIndexEvent;
			if (chooseIndexEvent == null)
			{
				return;
			}
			chooseIndexEvent(pastIndex);
		}

		private void OnClickMask(GameObject go)
		{
			this.dropMenu.SetActive(false);
		}

		public int curChoose;

		private GameObject curButton;

		private GameObject pastTimeButton;

		private List<GameObject> timeButtons;

		private GameObject dropMenu;

		private GameObject mask;

		private ToggleButton toggleButton;

		/// <summary>
		/// This must not exceed the number of pastTime children under the drop-down container, or
		/// Awake cannot find every button.
		/// </summary>
		public uint itemCount = 3u;

		public List<int> reqing = new List<int>();

		private UIWidget bg;

		public Action<int> ChooseIndexEvent;

		private int hasDataCount;
	}
}
