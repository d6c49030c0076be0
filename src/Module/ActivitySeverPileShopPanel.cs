/*
 * Builds the panel for a grouped prize shop activity: one scroll row per prize group, plus a time
 * label that updates every second. Init needs the activity's relation info to be a "shop"
 * activity. It groups the prize definitions by group and links each group to the shop child whose
 * awardId equals the group's first definition's para3. Each group is passed to the rows under the
 * "info" key. The second tick is added in Init and removed in OnDisable and OnDestory.
 */
using System.Collections.Generic;
using Qingame;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using UnityEngine;

namespace Dalnoro.Module
{
	public class ActivitySeverPileShopPanel : IGameHotFixActivityPanelInterface
	{
		private GameObject _helpButton;

		private UILabel _desLabel;

		private UILabel _timeLabel;

		private HotfixCurrencyLoopScrollView _sv;

		private PrefabMount _prefabMount;

		//基类重写

		public override void ActivityListInfoToReset()
		{
		}

		/// <summary>
		/// Scroll layout uses the Grid's cell size and maxPerLine when a Grid exists with nonzero
		/// maxPerLine; otherwise it uses 240 by 130 cells, one per line.
		/// </summary>
		public override void Awake()
		{
			_prefabMount = transform.GetComponent<PrefabMount>();
			
			_helpButton = transform.Find("HelpButton").gameObject;

			_desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

			_timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

			_sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

			var item = _prefabMount.GetGameObject("ActivitySeverPileShopItem");

			var grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
			if (grid != null)
			{
				if (grid.maxPerLine != 0)
				{
					_sv.ConfigScrollView(item, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
				}
				else
				{
					_sv.ConfigScrollView(item, ArrangeDirection.Vertical, 240, 130, 0, 1);
				}
			}
			else
			{
				_sv.ConfigScrollView(item, ArrangeDirection.Vertical, 240, 130, 0, 1);
			}
		}

		public override void CompleteBg(GameObject go)
		{
		}

		public override void CompleteTitle(GameObject go)
		{
		}

		public override void Init(ActivityInfo info)
		{
			_desLabel.text = activityInfo.definition.des;

			List<ActivitySeverPileShopItemInfo> list = new List<ActivitySeverPileShopItemInfo>();

			ActivitySeverPileShopItemInfo temp = null;

			var parentInfo = activityInfo.relationInfo;

			// Without a "shop" relation, the description is set but the list, timer and info
			// request are skipped.
			if (parentInfo == null || parentInfo.definition.type != "shop")
			{
				return;
			}

			var exInfo = HotfixActivityManager.activitySeverPilePrizeHandler.GetInfo(activityInfo.id);

			List<ActivityShopDefinition> actShop = new List<ActivityShopDefinition>();

			for (int i = 0; i < parentInfo.definition.childList.Count; i++)
			{
				actShop.Add(parentInfo.definition.childList[i] as ActivityShopDefinition);
			}

			//分组
			for (int i = 0; i < activityInfo.definition.childList.Count; i++)
			{
				var def = activityInfo.definition.childList[i] as ActivitySeverPilePrizeDefinition;

				// Consecutive definitions of the same group go to the current entry. A group seen
				// again later is found with Find, so each group gets exactly one row, in
				// first-seen order. For example, groups A, A, B, A give row A with three
				// definitions and row B with one.
				if (temp == null || temp.group != def.group)
				{
					temp = list.Find(p => p.group == def.group);
					if (temp == null)
					{
						temp = new ActivitySeverPileShopItemInfo();
						temp.group = def.group;
						temp.activityInfo = activityInfo;

						// The shop offer is matched once, using the first definition of the group.
						temp.shopDef = actShop.Find(p => p.awardId == def.para3);

						temp.shopInfo = parentInfo;

						temp.info = exInfo;
						list.Add(temp);
					}
					temp.list.Add(def);
				}
				else
				{
					temp.list.Add(def);
				}
			}

			List<App.UI.HotfixCurrencyLoopBaseInfo> cdatas = new List<App.UI.HotfixCurrencyLoopBaseInfo>();

			for (int i = 0; i < list.Count; i++)
			{
				var s = new App.UI.HotfixCurrencyLoopBaseInfo();
				s.hotfixExtendedDict = new Dictionary<string, object>();
				s.hotfixExtendedDict["info"] = list[i];
				cdatas.Add(s);
			}

			_sv.Init(cdatas);

			// Removing before adding keeps a repeated Init from registering the tick twice.
			Tick.RemoveSecondsInvoke(SecondsInvoke);
			Tick.AddSecondsInvoke(SecondsInvoke);

			// When the prize handler asks for it, stamps server time and requests public info; the
			// rows redraw their bars when it arrives.
			if (exInfo.isReqOpenPanel)
			{
				exInfo.time = TimeManager.GetServerLocalDateTime();

				HotfixActivityManager.ReqPublicInfo(activityInfo.id);
			}
		}

		private void SecondsInvoke()
		{
			RefreshTime();
		}

		private void RefreshTime()
		{
			string des;

			ActivityManager.GetActivityTimeDes(out des, activityInfo, true);

			_timeLabel.text = des;
		}

		public override void OnDestory()
		{
			Tick.RemoveSecondsInvoke(SecondsInvoke);
		}

		public override void OnDisable()
		{
			Tick.RemoveSecondsInvoke(SecondsInvoke);

			UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_helpButton).onClick += OnHelpClick;
		}

		private void OnHelpClick(GameObject go)
		{
			// Opens DesPanel with the activity's name and description.
			UIManager.ShowModule("DesPanel", new string[] { this.activityInfo.definition.name, this.activityInfo.definition.des });
		}

		public override void Start()
		{
		}
	}
}
