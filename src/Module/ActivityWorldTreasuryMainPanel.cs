/*
 * Non-closing panel that hosts a HotfixActivityUsualPanel on its ActivityWorldTreasuryPanel child
 * and passes Init's argument to it.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityWorldTreasuryMainPanel : IGameHotFixPanelInterface
	{
		public HotfixActivityUsualPanel panel;

		public override void Awake()
		{
			maskClickClose = false;
			panel = transform.Find("ActivityWorldTreasuryPanel").AddComponent<HotfixActivityUsualPanel>();
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			ActivityInfo info = obj as ActivityInfo;

			// A null or non-ActivityInfo argument is passed on as null without a check.
			panel.Init(info);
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
