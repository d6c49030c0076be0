/*
 * Fills one row of the monster intrusion damage ranking. Init takes a HotfixCurrencyLoopBaseInfo,
 * reads its RankInfo under the "info" key and calls RefreshUI. RefreshUI draws the name, head icon
 * and level, then either hides the score, title and honor for robot users or shows them from the
 * rank data. A rank of 0 shows the "not ranked" text instead of a position.
 */
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Util;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.App.Rank;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class MonsterIntrudeDamageRankItem : IGameHotFixLoopItemInterface
    {
        private PlayerHeadIcon _playerHeadIcon;
        private UILabel _playerNameLabel;
        private UILabel _scoreLabel;
        public uint rank = 0;
        public RankInfo rankInfo;

        private RankGroup rankGroup;
        private Transform title;

        public Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }
        private Transform _honorShow;
        #region override
        public override void Awake()
        {
            var Grid = transform;
            _scoreLabel  = Grid.Find("CommonRankItem/_scoreLabel").GetComponent<UILabel>();
            _playerNameLabel = Grid.Find("CommonRankItem/_nameLabel").GetComponent<UILabel>();
            rankGroup = Grid.Find("CommonRankItem/RankGroup").AddComponent<RankGroup>();
            title = Grid.Find("CommonRankItem/TitleShowExtend");
            _honorShow = Grid.Find("CommonRankItem/honor");
        }

        public override void Init(object obj)
        {
            // The head icon component is added on the first Init and kept for later calls.
            if(_playerHeadIcon == null)
                _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("CommonRankItem/_playerHeadIcon").gameObject);
            _playerHeadIcon.SetSize(100, 100);

            // Any other object leaves the row showing its previous data.
            if (obj != null && obj is HotfixCurrencyLoopBaseInfo)
            {
                var info = obj as HotfixCurrencyLoopBaseInfo;
                // The "info" key is the one MonsterIntrudeDamageRankPanel uses when it wraps each
                // RankInfo.
                rankInfo = info.hotfixExtendedDict["info"] as RankInfo;
                rank = rankInfo.rank;
                RefreshUI();
            }
        }

        public override void RefreshUI()
        {
            _playerNameLabel.text = rankInfo.name;
            _playerHeadIcon.Init(rankInfo.headImgId, rankInfo.headBorder, rankInfo.headPath, (byte)ICON_TYPE.PLAYER_HEAD);
            _playerHeadIcon.SetSize(100, 100);
            _playerHeadIcon.levelLabel = rankInfo.level.ToString();
            // Robot users get no score, title or honor display.
            if(ProjectSetting.IsRobot(rankInfo.userId))
            {
                _scoreLabel.gameObject.SetActive(false);
                title.HideTitle();
                _honorShow.HideHonor();
            }
            else
            {
                _scoreLabel.gameObject.SetActive(true);
                _scoreLabel.text = rankInfo.score.ToString();
                string titleId;
                // Title and honor ids arrive as strings in passHotData under "TitleId" and
                // "HonorId" and are converted to uint before display.
                rankInfo.passHotData.TryGetValue("TitleId", out titleId);
                title.AddTitle(titleId.ToUInt32(), false, 2, 1);
                string honorId;
                rankInfo.passHotData.TryGetValue("HonorId", out honorId);
                _honorShow.AddHonor(honorId.ToUInt32(), false, 2, 1);
            }
            
            // rank 0 stands for a player with no position on the list.
            if (rank == 0)
            {
                rankGroup.InitStr(Dalnoro.Defined.LangDefined.GetText("未上榜"));
            }
            else
            {
                rankGroup.Init(rank);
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

        public override void Start()
        {
        }
        #endregion
    }
}
