/*
 * Fills one row of the ranking list from a RankInfo that the rank panel stores under the "info"
 * key. Init only captures the data. RefreshUI writes the name, score, rank badge, head icon and
 * server name, and adds the title and honor decorations read from the entry's passHotData strings.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Fight;
using Dalnoro.App.Util;
using Dalnoro.App.Rank;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Login;
using Dalnoro.Mount;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
	public class FairArenaRankItem : IGameHotFixLoopItemInterface
	{
		private UILabel _nameLabel;
		private UILabel _serverLabel;
		private UILabel _scoreLabel;
		private PlayerHeadIcon _icon;
		private Transform _titleShow;
		private Transform _honorShow;

		private HotfixCurrencyLoopBaseInfo _info;
		private RankInfo _rankInfo;
		private RankGroup _rankGroup;
		public override void Awake()
		{
			var panel = gameObject.transform.Find("CommonRankItem");
			_nameLabel = panel.transform.Find("NameLabel").GetComponent<UILabel>();
			_scoreLabel = panel.transform.Find("ScoreLabel").GetComponent<UILabel>();
			_icon = AssetManager.AddUIComponent<PlayerHeadIcon>(panel.transform.Find("Icon").gameObject);
			_rankGroup = panel.transform.Find("RankGroup").AddComponent<RankGroup>();
			_serverLabel = panel.transform.Find("ServerLabel").GetComponent<UILabel>();
			_titleShow = panel.transform.Find("TitleShowExtend");
			_honorShow = panel.transform.Find("HonorShowExtend");
		}

		public override void Init(object obj)
		{
			_info = obj as HotfixCurrencyLoopBaseInfo;
			// When the key is missing, _rankInfo is not reassigned, and RefreshUI draws nothing
			// while it is null.
			if (_info.hotfixExtendedDict.TryGetValue("info", out var p))
			{
				_rankInfo = p as RankInfo;
			}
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

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			if (_rankInfo != null)
			{
				_nameLabel.text = _rankInfo.name;
				_scoreLabel.text = _rankInfo.score.ToString();
				_rankGroup.Init(_rankInfo.rank);
				_icon.Init(_rankInfo.headImgId, _rankInfo.headBorder, _rankInfo.headPath, 1);
				// serverId is cast to uint for the server-name lookup.
				_serverLabel.text = LoginManager.GetServerName((uint) _rankInfo.serverId);
				// Title and honor ids are carried as strings in passHotData and converted with
				// ToUInt32 before they are displayed.
				_rankInfo.passHotData.TryGetValue("TitleId", out string titleId);
				UIUtil.AddTitle(_titleShow, titleId.ToUInt32());
				_rankInfo.passHotData.TryGetValue("HonorId", out string honorId);
				HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32());
			}
		}

		public override void Start()
		{
		}
	}
}
