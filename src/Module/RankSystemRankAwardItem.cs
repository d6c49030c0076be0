/*
 * Renders one row of the rank award list for the definition passed under "Def". The row shows the
 * award's description, the first reward's icon in a claimed, claimable or locked state, and the
 * player linked to the award when RankSystemManager has that info. Init only stores the
 * definition, and RefreshUI draws the row by running the three refresh steps in order.
 * Award-claimed, award-info push and award-info reply events rerun RefreshUI. Clicking the icon
 * asks to claim the award, and the details button opens the top-info panel with the definition.
 */
using System;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	internal class RankSystemRankAwardItem : IGameHotFixLoopItemInterface
	{
		public override void Awake()
		{
			this.title = base.gameObject.transform.Find("Title").GetComponent<UILabel>();
			this.infoTs = base.gameObject.transform.Find("Info");
			this.playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.infoTs.Find("PlayerHeadIcon"));
			this._titleShow = this.infoTs.Find("TitleShowExtend");
			this._honorShow = this.infoTs.Find("HonorShowExtend");
			this.nickname = this.infoTs.Find("PlayerName").GetComponent<UILabel>();
			this.levelLabel = this.infoTs.Find("LevelLabel/Label").GetComponent<UILabel>();
			this.detailsBtn = base.gameObject.transform.Find("DetailsBtn").gameObject;
			this.awardBtn = base.gameObject.transform.Find("AwardBtn").gameObject;
			this.getedAwardBtn = base.gameObject.transform.Find("GetedAwardBtn").gameObject;
			this.grid = base.gameObject.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
			this.falseGo = base.gameObject.transform.Find("False").gameObject;
			this.none = base.gameObject.transform.Find("None").gameObject;
			this.awardIcon = AssetManager.AddUIComponent<CommonIcon>(this.awardBtn);
			this.awardIcon.isTrigger = true;
			this._redPoint = this.awardBtn.transform.Find("RedPoint").gameObject;
		}

		public override void Init(object obj)
		{
			HotfixCurrencyLoopBaseInfo hotfixCurrencyLoopBaseInfo = obj as HotfixCurrencyLoopBaseInfo;
			this.def = (hotfixCurrencyLoopBaseInfo.hotfixExtendedDict["Def"] as RankSystemRankAwardDefintion);
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			RankSystemManager.OnGetRankAwardSuccess -= new Action<uint>(this.OnGetRankAwardSuccess);
			RankSystemManager.OnRankAwardInfoPush -= new Action<RSRankAwardInfo>(this.OnRankAwardInfoPush);
			RankSystemManager.OnRankAwardInfoBack -= new Action(this.OnRankAwardInfoBack);
			UIEventListener.Get(this.awardIcon).onClick -= new UIEventListener.VoidDelegate(this.OnClickAwardBtn);
			UIEventListener.Get(this.detailsBtn).onClick -= new UIEventListener.VoidDelegate(this.OnClickDetailsBtn);
		}

		public override void OnEnable()
		{
			RankSystemManager.OnGetRankAwardSuccess += new Action<uint>(this.OnGetRankAwardSuccess);
			RankSystemManager.OnRankAwardInfoPush += new Action<RSRankAwardInfo>(this.OnRankAwardInfoPush);
			RankSystemManager.OnRankAwardInfoBack += new Action(this.OnRankAwardInfoBack);
			UIEventListener.Get(this.awardIcon).onClick += new UIEventListener.VoidDelegate(this.OnClickAwardBtn);
			UIEventListener.Get(this.detailsBtn).onClick += new UIEventListener.VoidDelegate(this.OnClickDetailsBtn);
		}

		private void OnRankAwardInfoBack()
		{
			this.RefreshUI();
		}

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		/// <summary>
		/// Nothing is drawn until Init has supplied a definition.
		/// </summary>
		public override void RefreshUI()
		{
			if (this.def != null)
			{
				this.RefreshBaseInfo(this.def);
				this.RefreshRewardState(this.def);
				this.RefreshUserInfo(this.def);
			}
		}

		public override void Start()
		{
		}

		private void RefreshBaseInfo(RankSystemRankAwardDefintion def)
		{
			this.title.text = def.des;
		}

		/// <summary>
		/// def.rewards must have at least one entry, and only the first is shown. The tip
		/// registration, gray state and red point are reset first, so each branch starts from the
		/// same baseline. A claimed award swaps the award button for the claimed button. A
		/// claimable award keeps the button and lights its red point. Any other award is grayed as
		/// locked.
		/// </summary>
		private void RefreshRewardState(RankSystemRankAwardDefintion def)
		{
			bool hasGot = RankSystemManager.HasGotRankReward(def.id);
			bool canGet = RankSystemManager.CanGetReward(def.id);
			UIUtil.UpdateIcon(this.awardIcon, def.rewards[0].id, def.rewards[0].type, (long)((ulong)def.rewards[0].count), true, true, 0u, null, TipsTriggerType.Click, 2);
			TipsManager.UnRegister(this.awardIcon.gameObject);
			this.awardIcon.SetGray(false);
			this._redPoint.SetActive(false);
			if (hasGot)
			{
				this.awardBtn.gameObject.SetActive(false);
				this.getedAwardBtn.gameObject.SetActive(true);
				return;
			}
			if (canGet)
			{
				this.awardBtn.gameObject.SetActive(true);
				this.getedAwardBtn.gameObject.SetActive(false);
				this._redPoint.SetActive(true);
				return;
			}
			this.awardBtn.gameObject.SetActive(true);
			this.awardIcon.SetGray(true);
			this.getedAwardBtn.gameObject.SetActive(false);
		}

		/// <summary>
		/// Picks one of three blocks. falseGo shows when the award is claimed or claimable but no
		/// player info has arrived. The player details and details button show when info exists.
		/// none shows when there is neither claim progress nor info. The title and honor widgets
		/// are rebuilt from the info's ids on every call.
		/// </summary>
		private void RefreshUserInfo(RankSystemRankAwardDefintion def)
		{
			bool hasGot = RankSystemManager.HasGotRankReward(def.id);
			bool canGet = RankSystemManager.CanGetReward(def.id);
			RSRankAwardInfo rankAwardInfo = RankSystemManager.GetRankAwardInfo(def.id);
			if ((hasGot || canGet) && rankAwardInfo == null)
			{
				this.infoTs.gameObject.SetActive(false);
				this.falseGo.SetActive(true);
				this.none.SetActive(false);
				this.detailsBtn.SetActive(false);
				return;
			}
			if (rankAwardInfo != null)
			{
				this.infoTs.gameObject.SetActive(true);
				this.falseGo.SetActive(false);
				this.none.SetActive(false);
				this.playerHeadIcon.Init(rankAwardInfo.headImgId, rankAwardInfo.headBorder, string.Empty, 1);
				UIUtil.AddTitle(this._titleShow, rankAwardInfo.titleId, false, 2, 1);
				HotfixUIUtil.AddHonor(this._honorShow, rankAwardInfo.honorId, false, 2, 1);
				this.nickname.text = rankAwardInfo.nickname;
				this.levelLabel.text = rankAwardInfo.level.ToString();
				this.detailsBtn.SetActive(true);
				return;
			}
			if (rankAwardInfo == null)
			{
				this.infoTs.gameObject.SetActive(false);
				this.falseGo.SetActive(false);
				this.none.SetActive(true);
				this.detailsBtn.SetActive(false);
			}
		}

		/// <summary>
		/// Follows the same states as RefreshRewardState: a claimed award shows a tip, a claimable
		/// one sends ReqGetRankAward, and a locked one shows a not-yet-active tip. The row changes
		/// only after OnGetRankAwardSuccess reports the same id.
		/// </summary>
		private void OnClickAwardBtn(GameObject go)
		{
			if (this.def != null)
			{
				bool hasGot = RankSystemManager.HasGotRankReward(this.def.id);
				bool canGet = RankSystemManager.CanGetReward(this.def.id);
				if (hasGot)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取!"), 1f);
					return;
				}
				if (canGet)
				{
					RankSystemManager.ReqGetRankAward(this.def.id);
					return;
				}
				UIManager.ShowFloatTips(LangDefined.GetText("奖励尚未激活，无法领取!"), 1f);
			}
		}

		/// <summary>
		/// Successes for other rows are ignored because their ids differ.
		/// </summary>
		private void OnGetRankAwardSuccess(uint id)
		{
			if (this.def != null && this.def.id == id)
			{
				this.RefreshUI();
			}
		}

		/// <summary>
		/// Any pushed info refreshes this row, whichever award the info belongs to.
		/// </summary>
		private void OnRankAwardInfoPush(RSRankAwardInfo info)
		{
			this.RefreshUI();
		}

		private void OnClickDetailsBtn(GameObject go)
		{
			if (this.def != null)
			{
				UIManager.ShowModule("RankSystemTopInfoPanel", this.def);
			}
		}

		private UILabel title;

		private Transform infoTs;

		private UILabel nickname;

		private UILabel levelLabel;

		private PlayerHeadIcon playerHeadIcon;

		private Transform _titleShow;

		private Transform _honorShow;

		private GameObject detailsBtn;

		private GameObject awardBtn;

		private CommonIcon awardIcon;

		private GameObject _redPoint;

		private GameObject getedAwardBtn;

		private UIGrid grid;

		private ListCache<CommonIcon> rewardList;

		private GameObject falseGo;

		private GameObject none;

		/// <summary>
		/// This is null until Init sets it, and while it is null RefreshUI and both click handlers
		/// do nothing.
		/// </summary>
		private RankSystemRankAwardDefintion def;
	}
}
