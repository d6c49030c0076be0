/*
 * Shows one rank type as a row in the rank list, with that type's first entry. Init reads the rank
 * type and tab data from the loop item's dictionary and asks for the rank list when none is
 * cached. OnEnable subscribes to three static rank-list events; each handler refreshes only when
 * the reply matches this row's rank type. RefreshUI picks the data source by tab type and rank
 * type, then shows exactly one of three states: closed (null), empty (none), or the first entry.
 * Awake must run first because every other method uses the widgets it finds.
 */
using SLua;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Arena;
using Dalnoro.App.Notify;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using Dalnoro.App.FriendTeam;
using UnityEngine;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
	[CustomLua]
	internal class RankSystemMainNormalItem : IGameHotFixLoopItemInterface
	{
		UILabel rankTypeLabel;
		UILabel username;
		UILabel scoreNameLabel;
		UILabel scoreLabel;
		UILabel none;
		UILabel nullLabel;
		PlayerHeadIcon headIcon;
		Transform _titleShow;
		Transform _honorShow;

		GameObject redPoint;
		PreviewLoad bgLoader;

		GameObject spriteScoreRoot;
		UILabel spriteScore;

		/// <summary>
		/// Filled in RefreshUI; a null list or an empty list puts the row in the empty (none)
		/// state.
		/// </summary>
		RankInfoList<RankInfo> rankInfo;
		/// <summary>
		/// Cached after AddRedPoint first finds the spawned tip under redPoint; later refreshes
		/// re-Init this instance.
		/// </summary>
		NotifyRoundTip red;

		UIPanel tag;

		/// <summary>
		/// Both set in Init from the "RankType" and "Info" keys; data.type picks the source in
		/// RefreshUI and is passed to the click check.
		/// </summary>
		uint rankType;
		RSRanksData data;

		/// <summary>
		/// Transform.Find returns null for a missing child path, so each chained GetComponent call
		/// needs these child names in the prefab.
		/// </summary>
		public override void Awake()
		{
			Transform transform = gameObject.transform;
			username = transform.Find("Name").GetComponent<UILabel>();
			rankTypeLabel = transform.Find("RankTypeLabel").GetComponent<UILabel>();
			scoreNameLabel = transform.Find("ScoreName").GetComponent<UILabel>();
			scoreLabel = transform.Find("ScoreName/Score").GetComponent<UILabel>();
			none = transform.Find("None").GetComponent<UILabel>();
			nullLabel = transform.Find("NullLabel").GetComponent<UILabel>();
			headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
			redPoint = transform.Find("RedPoint").gameObject;
			_titleShow = transform.Find("TitleShowExtend");
			_honorShow = transform.Find("HonorShowExtend");
			bgLoader = transform.Find("RankTexture").AddComponent<PreviewLoad>();
			spriteScoreRoot = transform.Find("SpriteScore").gameObject;
			spriteScore = spriteScoreRoot.transform.Find("Score").GetComponent<UILabel>();
			tag = transform.Find("PlayerHeadIcon/Tag").GetComponent<UIPanel>();
		}
		public override void Init(object obj)
		{
			HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
			// Unboxing to uint needs a boxed uint; a boxed int here would throw
			// InvalidCastException.
			rankType = (uint)info.hotfixExtendedDict["RankType"];
			data = info.hotfixExtendedDict["Info"] as RSRanksData;

			// Routing depends on the rank type alone. Type 42 is keyed by GetPastEncodeTime(0) in
			// HotfixRankManager, and every other type goes to RankManager. Lists for ancient wars
			// tabs are also requested by the panel when its tab is selected.
			if (rankType == 42)
			{
				if (!HotfixRankManager.HasRankListData((RankType)rankType, RankSystemHistoryTab.GetPastEncodeTime(0), 0))
				{
					HotfixRankManager.RequestRankList((RankType)rankType, RankSystemHistoryTab.GetPastEncodeTime(0), true, true);
				}
			}
			else
			{
				if (!RankManager.HasRankListData((RankType)rankType))
				{
					RankManager.RequestRankList((RankType)rankType);
				}
			}
		}
		public override void OnDestory()
		{

		}

		/// <summary>
		/// Removes the same four handlers OnEnable adds, so a hidden row stops refreshing on these
		/// static events.
		/// </summary>
		public override void OnDisable()
		{
			UIEventListener.Get(gameObject).onClick -= OnClick;
			AncientWarsRankManager.OnRankListBack -= OnRankListBack;
			RankManager.OnRankListBack -= RankManager_OnRankListBack;
			HotfixRankManager.OnRankListBack -= HotfixRankManager_OnRankListBack;
		}

		public override void OnEnable()
		{
			RankManager.OnRankListBack += RankManager_OnRankListBack;
			HotfixRankManager.OnRankListBack += HotfixRankManager_OnRankListBack;
			AncientWarsRankManager.OnRankListBack += OnRankListBack;

			UIEventListener.Get(gameObject).onClick += OnClick;
		}

		private void OnRankListBack(uint rankType)
		{
			if (rankType == this.rankType)
			{
				RefreshUI();
			}
		}

		public override void Start()
		{

		}
		void RankManager_OnRankListBack(RankType rankType)
		{
			if ((uint)rankType == this.rankType)
			{
				RefreshUI();
			}
		}
		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			// data.type 4 is tested before rank type 42, so an ancient wars tab always reads from
			// AncientWarsRankManager.
			if (data.type == 4)
			{
				rankInfo = AncientWarsRankManager.GetRankList<RankInfo>((RankType)rankType);
				rankTypeLabel.text = AncientWarsRankManager.TypeToName(rankType);
			}
			else if (rankType == 42)
			{
				Debug.Log(data.type);
				var hrList = HotfixRankManager.GetList((RankType)rankType, RankSystemHistoryTab.GetPastEncodeTime(0));
				// Before the hotfix reply arrives hrList is null, which leaves rankInfo null and
				// shows the empty state.
				rankInfo = hrList == null ? null : hrList.info;
				rankTypeLabel.text = RankSystemHelper.TypeToName(rankType);
			}
			else
			{
				rankInfo = RankManager.GetRankList<RankInfo>((RankType)rankType);
				rankTypeLabel.text = RankSystemHelper.TypeToName(rankType);
			}

			// Entrance state 2 wins over an empty list, because isNull is checked first below.
			isNull = RankSystemHelper.RankEntraceState(rankType) == 2;
			isNone = rankInfo == null || rankInfo.list == null || rankInfo.list.Count == 0;

			// Snow zone top loads preview 20001 once topLevelId reaches szOpenNeedLevel, and
			// preview 26 below it; every other type uses its rank type as the preview id.
			if (rankType == (uint)GameRankType.SnowZoneTop)
			{
				if (Dalnoro.App.SnowZone.SnowZoneManager.topLevelId >= HotProjectDefined.szOpenNeedLevel)
				{
					bgLoader.Init(HotfixAssetChildPath.PreviewRank, 20001, null);
				}
				else
				{
					bgLoader.Init(HotfixAssetChildPath.PreviewRank, 26, null);
				}
			}
			else
			{
				bgLoader.Init(HotfixAssetChildPath.PreviewRank, rankType);
			}

			if (isNull)
			{
				SetDefault(false);
				SetNull(true);
				SetNone(false);
			}
			else if (isNone)
			{
				SetDefault(false);
				SetNone(true);
				SetNull(false);
			}
			else
			{
				SetDefault(true);
				SetNull(false);
				SetNone(false);

				// Only the top entry is shown.
				var info = rankInfo.list[0];
				username.text = info.name;

				// Style 3 shows the sprite score and style 1 shows the labelled score. Any other
				// style leaves both visible, as SetDefault(true) left them.
				uint style = RankSystemHelper.TypeToStyle(rankType);
				if (style == 3)
				{
					scoreNameLabel.gameObject.SetActive(false);
					spriteScoreRoot.gameObject.SetActive(true);
					spriteScore.text = info.score.ToString();
				}
				else if (style == 1)
				{
					spriteScoreRoot.gameObject.SetActive(false);
					scoreNameLabel.gameObject.SetActive(true);

					string scoreName = RankSystemHelper.TypeToScoreName(rankType);
					// A non-empty score name gets a full-width colon appended.
					scoreNameLabel.text = string.IsNullOrEmpty(scoreName) ? string.Empty : scoreName + "：";

					if (rankType == (uint)GameRankType.MilitaryRankPlayer)
					{
						scoreLabel.text = LangDefined.GetText("[fbd836]冠军[-]");
					}
					else if (rankType == (uint)GameRankType.TopArena)
					{
						// The champion count from HotfixRankUtil fills the {0} slot of the
						// localized text.
						scoreLabel.text = string.Format(LangDefined.GetText("[fbd836]冠军[-]*{0}"), HotfixRankUtil.GetTopArenaChampionTimes(info));
					}
					else
					{
						scoreLabel.text = info.score.ToString();
					}

				}

				info.passHotData.TryGetValue("TitleId", out var title);

				UIUtil.AddTitle(_titleShow, title.ToUInt32(), false, 2, 1);

				info.passHotData.TryGetValue("HonorId", out var ab_j);

				HotfixUIUtil.AddHonor(_honorShow, ab_j.ToUInt32(), false, 2, 1);

				// The tip is keyed by type 10054 together with this row's rank type.
				AddRedPoint(redPoint, 10054, rankType);

				headIcon.Init(info.headImgId, info.headBorder, info.headPath);
				// For team arena the row shows the team instead of the captain. It raises the tag
				// panel's order, hides title and honor, uses the team name, and copies the head of
				// the first member after DefaultSort into the entry.
				if(rankType == (uint)GameRankType.NewTeamArena)
				{
					tag.gameObject.SetActive(true);
					//重要度最高 UIPanel
					UIUtil.UpdatePanelOrder(tag, 1);
					//隐藏队长的称号和荣耀
					HotfixUIUtil.HideHonor(_honorShow);
					UIUtil.HideTitle(_titleShow);
					NewTeamArenaTeamInfo teamInfo = NewTeamArenaTeamInfo.ParseRankInfo(info);
					if(teamInfo != null)
					{
						username.text = teamInfo.name;
						if(teamInfo.members != null && teamInfo.members.Count > 0)
						{
							teamInfo.members.Sort(NewTeamArenaTeamInfo.DefaultSort);
							info.headImgId = teamInfo.members[0].HeadImgId;
							info.headBorder = teamInfo.members[0].HeadBorder;
						}
					}
				}
				else if(info.type == 38)
				{
					// For entry type 38 the member whose userId matches the entry is found. Its
					// nickname is shown with the entry name in brackets, along with its head,
					// title and honor.
					NewTeamArenaTeamInfo teamInfo = NewTeamArenaTeamInfo.ParseRankInfo(info);
					if(teamInfo != null)
					{
						FriendTeamMemberInfo member = teamInfo.members.Find(mm => mm.userId == info.userId);
						if(member != null)
						{
							username.text = $"{member.Nickname}({info.name})";
							headIcon.Init(member.HeadImgId, member.HeadBorder, string.Empty);
							UIUtil.AddTitle(_titleShow, member.TitleId, false, 2, 1);
							HotfixUIUtil.AddHonor(_honorShow, member.HonorId, false, 2, 1);
						}
					}
				}
				else
				{
					tag.gameObject.SetActive(false);
				}
			}

		}

		/// <summary>
		/// The widget key is type concatenated with the instance ID as a string; type 10054 and ID
		/// -1234 give "10054-1234". If no "NotifyRoundTip(Clone)" child turns up, red stays null
		/// and the next call shows the widget again.
		/// </summary>
		void AddRedPoint(GameObject go, int type, uint rankType)
		{
			NotifyInfo info = new NotifyInfo();
			info.attachObject = go;
			info.type = type;

			if (red == null)
			{
				UIManager.ShowWidget(typeof(NotifyRoundTip).Name, type + gameObject.GetInstanceID().ToString(), new object[] { rankType, info });
				var transform = go.transform.Find("NotifyRoundTip(Clone)");
				if (transform != null)
				{
					red = transform.GetComponent<NotifyRoundTip>();
				}
			}
			else
			{
				red.Init(new object[] { rankType, info });
			}
		}

		/// <summary>
		/// Switches the widgets of a populated row on or off together.
		/// </summary>
		void SetDefault(bool show)
		{
			username.gameObject.SetActive(show);
			scoreNameLabel.gameObject.SetActive(show);
			spriteScoreRoot.SetActive(show);
			headIcon.gameObject.SetActive(show);
			redPoint.gameObject.SetActive(show);
			_titleShow.gameObject.SetActive(show);
		}

		void SetNull(bool show)
		{
			nullLabel.gameObject.SetActive(show);
		}
		void SetNone(bool show)
		{
			none.gameObject.SetActive(show);
		}

		/// <summary>
		/// Opens the sub panel with this row's rank type and tab data, but only when CheckRankType
		/// accepts the type for the tab.
		/// </summary>
		void OnClick(GameObject go)
		{
			if(RankSystemHelper.CheckRankType(rankType,true,data.type))
			{
				UIManager.ShowModule(typeof(RankSystemRankSubPanel).Name, new object[] { rankType, data });
			}
		}

		void HotfixRankManager_OnRankListBack(HotfixRankList list)
		{
			// The exParm must equal the same GetPastEncodeTime(0) key used in Init and RefreshUI,
			// so replies for other periods are ignored.
			if ((uint)list.info.Type == rankType && list.exParm == RankSystemHistoryTab.GetPastEncodeTime(0))
			{
				RefreshUI();
			}
		}

		/// <summary>
		/// Public state flags, recomputed on every RefreshUI.
		/// </summary>
		public bool isNull = false;
		public bool isNone = false;
	}
}
