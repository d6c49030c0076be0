/*
 * Shows the team arena prize table in a scrolling list. Awake takes the row template from the
 * PrefabMount and attaches a TeamArenaAwardSV to Rank/RankSV. It also sizes the list's cells from
 * the Grid's cell width and height. Init then hands the whole prizeList from NewTeamArenaDefined
 * to that view.
 */
using Hotfix.src.ScriptAssets.Defined;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Util;
using Dalnoro.App;
using Dalnoro.Mount;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
	[HotfixPanel(ModuleName = "NewTeamArenaAwardPanel", HotfixPath = "Hotfix/UI/panel/NewTeamArenaAwardPanel.prefab")]
	public class NewTeamArenaAwardPanel : IGameHotFixPanelInterface
	{
		private GameObject teamArenaAwardItem;
		private GameObject rankRoot;
		public TeamArenaAwardSV _teamArenaAwardSV;
		public TeamArenaAwardItem _myItem;



		public override void Awake()
		{
			this.rankRoot = this.transform.Find("Rank").gameObject;
			var pm = this.transform.GetComponent<PrefabMount>();
			teamArenaAwardItem = pm.GetGameObject("TeamArenaAwardItem");

			_teamArenaAwardSV = base.transform.Find("Rank/RankSV").AddComponent<TeamArenaAwardSV>();
			var grid = _teamArenaAwardSV.transform.Find("Grid").GetComponent<UIGrid>();
			// Cell size is read once here from the Grid, so later changes to the grid's cell
			// values don't reach the view.
			_teamArenaAwardSV.ConfigScrollView(teamArenaAwardItem, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, 1, false);

			maskClickClose = false;
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			_teamArenaAwardSV.Init(NewTeamArenaDefined.GetInstance().prizeList);
		}

		public override void OnClose(GameObject button = null) { }

		public override void OnEnable()
		{
		}

		public override void OnDisable()
		{

		}

		public override void Start() { }

		public override void OnDestory() { }



		private void Refresh()
		{
			var list = new List<Dalnoro.Defined.ArenaDailyPrizeDefinition>();
		}

		/// <summary>
		/// 刷新列表信息
		/// </summary>
		/// <param name="infos"></param>
		/// <param name="sv">滑动列表</param>
		/// <param name="index">默认index</param>
		private void RefreshList<T>(IList<T> infos, HotfixCurrencyLoopScrollView sv, int index = -1)
		{
			// A null or empty list returns before sv.Init, so the view keeps whatever it showed
			// before.
			if (infos == null || infos.Count == 0)
			{
				return;
			}
			var i = 0;
			var loopInfos = new List<HotfixCurrencyLoopBaseInfo>();
			for (; i < infos.Count; i++)
			{
				// Each entry is wrapped under the "Info" key, the key NewTeamArenaAwardItem.Init
				// reads its definition from.
				HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo();
				item.hotfixExtendedDict = new Dictionary<string, object>();
				item.hotfixExtendedDict["Info"] = infos[i];

				loopInfos.Add(item);
			}

			sv.Init(loopInfos);

		}


	}
}
