/*
 * Renders one row of the snow rank list inside a looping scroll view. Init unwraps the RankInfo
 * that SnowZoneRankPanel stored under the "info" key. RefreshUI writes its name, score, rank
 * badge, head icon, title and honor into the row.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class SnowZoneRankItem : IGameHotFixLoopItemInterface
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
            // All widgets sit under a CommonRankItem child, with the same child names as the
            // own-rank group in SnowZoneRankPanel.
            Transform root = gameObject.transform.Find("CommonRankItem");
            _nameLabel = root.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = root.Find("ScoreLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(root.Find("Icon").gameObject);
            _rankGroup = root.Find("RankGroup").AddComponent<RankGroup>();
            _titleShow = root.Find("TitleShowExtend");
            _honorShow = root.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            _info = obj as HotfixCurrencyLoopBaseInfo;
            object tempObj;
            // A stored value that is not a RankInfo casts to null, and RefreshUI then writes
            // nothing.
            if (_info.hotfixExtendedDict.TryGetValue("info", out tempObj))
            {
                _rankInfo = tempObj as RankInfo;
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

        /// <summary>
        /// 刷新界面
        /// </summary>
        public override void RefreshUI()
        {
            // With no RankInfo set, nothing is written and the row keeps its previous contents.
            if (_rankInfo != null)
            {
                _nameLabel.text = _rankInfo.name;
                _scoreLabel.text = _rankInfo.score.ToString();
                _rankGroup.Init(_rankInfo.rank);
                _icon.Init(_rankInfo.headImgId, _rankInfo.headBorder, _rankInfo.headPath, OtherPropertyTipsPosition.Left);

                string titleId;
                // Title and honor ids arrive as strings in passHotData and are converted to uint
                // before display.
                _rankInfo.passHotData.TryGetValue("TitleId", out titleId);
                UIUtil.AddTitle(_titleShow, titleId.ToUInt32(), false, OtherPropertyTipsPosition.Center, 1);

                string honorId;
                _rankInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(_honorShow,honorId.ToUInt32(),false,OtherPropertyTipsPosition.Center,1);
            }
        }

        public override void Start()
        {
        }
    }
}
