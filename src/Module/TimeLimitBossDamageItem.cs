/*
 * One reward row of a cumulative prize, with its condition text, reward icons and a claim button.
 * Init takes a PilePrizeInfo and redraws the button and icons from it. Icons are pooled and reused
 * across Init calls. The button has three states: claimed, claimable and not yet reached. A click
 * sends an award request only when the prize can be claimed and its activity is open.
 */
using Qingame.XLua.RegisterPanel;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	[XLuaRegisterPanel("TimeLimitBossDamageItem")]
	public class TimeLimitBossDamageItem : IGameHotFixItemInterface
	{
		// 达成条件文字
		private UILabel desLabel;
		// 领奖按钮
		private GameObject getBtn;
		private UILabel buttonLabel;
		private UIGrid awardGrid;
		private UIScrollView awardSv;
		/// <summary>
		/// Icon pool that only grows; icons beyond the current reward count are hidden on each
		/// refresh.
		/// </summary>
		private List<CommonIcon> awardsIcons = new List<CommonIcon>();

		private PilePrizeInfo Info;

		public override void Awake()
		{
			desLabel = transform.Find("Label").GetComponent<UILabel>();
			getBtn = transform.Find("RankAwardBtn").gameObject;
			buttonLabel = transform.Find("RankAwardBtn/Label").GetComponent<UILabel>();
			awardSv = transform.Find("Scroll View").GetComponent<UIScrollView>();
			awardGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
			UIUtil.UpdatePanelOrder(awardSv.GetComponent<UIPanel>(), 1);
		}

		public void Init(PilePrizeInfo obj)
		{
			Info = obj;
			RefreshButton();
			RefreshAwardList();
			desLabel.text = Info.Definition.des;
		}

		private CommonIcon GetAwardIcon(List<CommonIcon> commonIcons, Transform parent, int idx)
		{
			// A new icon is created under parent only when idx is past the pool; with two pooled
			// icons, idx 2 adds a third and idx 1 returns the existing second.
			if (commonIcons.Count <= idx)
			{
				CommonIcon awardIcon = parent.AddUIComponent<CommonIcon>();
				commonIcons.Add(awardIcon);
				return awardIcon;
			}
			return commonIcons[idx];
		}

		private void SetBtnGray(GameObject gameObject, bool isGray)
		{
			UIWidget widget = gameObject.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.SetGray(isGray);
			}
		}

		private void SetBtnRedPoint(GameObject gameObject, bool idRed)
		{
			Transform redPoint = gameObject.transform.Find("RedPoint");
			if (redPoint != null)
			{
				redPoint.gameObject.SetActive(idRed);
			}
		}

		private void RefreshAwardList()
		{
			// A claimed prize marks every reward icon as selected.
			var isGray = Info.hasGetAward;
			// 初始化grid数组
			for (int i = 0; i < awardsIcons.Count; i++)
			{
				awardsIcons[i].gameObject.SetActive(false);
			}
			// 添加grid
			for (int i = 0; i < Info.Definition.getList.list.Count; i++)
			{
				var award = Info.Definition.getList.list[i];
				var awardIcon = GetAwardIcon(awardsIcons, awardGrid.transform, i);
				awardIcon.gameObject.SetActive(true);
				UIUtil.UpdateIconShow(awardIcon, award.id, award.type, award.count, false, awardIcon.gameObject, TipsTriggerType.LONG_PRESS);
				awardIcon.isSelect = isGray;
			}
			// The grid is repositioned after the visibility changes, then the scroll view is reset
			// to its start.
			awardGrid.Reposition();
			awardSv.ResetPosition();
		}


		private void RefreshButton()
		{
			// The claimed state is checked first: gray, no red point. Only the claimable state is
			// ungrayed with a red point. Otherwise the claim text stays but the button is gray.
			if (Info.hasGetAward)
			{
				buttonLabel.text = LangDefined.GetText("已领取");
				SetBtnGray(getBtn, true);
				SetBtnRedPoint(getBtn, false);
			}
			else if (Info.CanGetAward)
			{
				buttonLabel.text = LangDefined.GetText("领取");
				SetBtnGray(getBtn, false);
				SetBtnRedPoint(getBtn, true);
			}
			else
			{
				buttonLabel.text = LangDefined.GetText("领取");
				SetBtnGray(getBtn, true);
				SetBtnRedPoint(getBtn, false);
			}
		}
		public override void OnEnable()
		{
			// The click handler is attached only while enabled.
			UIEventListener.Get(getBtn).onClick += OnClickGetButton;
		}

		public override void OnDisable()
		{
			UIEventListener.Get(getBtn).onClick -= OnClickGetButton;
		}

		public override void OnDestory()
		{}

		public override void Start()
		{}

		public void OnClickGetButton(GameObject go)
		{
			if (!Info.CanGetAward)
			{
				return;
			}
			// The activity is found by the prize's Id, and the request sends that activity's id
			// with the prize subId.
			ActivityInfo activityInfo = ActivityManager.GetActivityInfo(Info.Id);
			if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.OPEN)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"));
				return;
			}
			if (Info.hasGetAward)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
				return;
			}
			if (!Info.CanGetAward)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"));
				return;
			}
			ActivityManager.ReqGetActivityAward(activityInfo.id, Info.subId);
		}
	}
}
