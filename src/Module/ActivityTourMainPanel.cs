/*
 * Non-closing wrapper that forwards the ActivityInfo passed to Init to a HotfixActivityUsualPanel
 * added on its ActivityTourPanel child.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityTourMainPanel : IGameHotFixPanelInterface
	{
		private HotfixActivityUsualPanel _panel;

		public override void Awake()
		{
			maskClickClose = false;
			Transform newGroupPanel = transform.Find("ActivityTourPanel");
			_panel = newGroupPanel.AddComponent<HotfixActivityUsualPanel>();
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			ActivityInfo info = obj as ActivityInfo;

			// A null or non-ActivityInfo argument logs an error and leaves the inner panel
			// uninitialized.
			if (info == null)
			{
				Debug.LogError("没有配独立展示商店活动");
				return;
			}

			_panel.Init(info);
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
		}

		public override void OnEnable()
		{
		}

		public override void Start()
		{
		}
	}
}
