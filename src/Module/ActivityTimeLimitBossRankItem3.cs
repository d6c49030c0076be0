/*
 * Leaderboard row for the boss panel's loop scroll view. Init only takes the RankInfo stored under
 * the "info" key of the wrapper. RefreshUI then writes name, score and rank, and it lights the
 * self background when the row's userId equals the current role. The rank group and head icon are
 * added on the first RefreshUI that has data.
 */
using Qingame.XLua.RegisterPanel;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	[XLuaRegisterPanel("ActivityTimeLimitBossRankItem3")]
	public class ActivityTimeLimitBossRankItem3 : IGameHotFixLoopItemInterface
	{
		private GameObject _selfRankBg;
		private PlayerHeadIcon _icon;
		private RankGroup _rank;
		private UILabel _nameLabel;
		private UILabel _damageLabel;

		private RankInfo _rankInfo;

		public override void Awake()
		{
			var trans = gameObject.transform;
			_selfRankBg = trans.Find("SelfRankBg").gameObject;
			_nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
			_damageLabel = trans.Find("DamageLabel").GetComponent<UILabel>();
		}

		public override void Init(object obj)
		{
			HotfixCurrencyLoopBaseInfo item = obj as HotfixCurrencyLoopBaseInfo;
			// Cleared first, so a wrapper without "info", or with another type there, leaves the
			// row without data and RefreshUI returns early.
			this._rankInfo = null;
			if (item.hotfixExtendedDict.TryGetValue("info", out var temp))
			{
				this._rankInfo = temp as RankInfo;
			}
		}

		public override void OnDestory()
		{ }

		public override void OnDisable()
		{ }

		public override void OnEnable()
		{ }

		public override void OnItemSelected(bool flag)
		{ }

		public override void PlayStartTween(float delay, float time)
		{ }

		public override void RefreshUI()
		{
			if (_rankInfo == null)
			{
				return;
			}
			// _rank acts as the flag for both lazily added components, which are created together.
			if (_rank == null)
			{
				_rank = gameObject.transform.Find("RankGroup").AddComponent<RankGroup>();
				_icon = gameObject.transform.Find("Icon").gameObject.AddUIComponent<PlayerHeadIcon>();
			}
			_nameLabel.text = _rankInfo.name;
			_damageLabel.text = _rankInfo.score.ToString();
			_rank.Init(_rankInfo.rank);
			_selfRankBg.SetActive(_rankInfo.userId == UserManager.roleId);
			_icon.Init(_rankInfo.headImgId, _rankInfo.headBorder, _rankInfo.headPath);
		}

		public override void Start()
		{ }
	}
}
