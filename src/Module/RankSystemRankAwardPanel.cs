/*
 * Shows every award of one rank type in a looping scroll view whose rows are
 * RankSystemRankAwardItem instances. Init takes the rank type, draws the list, and asks
 * RankSystemManager for award info if it has not been requested yet. Info replies, info pushes and
 * claim successes all redraw the list. Each redraw puts claimable, unclaimed awards first, and
 * each group is in ascending id order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	internal class RankSystemRankAwardPanel : IGameHotFixPanelInterface
	{
		public override void Awake()
		{
			this.prefab = base.transform.GetComponent<PrefabMount>().GetGameObject("RankAwardItem");
			// Rows are built from this prefab and bound by this name, which matches the row class
			// that reads the "Def" entry.
			this.prefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "RankSystemRankAwardItem";
			this.sv = base.transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
			this.sv.GetComponent<UIPanel>().addOrder = 2;
			this.sv.ConfigScrollView(this.prefab, ArrangeDirection.Vertical, 190f, 135f, 0f, 1, false);
			this.maskClickClose = false;
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			// Any argument other than a boxed uint is ignored and leaves the previous list in
			// place.
			if (obj is uint)
			{
				this.rankType = (uint)obj;
				this.Refresh();
				if (!RankSystemManager.HasReqAwardInfo(this.rankType))
				{
					RankSystemManager.ReqRankAwardInfo(this.rankType);
				}
			}
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			RankSystemManager.OnRankAwardInfoBack -= new Action(this.OnRankAwardInfoBack);
			RankSystemManager.OnRankAwardInfoPush -= new Action<RSRankAwardInfo>(this.OnRankAwardInfoPush);
			RankSystemManager.OnGetRankAwardSuccess -= new Action<uint>(this.OnGetRankAwardSuccess);
			// Clears the sort marks that Refresh set on the definitions.
			for (int i = 0; i < this._desList.Count; i++)
			{
				this._desList[i].sort = 0;
			}
		}

		public override void OnEnable()
		{
			RankSystemManager.OnRankAwardInfoBack += new Action(this.OnRankAwardInfoBack);
			RankSystemManager.OnRankAwardInfoPush += new Action<RSRankAwardInfo>(this.OnRankAwardInfoPush);
			RankSystemManager.OnGetRankAwardSuccess += new Action<uint>(this.OnGetRankAwardSuccess);
		}

		private void OnGetRankAwardSuccess(uint obj)
		{
			this.Refresh();
		}

		public override void Start()
		{
		}

		private void OnRankAwardInfoBack()
		{
			this.Refresh();
		}

		private void OnRankAwardInfoPush(RSRankAwardInfo info)
		{
			this.Refresh();
		}

		/// <summary>
		/// If the type has no definitions, the scroll view is left unchanged. Otherwise each
		/// definition gets sort 1 when it is claimable and not yet claimed, or 0 otherwise. The
		/// sorted list is then wrapped in loop infos keyed "Def" for the rows.
		/// </summary>
		private void Refresh()
		{
			List<RankSystemRankAwardDefintion> rankAwardDefListByType = RankSystemDefined.GetInstance().GetRankAwardDefListByType(this.rankType);
			if (rankAwardDefListByType != null)
			{
				this._desList.Clear();
				this._desList.AddRange(rankAwardDefListByType);
				for (int i = 0; i < this._desList.Count; i++)
				{
					RankSystemRankAwardDefintion rankSystemRankAwardDefintion = this._desList[i];
					rankSystemRankAwardDefintion.sort = 0;
					bool hasGot = RankSystemManager.HasGotRankReward(rankSystemRankAwardDefintion.id);
					bool canGet = RankSystemManager.CanGetReward(rankSystemRankAwardDefintion.id);
					if (!hasGot && canGet)
					{
						rankSystemRankAwardDefintion.sort = 1;
					}
				}
				this._desList.Sort(new Comparison<RankSystemRankAwardDefintion>(this.RankSystem));
				List<HotfixCurrencyLoopBaseInfo> loopInfos = new List<HotfixCurrencyLoopBaseInfo>();
				for (int j = 0; j < this._desList.Count; j++)
				{
					HotfixCurrencyLoopBaseInfo hotfixCurrencyLoopBaseInfo = new HotfixCurrencyLoopBaseInfo();
					hotfixCurrencyLoopBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
					hotfixCurrencyLoopBaseInfo.hotfixExtendedDict["Def"] = this._desList[j];
					loopInfos.Add(hotfixCurrencyLoopBaseInfo);
				}
				this.sv.Init(loopInfos, -1, false);
			}
		}

		/// <summary>
		/// Orders sort 1 before sort 0, then by ascending id. For example, ids 3 (sort 0), 5 (sort
		/// 1) and 1 (sort 0) end up as 5, 1, 3.
		/// </summary>
		private int RankSystem(RankSystemRankAwardDefintion x, RankSystemRankAwardDefintion y)
		{
			if (x.sort == 0 && y.sort == 1)
			{
				return 1;
			}
			if (x.sort == 1 && y.sort == 0)
			{
				return -1;
			}
			if (x.id > y.id)
			{
				return 1;
			}
			if (x.id >= y.id)
			{
				return 0;
			}
			return -1;
		}

		private HotfixCurrencyLoopScrollView sv;

		private GameObject prefab;

		private List<RankSystemRankAwardDefintion> _desList = new List<RankSystemRankAwardDefintion>();

		private uint rankType;
	}
}
