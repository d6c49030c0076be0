/*
 * Draws one marker on a shop row's progress bar for a single prize definition. It shows the
 * definition's maxStep and sets the box selector to one of three states. State 3 means the prize
 * can no longer be claimed, state 2 means the player's step for the subId has reached maxStep, and
 * state 1 covers everything else. Init stores the definition, the shared step info and the
 * activity, then redraws. A click claims a reached prize while the activity is open; every other
 * case opens a reward preview.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Qingame.Utils;
using Dalnoro.App.Award;
using UnityEngine;

namespace Dalnoro.Module
{
	public class ActivitySeverPileShopItemPos : IGameHotFixItemInterface
	{
		private UILabel _stepLabel;

		private ItemSelector _box;

		private ActivitySeverPilePrizeDefinition _def;

		private ActivitySeverPilePrizeInfo _info;

		private ActivityInfo _activityInfo;

		public override void Awake()
		{
			_stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();

			_box = transform.Find("Box").AddComponent<ItemSelector>();
			_box.Init("Box", 1);
		}

		public void Init(ActivitySeverPilePrizeDefinition def, ActivitySeverPilePrizeInfo info, ActivityInfo activityInfo)
		{
			_activityInfo = activityInfo;
			_def = def;
			_info = info;
			RefreshUI();
		}

		public void RefreshUI()
		{
			long num = 0;

			// A subId missing from stepDict leaves num at 0, so the marker counts as not reached.
			_info.stepDict.TryGetValue(_def.subId, out num);

			_stepLabel.text = _def.maxStep.ToString();

			bool isOver = ActivityManager.IsGetAwardOver(_activityInfo, _def);

			// The checks run in this order: claim exhausted first, then reached. For example,
			// maxStep 50 with step 60 and an unclaimed prize selects state 2.
			if (isOver)
			{
				_box.SelectItem((ushort)3);
				return;
			}

			if (num >= _def.maxStep)
			{
				_box.SelectItem((ushort)2);
				return;
			}

			_box.SelectItem((ushort)1);
		}


		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
		}

		public override void OnEnable()
		{
			UIEventListener.Get(this.gameObject).onClick += OnItemClick;
		}

		private void OnItemClick(GameObject go)
		{
			// Follows the same order as RefreshUI. When the activity is not open, a reached prize
			// shows the preview plus a tip instead of sending a claim.
			long num = 0;

			_info.stepDict.TryGetValue(_def.subId, out num);

			bool isOver = ActivityManager.IsGetAwardOver(_activityInfo, _def);

			if (isOver)
			{
				UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(true));
			}
			else
			{
				if (num >= _def.maxStep)
				{
					var state = ActivityManager.GetActivityOpenState(_activityInfo);

					if (state != ActivityOpenState.Activity)
					{
						UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(false));
						UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 2);
					}
					else
					{
						ActivityManager.ReqGetActivityAward(_def.id, _def.subId);
					}
				}
				else
				{
					UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(false));
				}
			}
		}

		/// <summary>
		/// Builds the preview from the definition's text and getList; canGetAward is always false,
		/// and isGet marks the prize as already claimed.
		/// </summary>
		private AwardPreviewInfo GetPreviewInfo(bool isGet)
		{
			AwardPreviewInfo info = new AwardPreviewInfo()
			{
				desText = _def.des,

				hasGetAward = isGet,

				canGetAward = false,

				titleText = LangDefined.GetText("奖励"),

				list = _def.getList.list
			};

			return info;
		}

		public override void Start()
		{
		}
	}
}
