/*
 * Hosts the diamond rebate activity view by attaching the shared usual activity panel to its group
 * child and forwarding the activity data to it.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame;
using UnityEngine;
using Dalnoro.App.UI;

//活动-钻石返利类型
namespace Dalnoro.Module
{
	public class ActivityDiamondRebatePanel : IGameHotFixPanelInterface
	{
		//界面相关
		public HotfixActivityUsualPanel hotfixPanel;

		public override void Awake()
		{
			maskClickClose = false;
			// maskClickClose is set false before the child panel is attached.
			hotfixPanel = transform.Find("ActivityDiamondRebateGroup").AddComponent<HotfixActivityUsualPanel>();
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			// A non-ActivityInfo argument becomes null after the cast.
			hotfixPanel.Init(obj as ActivityInfo);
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
