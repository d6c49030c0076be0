/*
 * Replaces DialogPanel's lifecycle so that a DialogNewPanel does the work, hosted by a HotfixItem
 * on the child node NewPanel. Awake must run first, because it runs BaseAdaptiveMaskPanel's
 * BaseAwake and attaches the HotfixItem. Init and OnClose later find that component and forward to
 * the hosted panel. OnEnable, OnDisable and OnDestroy are replaced with empty bodies.
 */
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DialogPanel))]
	class HotDialogPanel
	{
		[wxb.ReplaceFunction]
		public static void Awake(DialogPanel source)
		{
			// The base awake is called by reflection on BaseAdaptiveMaskPanel, since this method
			// stands in for DialogPanel's own Awake.
			source.CallPrivateMethod(typeof(BaseAdaptiveMaskPanel),"BaseAwake");
			HotfixItem item = source.transform.Find("NewPanel").AddComponent<HotfixItem>();
			item.hotfixName = "DialogNewPanel";
			item.InitWithHotfixName("DialogNewPanel");
		}

		[wxb.ReplaceFunction]
		public static void Init(DialogPanel source, object obj = null, bool isResume = false)
		{
			var _newPanel = source.transform.Find("NewPanel").GetComponent<HotfixItem>().panel as DialogNewPanel;
			_newPanel.Init(obj, isResume);
		}

		[wxb.ReplaceFunction]
		public static void OnEnable(DialogPanel source)
		{
		}

		[wxb.ReplaceFunction]
		public static void OnDisable(DialogPanel source)
		{
		}

		[wxb.ReplaceFunction]
		public static void OnDestroy(DialogPanel source)
		{
		}

		[wxb.ReplaceFunction]
		public static void OnClose(DialogPanel source, GameObject gameObject = null)
		{
			var _newPanel = source.transform.Find("NewPanel").GetComponent<HotfixItem>();
			// Reads the hosted panel from the HotfixItem's private _panel field, whereas Init uses
			// the panel member.
			var _panel = _newPanel.GetPrivateField("_panel") as DialogNewPanel;
			_panel.OnClose(gameObject);
		}
	}
}
