/*
 * Draws one row of the boss damage ranking inside the loop scroll view. Awake finds the child
 * widgets. Init takes the RankInfo stored under the "info" key of the loop item's extended
 * dictionary. RefreshUI fills the name, score, rank badge, head icon, title, honor and own-row
 * highlight from it.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class AncientWarsBossRankItem : IGameHotFixLoopItemInterface
    {
        #region Object
        private RankGroup _rankGroup;
        private PlayerHeadIcon _icon;
        private UILabel _nameLabel;
        private UILabel _scoreLabel;
        private Transform _selfRankBg;
        private Transform _titleShow;
        private Transform _honorShow;
        #endregion

        private RankInfo _rankInfo;
        private HotfixCurrencyLoopBaseInfo _info;
        #region Override
        public override void Awake()
        {
            var trans = this.gameObject.transform;
            _rankGroup = trans.Find("RankGroup").AddComponent<RankGroup>();
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = trans.Find("ScoreLabel").GetComponent<UILabel>();
            _selfRankBg = trans.Find("SelfRankBg");
            _titleShow = trans.Find("TitleShowExtend");
            _honorShow = trans.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            // The head icon is created on the first Init only and kept for later rows, because
            // this item is recycled.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.gameObject.transform.Find("Icon"));
            }
            _info = obj as HotfixCurrencyLoopBaseInfo;
            object temp;
            // If the key is missing, _rankInfo keeps the value from the row shown before.
            if (_info.hotfixExtendedDict.TryGetValue("info", out temp))
            {
                _rankInfo = temp as RankInfo;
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
            // Without rank info the row keeps whatever it showed last.
            if (_rankInfo != null)
            {
                _nameLabel.text = _rankInfo.name;
                _scoreLabel.text = _rankInfo.score.ToString();
                _rankGroup.Init(_rankInfo.rank);
                _icon.Init(_rankInfo.headImgId, _rankInfo.headBorder, _rankInfo.headPath);
                string titleId;
                // Title and honor ids come as strings from passHotData and are converted to uint
                // before display.
                _rankInfo.passHotData.TryGetValue("TitleId", out titleId);
                UIUtil.AddTitle(_titleShow, titleId.ToUInt32(), false, size:2, depth:1);
                string honorId;
                _rankInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32(), false, 2, 1);
                if (_selfRankBg != null)
                {
                    // Set in both directions because recycled rows must drop a highlight left over
                    // from another entry. Only the row whose userId equals the current role id is
                    // highlighted.
                    _selfRankBg.gameObject.SetActive(_rankInfo.userId == UserManager.roleId);
                }
            }
        }

        public override void Start()
        {

        }
        #endregion

    }
}
