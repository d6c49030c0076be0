/*
 * Draws one entry of an Immortal Array score leaderboard: name, score, rank badge, head icon, and
 * a title and honor read from the entry's passHotData. Init stores the RankInfo that
 * ImmortalArrayScoreRankPanel puts under "rankInfo", and RefreshUI writes it into the child
 * widgets found in Awake.
 */
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ImmortalArrayScoreRankItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _scoreLabel;
        private PlayerHeadIcon _icon;

        private Transform _titleShow;
        private Transform _honorShow;
        private HotfixCurrencyLoopBaseInfo _info;
        private RankInfo _rankInfo;
        private RankGroup _rankGroup;

        public override void Awake()
        {
            var trans = gameObject.transform;
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = trans.Find("DamageLabel/CommonValueLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(trans.Find("Icon").gameObject);
            _rankGroup = trans.Find("RankGroup").AddComponent<RankGroup>();
            this._titleShow = trans.Find("TitleShowExtend");
            this._honorShow = trans.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            _info = obj as HotfixCurrencyLoopBaseInfo;
            // When the key is missing, _rankInfo keeps whatever an earlier Init stored, so a
            // recycled cell would draw its previous entry.
            if (_info.hotfixExtendedDict.TryGetValue("rankInfo", out var info))
            {
                _rankInfo = info as RankInfo;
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
            // With no entry yet, the cell keeps whatever its widgets already show.
            if (_rankInfo!=null)
            {
                _nameLabel.text = _rankInfo.name;
                _scoreLabel.text = _rankInfo.score.ToString();
                // Uses the single-rank form of RankGroup, where the reward rows use InitTwo for a
                // range.
                _rankGroup.Init(_rankInfo.rank);
                _icon.Init(_rankInfo.headImgId,_rankInfo.headBorder,_rankInfo.headPath,1);
                // If the key is absent, TryGetValue leaves titleId at its default, and that
                // default is what ToUInt32 receives; the honor lookup below works the same way.
                _rankInfo.passHotData.TryGetValue("TitleId", out var titleId);
                this._titleShow.AddTitle(titleId.ToUInt32());
                _rankInfo.passHotData.TryGetValue("HonorId", out var honorId);
                this._honorShow.AddHonor(honorId.ToUInt32());
            }
        }

        public override void Start()
        {
        }
    }
}
