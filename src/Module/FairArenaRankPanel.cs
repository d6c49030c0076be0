/*
 * Shows the fair arena's cross-server ranking: a vertical looping list of entries, plus a fixed
 * group with the player's own name, icon, title, honor, score and rank. Init draws at once when
 * RankManager already holds the CROSS_SERVER_SC list, and otherwise requests it. OnRankListBack,
 * subscribed only while the panel is enabled, redraws when that list arrives. Each entry is
 * wrapped under the "info" key that FairArenaRankItem reads.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Fight;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Mount;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
	public class FairArenaRankPanel : IGameHotFixPanelInterface
	{
		private HotfixCurrencyLoopScrollView _rankSv;
		private GameObject _noRankLabel;
		private PrefabMount _prefabMount;
		private RankGroup _rankGroup;
		private UILabel _nameLabel;
		private UILabel _scoreLabel;
		private PlayerHeadIcon _icon;
		private Transform _titleShow;
		private Transform _honorShow;

		public override void Awake()
		{
			_prefabMount = this.transform.GetComponent<PrefabMount>();
			_rankSv = transform.Find("RankSv").AddComponent<HotfixCurrencyLoopScrollView>();
			var prefab = _prefabMount.GetGameObject("FairArenaRankItem");
			// Names FairArenaRankItem as the hotfix class for rows built from this prefab.
			prefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "FairArenaRankItem";
			var grid = _rankSv.transform.Find("Grid").GetComponent<UIGrid>();
			// Cell size comes from the Grid's cellWidth and cellHeight when a UIGrid is present;
			// without one it falls back to 100 by 120.
			if (grid == null)
			{
				_rankSv.ConfigScrollView(prefab, ArrangeDirection.Vertical, 100, 120);
			}
			else
			{
				_rankSv.ConfigScrollView(prefab, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight);
			}

			_rankSv.immediatelyNum = 5;
			_rankSv.isImmediately = true;

			_noRankLabel = transform.Find("NoRankLabel").gameObject;
			var ownRankGroup = transform.Find("OwnRankGroup");
			_nameLabel = ownRankGroup.Find("NameLabel").GetComponent<UILabel>();
			_scoreLabel = ownRankGroup.Find("ScoreLabel").GetComponent<UILabel>();
			_rankGroup = ownRankGroup.Find("RankGroup").AddComponent<RankGroup>();
			_icon = AssetManager.AddUIComponent<PlayerHeadIcon>(ownRankGroup.Find("Icon").gameObject);
			_titleShow = ownRankGroup.Find("TitleShowExtend");
			_honorShow = ownRankGroup.Find("HonorShowExtend");
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			if (RankManager.HasRankListData(RankType.CROSS_SERVER_SC))
			{
				RefreshUI();
			}
			else
			{
				// The answer comes back through OnRankListBack, which redraws only while the panel
				// is enabled.
				RankManager.RequestRankList(RankType.CROSS_SERVER_SC, true, true);
			}
		}

		void RefreshUI()
		{
			var rankListInfo = RankManager.GetRankList<RankInfo>(RankType.CROSS_SERVER_SC);
			// The player's own header is filled on every refresh, even when the ranking list is
			// missing.
			_nameLabel.text = UserManager.nickname;
			_icon.Init(UserManager.HeadImgId,UserManager.HeadBorderId, UserManager.headPath, 1);
			UIUtil.AddTitle(_titleShow, HotfixUserManager.titleId);
			HotfixUIUtil.AddHonor(_honorShow, HotfixUserManager.honorId);
			if (rankListInfo != null)
			{
				if (rankListInfo.list.Count > 0)
				{
					var showList = new List<HotfixCurrencyLoopBaseInfo>();
					//显示的数据
					for (int i = 0; i < rankListInfo.list.Count; ++i)
					{
						// Only entries with a positive score are listed. For example, scores 120,
						// 0 and 45 give two rows, and when every score is 0 the empty label is
						// shown.
						if (rankListInfo.list[i].score > 0)
						{
							var data = new HotfixCurrencyLoopBaseInfo();
							data.hotfixExtendedDict = new Dictionary<string, object>();
							data.hotfixExtendedDict["info"] = rankListInfo.list[i];
							showList.Add(data);
						}
					}
					_rankSv.Init(showList);
					_noRankLabel.SetActive(showList.Count <= 0);
					// A rank of 0 counts as unranked, so the own score and rank show localized
					// texts from LangDefined instead of numbers.
					if (rankListInfo.rank == 0)
					{
						_scoreLabel.text = LangDefined.GetText("无");
						_rankGroup.InitStr(LangDefined.GetText("未入榜"));
					}
					else
					{

						_scoreLabel.text = rankListInfo.score.ToString();
						_rankGroup.Init(rankListInfo.rank);
					}
				}
				else
				{
					// An empty list and a missing list both show the same unranked texts and the
					// empty label. _rankSv is not initialised again in these two cases.
					_scoreLabel.text = LangDefined.GetText("无");
					_rankGroup.InitStr(LangDefined.GetText("未入榜"));
					_noRankLabel.SetActive(true);
				}
			}
			else
			{
				_scoreLabel.text = LangDefined.GetText("无");
				_rankGroup.InitStr(LangDefined.GetText("未入榜"));
				_noRankLabel.SetActive(true);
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
			RankManager.OnRankListBack -= OnRankListBack;
		}

		public override void OnEnable()
		{
			RankManager.OnRankListBack += OnRankListBack;
		}
		
		private void OnRankListBack(RankType type)
		{
			// Responses for any other rank type are ignored.
			if (type == RankType.CROSS_SERVER_SC)
			{
				RefreshUI();
			}
		}
		public override void Start()
		{
		}
	}
}
