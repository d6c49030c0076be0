/*
 * Renders one row of the top-arena ranking list. Init unpacks a RankInfo and a rank from the loop
 * item's extended dictionary and patches robot entries from robot data. RefreshUI then fills name,
 * head, level, power, score, title, honor, grade icon and rank badge, hiding score, title and
 * honor for robots. Clicking the head of another real player requests that user's info, and the
 * reply opens UserOtherInfoPanel with arguments chosen by the team count of the player's score
 * bracket.
 */
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class TopArenaRankItem : IGameHotFixLoopItemInterface
    {

        private PlayerHeadIcon _playerHeadIcon;
        private UILabel _playerNameLabel;
        private UILabel _fightPowerLabel;
        private UILabel _scoreLabel;
        private UILabel _levelLabel;
        /// <summary>
        /// Rank 0 means the player is not on the board, and RefreshUI then shows the not-ranked
        /// text instead of a badge.
        /// </summary>
        public uint rank;
        public RankInfo rankInfo;//排行榜的用户信息
        private IconLoad gradeIcon;
        private RankGroup rankGroup;
        Transform title;
        Transform _honorShow;

        public override void Awake()
        {
            Transform trans = this.gameObject.transform;
            this._playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(trans.Find("PlayerHeadIcon").gameObject);
            this._playerHeadIcon.clickEnabled = true;

            this._scoreLabel = trans.Find("ScoreLabel").GetComponent<UILabel>();
            this._playerNameLabel = trans.Find("Nickname").GetComponent<UILabel>();
            this._fightPowerLabel = trans.Find("FightPower/FightPower").GetComponent<UILabel>();
            this._levelLabel = trans.Find("LV/LV").GetComponent<UILabel>();
            this.rankGroup = trans.Find("RankGroup").AddComponent<RankGroup>();
            this.gradeIcon = trans.Find("GradeIcon").AddComponent<IconLoad>();
            this.title = trans.Find("TitleShowExtend");
            this._honorShow = trans.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            this._playerHeadIcon.SetSize(100, 100);
            // Anything other than a HotfixCurrencyLoopBaseInfo leaves the row untouched. The Rank
            // entry must be boxed as exactly uint, since unboxing to uint from another numeric
            // type throws InvalidCastException.
            if (obj != null && obj is HotfixCurrencyLoopBaseInfo)
            {
                var loopItem = obj as HotfixCurrencyLoopBaseInfo;
                this.rankInfo = loopItem.hotfixExtendedDict["RankInfo"] as RankInfo;
                this.rank = (uint)loopItem.hotfixExtendedDict["Rank"];
                // Robot rows take their border from the robot definition and their fight power
                // from the handler's parsed opponent; both are written into rankInfo before
                // RefreshUI reads them.
                if (ProjectSetting.IsRobot(rankInfo.userId))
                {
                    var robotDefinition = TopArenaDefined.GetInstance().GetRobotDefById(rankInfo.userId);
                    this.rankInfo.headBorder = robotDefinition.headBorder;
                    var boss = HotfixArenaManager.topArenaHandler.ParseRobotToOpponent(null, rankInfo.userId);
                    this.rankInfo.fightPower =boss.fightPower;
                }
                this.RefreshUI();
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
            this._playerNameLabel.text = rankInfo.name;
            //显示头像
            this._playerHeadIcon.Init(rankInfo.headImgId, rankInfo.headBorder, rankInfo.headPath, 1);
            this._playerHeadIcon.SetSize(100, 100);
            this._playerHeadIcon.levelLabel=rankInfo.level.ToString();
            this._levelLabel.text = rankInfo.level.ToString();
            this._fightPowerLabel.text = rankInfo.fightPower.ToString();//战力
            // Robots have no score, title or honor shown; real players read TitleId and HonorId
            // strings from passHotData and convert them to uint ids.
            if (ProjectSetting.IsRobot(rankInfo.userId))
            {
                this._scoreLabel.gameObject.SetActive(false);
                UIUtil.HideTitle(title);
                HotfixUIUtil.HideHonor(_honorShow);
            }
            else
            {
                this._scoreLabel.gameObject.SetActive(true);
                this._scoreLabel.text = rankInfo.score.ToString();
                string titleId;
                this.rankInfo.passHotData.TryGetValue("TitleId",out titleId);
                UIUtil.AddTitle(title, titleId.ToUInt32());
                string honorId;
                this.rankInfo.passHotData.TryGetValue("HonorId",out honorId);
                HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32());
            }
            //赛季段位
            var rankRatioDef = TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank((uint)this.rankInfo.score, this.rank);
            this.gradeIcon.Init(HotfixAssetChildPath.IconTopArena, rankRatioDef.iconId);
            if (this.rank == 0)
            {
                this.rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }
            else
            {
                this.rankGroup.Init(this.rank);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_playerHeadIcon.gameObject).onClick += OnClckHeadIcon;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_playerHeadIcon.gameObject).onClick -= OnClckHeadIcon;
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        void OnClckHeadIcon(UnityEngine.GameObject go)
        {
            // Clicks on your own row or on robots do nothing. Removing the handler before adding
            // it keeps exactly one OnUserInfoResult subscription however often the head is
            // clicked, and it stays until OnDisable.
            if (rankInfo.userId != UserManager.roleId&&!ProjectSetting.IsRobot(rankInfo.userId))
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UserManager.OnUserInfoResult += OnUserInfoResult;
                UserManager.RequestUserInfo(rankInfo.userId);
            }
        }

        void OnUserInfoResult(UserInfo obj)
        {
            // The user-info event is static and can carry replies to other rows' requests, so only
            // a matching userId proceeds. The grade is looked up here with rank 0, so only the
            // score decides it. teamNum 1 and 3 pass different arguments to UserOtherInfoPanel;
            // any other teamNum or a null grade opens nothing.
            if(rankInfo.userId==obj.userId)
            {
                var data = TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank((uint)this.rankInfo.score,0);
                if (data != null)
                {
                    if (data.teamNum == 1)
                    {
                        UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, 43 });
                    }
                    else if (data.teamNum == 3)
                    {
                        UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, new int[]{ 37, 38,0 } });
                    }
                }
            }
        }
    }
}
