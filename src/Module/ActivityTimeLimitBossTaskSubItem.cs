/*
 * Displays one prize tier of a challenge with a description, progress bar, reward icons and
 * mask/lock overlays. Init stores the PilePrizeInfo and its carnival definition. RefreshStep then
 * works out whether the reward is claimed and sets progress and overlays. RefreshList fills pooled
 * icons from the reward list and marks them selected when claimed. While enabled, matching target
 * updates and activity pushes refresh only the step state, never the icon list. The externally set
 * super flag ties the overlays to whether the definition's privilege is open.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	public class ActivityTimeLimitBossTaskSubItem : IGameHotFixItemInterface
	{
		public bool super;
		private UILabel _desLabel;
		private UIScrollView _sv;
		private UIGrid _grid;
		private GameObject _mask;
		private GameObject _lock;
		private UIProgressBar _bar;
		private UILabel _proLabel;
		private PilePrizeInfo _info;
		private ActivityCarnivalDefinition _def;
		private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
		/// <summary>
		/// How many icons fit in the visible width. It defaults to 2 and is recomputed only when a
		/// parent UIPanel is found.
		/// </summary>
		private int _maxCount = 2;
		private bool _isGeted;

		public override void Awake()
		{
			Transform desLabelTransform = transform.Find("DesLabel");

			if (desLabelTransform != null)
				_desLabel = desLabelTransform.GetComponent<UILabel>();

			_sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
			_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

			_mask = transform.Find("Mask").gameObject;

			Transform lockTransform = transform.Find("Lock");

			if (lockTransform != null)
				_lock = lockTransform.gameObject;

			Transform barTransform = transform.Find("Bar");

			if (barTransform != null)
			{
				_bar = barTransform.GetComponent<UIProgressBar>();
				_proLabel = barTransform.transform.Find("ProLabel").GetComponent<UILabel>();
			}

			UIPanel parentPanel = transform.GetComponentInParent<UIPanel>();

			if (parentPanel != null)
			{
				UIPanel panel = _sv.GetComponent<UIPanel>();

				// The scroll view panel and the lock panel copy the parent's sorting order at one
				// and two depth steps above it, so the lock layers over the icons.
				panel.addOrder = 4;
				panel.sortingOrder = parentPanel.sortingOrder;
				panel.depth = parentPanel.depth + 1;

				// Truncated division: a 300-wide view with 65-wide cells gives 4.
				_maxCount = (int) (panel.GetViewSize().x / _grid.cellWidth);

				if (_lock != null)
				{
					panel = _lock.GetComponent<UIPanel>();

					if (panel != null)
					{
						panel.addOrder = 4;
						panel.sortingOrder = parentPanel.sortingOrder;
						panel.depth = parentPanel.depth + 2;
					}
				}
			}
		}

		public void Init(PilePrizeInfo info, ActivityCarnivalDefinition def)
		{
			_info = info;
			_def = def;

			if (_desLabel != null)
				_desLabel.text = _info.Definition.des;

			RefreshStep();
			RefreshList();
		}

		private bool IsGetAward()
		{
			// GetLimit yields the maximum claims at index 0 and a limit flag at index 1. When the
			// flag is 1 and getTimes has reached the maximum, the reward counts as claimed.
			int[] getGetTimes = _info.Definition.GetLimit();
			int getTimeMax = getGetTimes[0];
			bool isLimit = getGetTimes[1] == 1;
			bool isGet = false;
			int getTimes = _info.getTimes;

			if (isLimit && getTimes >= getTimeMax)
			{
				isGet = true;
			}
			else
			{
				// Otherwise, with a repeat step size, one claim is allowed per full block plus
				// one. For example, CurrentStep 250 with additional 100 gives 250/100+1 = 3, so 3
				// claims mean claimed. With additional 0 it stays unclaimed.
				if (_info.Definition.additional != 0)
				{
					long steps = _info.CurrentStep;
					uint perSteps = _info.Definition.additional;

					long getTimesMax = steps / perSteps + 1;

					if (getTimes >= getTimesMax)
					{
						isGet = true;
					}
					else
					{
						isGet = false;
					}
				}
			}

			return isGet;
		}
		
		private void RefreshStep()
		{
			_isGeted = IsGetAward();

			if (_bar != null)
			{
				long cur = 0;
				long max = 0;

				ActivityManager.activityPilePrizeHandler.GetActivityStep(_info, ref cur, ref max);

				_proLabel.text = cur + "/" + max;
				_bar.value = (float) cur / max;

				// Claimed repeating rounds pin the bar full at stepMax/stepMax instead of the
				// handler's values.
				if (_info.Definition.isRound && _info.Definition.additional != 0 && _isGeted)
				{
					_proLabel.text = _info.Definition.stepMax + "/" + _info.Definition.stepMax;
					_bar.value = 1;
				}
			}

			if (!_info.IsStepComplete)
			{
				_mask.SetActive(true);
			}
			else
			{
				_mask.SetActive(false);
			}

			// A super tier is also masked and locked while the privilege is closed; a normal tier
			// never shows the lock.
			if (super)
			{
				if (ActivityManager.activityCarnival.IsOpenPrivilege(_def.id))
				{
					if (_lock != null)
						_lock.SetActive(false);
				}
				else
				{
					_mask.SetActive(true);

					if (_lock != null)
						_lock.SetActive(true);
				}
			}
			else
			{
				if (_lock != null)
					_lock.SetActive(false);
			}
		}

		private void RefreshList()
		{
			int count = 0;
			List<AwardInfoDefinition> infos = _info.Definition.getList.list;

			if (infos != null)
			{
				for (int i = 0; i < infos.Count; i++)
				{
					AwardInfoDefinition def = infos[i];
					CommonIcon iconItem;

					// Icons are reused by position. A pooled icon is added only when the list is
					// longer than any before, and surplus ones are hidden below.
					if (count >= _iconList.Count)
					{
						CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
						_iconList.Add(icon);
					}

					iconItem = _iconList[count];
					iconItem.gameObject.SetActive(true);

					if (iconItem.GetComponent<TwoDragScrollView>() == null)
						iconItem.AddComponent<TwoDragScrollView>();

					iconItem.SetSize(65, 65);
					UIUtil.UpdateIconShow(iconItem, def.id, def.type, def.count, false, iconItem.gameObject);
					iconItem.SetGetNum(def.count);
					count++;

					iconItem.isSelect = _isGeted;
				}
			}

			// More icons than fit are left-aligned so they can scroll; fewer are centered.
			if (count > _maxCount)
			{
				_sv.contentPivot = UIWidget.Pivot.Left;
			}
			else
			{
				_sv.contentPivot = UIWidget.Pivot.Center;
			}

			List<CommonIcon> list = _iconList.GetList();

			for (int i = count; i < list.Count; i++)
			{
				CommonIcon icon = list[i];

				if (icon != null && icon.gameObject != null)
				{
					icon.gameObject.SetActive(false);
				}
			}

			// Reposition after toggling icons, then reset the scroll so the layout starts from the
			// chosen pivot.
			_grid.Reposition();
			_sv.ResetPosition();
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			_iconList.OnDisable();
			ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
			ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
		}

		public override void OnEnable()
		{
			ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
			ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
		}

		private void OnTargetUpdate(PilePrizeInfo info)
		{
			// Both Id and subId must match, since the panel draws normal and super tiers from the
			// same prize list.
			if (_info != null && _info.Id == info.Id && _info.subId == info.subId)
			{
				RefreshStep();
			}
		}

		private void OnServicePushActivityChange(uint id, bool arg2)
		{
			// A push for either the definition or the prize's activity re-evaluates the claim and
			// re-marks the visible icons without rebuilding them.
			if ((_def != null && _def.id == id) || (_info != null && _info.Id == id))
			{
				RefreshStep();

				List<CommonIcon> list = _iconList.GetList();

				for (int i = 0; i < list.Count; i++)
				{
					CommonIcon icon = list[i];

					if (icon != null && icon.gameObject != null && icon.gameObject.activeSelf)
					{
						icon.isSelect = _isGeted;
					}
				}
			}
		}

		public override void Start()
		{
		}
	}
}
