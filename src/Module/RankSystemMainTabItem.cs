/*
 * Renders one tab of the ranking menu. It shows the name of the RSRanksData passed under the
 * "Info" key, swaps the normal and selected sprites, and lights a red point while any of the tab's
 * rank types has a pending notify count under id 10054. Award-claimed, top-score and like events
 * from RankSystemManager all lead back to RefreshUI, but only for tabs that cover the affected
 * rank type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Notify;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	internal class RankSystemMainTabItem : IGameHotFixLoopItemInterface
	{
		public override void Awake()
		{
			Transform transform = this.gameObject.transform;
			this.normalGo = transform.Find("NormalSprite").gameObject;
			this.normalLabel = this.normalGo.transform.Find("Label").GetComponent<UILabel>();
			this.selectGo = transform.Find("SelectSprite").gameObject;
			this.selectLabel = this.selectGo.transform.Find("Label").GetComponent<UILabel>();
			this.redRoot = transform.Find("RedPoint").gameObject;
		}

		public override void Init(object obj)
		{
			HotfixCurrencyLoopBaseInfo hotfixCurrencyLoopBaseInfo = obj as HotfixCurrencyLoopBaseInfo;
			// If the "Info" value has another type, data stays null, so the labels keep their text
			// and RefreshUI hides the red point.
			this.data = (hotfixCurrencyLoopBaseInfo.hotfixExtendedDict["Info"] as RSRanksData);
			if (this.data != null)
			{
				this.normalLabel.text = this.data.name;
				this.selectLabel.text = this.data.name;
			}
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			RankSystemManager.OnGetRankAwardSuccess -= new Action<uint>(this.OnGetRankAwardSuccess);
			RankSystemManager.OnTopScoreBack -= new Action(this.OnTopScoreBack);
			RankSystemManager.OnLikeSuccess -= new Action<uint, uint>(this.OnLikeSuccess);
		}

		public override void OnEnable()
		{
			RankSystemManager.OnGetRankAwardSuccess += new Action<uint>(this.OnGetRankAwardSuccess);
			RankSystemManager.OnTopScoreBack += new Action(this.OnTopScoreBack);
			RankSystemManager.OnLikeSuccess += new Action<uint, uint>(this.OnLikeSuccess);
		}

		/// <summary>
		/// A like is handled like a top-score update, so every configured rank type is rechecked.
		/// </summary>
		private void OnLikeSuccess(uint uid, uint rankType)
		{
			this.OnTopScoreBack();
		}

		private void OnGetRankAwardSuccess(uint id)
		{
			RankSystemRankAwardDefintion defintion = RankSystemDefined.GetInstance().GetDefintion(id);
			if (defintion != null)
			{
				this.DispatchNotifyWithId(defintion.rankType);
			}
		}

		/// <summary>
		/// The tab refreshes only when rankType is one of its own types; a type listed twice in
		/// rankTypes refreshes it twice.
		/// </summary>
		private void DispatchNotifyWithId(uint rankType)
		{
			if (this.data != null)
			{
				for (int i = 0; this.data.rankTypes != null && i < this.data.rankTypes.Length; i++)
				{
					if (this.data.rankTypes[i] == rankType)
					{
						this.RefreshUI();
					}
				}
			}
		}

		/// <summary>
		/// Every configured rank type is passed on, so a tab refreshes once for each type it holds.
		/// </summary>
		private void OnTopScoreBack()
		{
			List<uint> rankTypeList = RankSystemDefined.GetInstance().GetRankTypeList();
			if (rankTypeList != null)
			{
				for (int i = 0; i < rankTypeList.Count; i++)
				{
					this.DispatchNotifyWithId(rankTypeList[i]);
				}
			}
		}

		public override void OnItemSelected(bool flag)
		{
			this.normalGo.SetActive(!flag);
			this.selectGo.SetActive(flag);
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			int notifyCount = 0;
			if (this.data != null)
			{
				// Type 4 tabs hide the red point while AncientWarsManager.IsShowRankMain() is
				// false, before any notify count is read.
				if (this.data.type == 4 && !AncientWarsManager.IsShowRankMain())
				{
					this.redRoot.SetActive(false);
					return;
				}
				// This counts the types with pending notifies; for example, two of three types
				// pending gives 2. Only whether the count is above zero matters.
				for (int i = 0; this.data.rankTypes != null && i < this.data.rankTypes.Length; i++)
				{
					if (NotifyManager.GetCount(10054, this.data.rankTypes[i]) > 0)
					{
						notifyCount++;
					}
				}
			}
			this.redRoot.SetActive(notifyCount > 0);
		}

		public override void Start()
		{
		}

		private GameObject normalGo;

		private UILabel normalLabel;

		private GameObject selectGo;

		private UILabel selectLabel;

		private GameObject redRoot;

		private NotifyRoundTip red;

		private RSRanksData data;
	}
}
