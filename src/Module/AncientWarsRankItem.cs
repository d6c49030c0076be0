/*
 * Fills one row of the rank list: player name, score, rank badge, head icon, server name, and the
 * title and honor decorations. Init takes the RankInfo from the loop info under "info" and creates
 * the head icon component on first use. RefreshUI then fills every widget from that RankInfo,
 * converting the title and honor ids from passHotData strings to unsigned ints before showing
 * them.
 */
using UnityEngine;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class AncientWarsRankItem : IGameHotFixLoopItemInterface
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
            Transform ts = gameObject.transform;
            _nameLabel = ts.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = ts.Find("ScoreLabel").GetComponent<UILabel>();
            _rankGroup = ts.Find("RankGroup").AddComponent<RankGroup>();
            _serverLabel = ts.Find("ServerLabel").GetComponent<UILabel>();
            _titleShow = ts.Find("TitleShowExtend");
            _honorShow = ts.Find("HonorShowExtend");
        }
        public override void Init(object obj)
        {
            // The head icon is created once per cell; recycled cells keep the same component.
            if (_icon == null)
            {
                _icon = Dalnoro.App.Loader.AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Icon"));
            }
            _info = obj as HotfixCurrencyLoopBaseInfo;
            object data;
            // Unlike the award items, hotfixExtendedDict is read here without a null check, so
            // every info passed in must carry a dictionary.
            if (_info.hotfixExtendedDict.TryGetValue("info", out data))
            {
                _rankInfo = data as RankInfo;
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
                _icon.Init(_rankInfo.headImgId, _rankInfo.headBorder, _rankInfo.headPath, (byte)1);
                // serverId is cast to uint for the server-name lookup.
                _serverLabel.text = App.Login.LoginManager.GetServerName((uint)_rankInfo.serverId);

                string TitleId;
                // The result of TryGetValue is ignored; when the key is absent, TitleId stays null
                // and is still passed to ToUInt32.
                _rankInfo.passHotData.TryGetValue("TitleId", out TitleId);
                UIUtil.AddTitle(_titleShow, global::StringExtend.ToUInt32(TitleId), false, 2, 1);

                string honorId;
                // Same pattern as the title: a missing "HonorId" leaves honorId null before
                // conversion.
                _rankInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(_honorShow, global::StringExtend.ToUInt32(honorId), false, 2, 1);
            }
        }
        public override void Start()
        {
        }
    }
}
