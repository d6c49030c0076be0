/*
 * Shows the shop activity with subtype independentValueGift in a HotfixActivityUsualPanel on its
 * child, ignoring Init's argument and looking the activity up instead. The same lookup reruns on
 * every activity-list update while enabled, re-initializing the inner panel. Whenever no such
 * activity exists, it logs an error and closes itself.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityValueGiftbagIndependentPanel : IGameHotFixPanelInterface
	{
		private HotfixActivityUsualPanel _newGroup;

		public override void Awake()
		{
			maskClickClose = false;
			Transform newGroupPanel = transform.Find("ActivityValueGiftbagSinglePanel");
			_newGroup = newGroupPanel.AddComponent<HotfixActivityUsualPanel>();
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			ActivityInfo info = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "independentValueGift");

			if (info == null)
			{
				Debug.LogError("没有配独立展示商店活动");
				UIManager.HideModule(HotfixUIModuleName.ActivityValueGiftbagIndependentPanel);
				return;
			}

			_newGroup.Init(info);
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			ActivityManager.OnGetActivityListInfo -= OnRefreshDay;
		}

		public override void OnEnable()
		{
			ActivityManager.OnGetActivityListInfo += OnRefreshDay;
		}

		public override void Start()
		{
		}

		/// <summary>
		/// Repeats Init's lookup and is subscribed to OnGetActivityListInfo only between OnEnable
		/// and OnDisable.
		/// </summary>
		public void OnRefreshDay()
		{
			ActivityInfo info = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "independentValueGift");

			if (info == null)
			{
				Debug.LogError("没有配独立展示商店活动");
				UIManager.HideModule(HotfixUIModuleName.ActivityValueGiftbagIndependentPanel);
				return;
			}

			_newGroup.Init(info);
		}
	}
}
