/*
 * Shows one rival in a top-arena challenge list and starts a challenge against them. Init loads
 * the rival's cached user info or requests it. RefreshAll then fills the cost, score multiplier,
 * profile and rank icon, and RefreshGrade decides whether the rival fights with one team or three
 * and requests any formations that are not cached. Replies arrive through events hooked in
 * OnEnable, and they update the power label and the _have3Group flag. The fight button runs
 * OnFightBtnItem's checks and an optional cooldown alert, ClickConfirm opens the matching
 * formation panel, and OnGoCallBack enters the fight.
 */
using Qingame;
using Dalnoro.App.Arena;
using Dalnoro.App.Award;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Prefs;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TopAreaFightListItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Fight-way types requested for a three-team defence. Only the first two are added into
        /// the displayed power, and type 39 alone is used to detect that such a defence exists.
        /// </summary>
        private static int[] fightWayArr = new int[3]
        {
            37,
            38,
            39
        };

        private PlayerHeadIcon _playerHeadIcon;

        private IconLoad _rankIcon;

        private UILabel _playerNameLabel;

        private UILabel _fightPowerLabel;

        private UILabel _scoreRatioLabel;

        /// <summary>
        /// Rival's user id. When it is 0, Init only blanks the row.
        /// </summary>
        private uint _userId;

        /// <summary>
        /// Most recent defence info for the rival. Several paths overwrite it, so it holds
        /// whichever reply or lookup ran last.
        /// </summary>
        private ArenaDefenceInfo _info;

        private UserInfo userInfo;

        /// <summary>
        /// True when the rival is known to have a three-team defence. ClickConfirm opens the
        /// three-team panel only when this flag and the rank definition agree. Init and a type-43
        /// defence reply reset it.
        /// </summary>
        private bool _have3Group;

        /// <summary>
        /// Rival's score as passed to Init. It feeds the score multiplier and every rank-definition
        /// lookup.
        /// </summary>
        private uint _score;

        /// <summary>
        /// Rival's position in the cached top-arena rank list, or 0 when the list or the entry is
        /// missing.
        /// </summary>
        private uint _rank;

        private UILabel _costItemNumLabel;

        /// <summary>
        /// Created on the first RefreshCost call.
        /// </summary>
        private CommonIcon _costItemIcon;

        private GameObject fightBtn;

        private Transform title;

        private Transform _honorShow;

        /// <summary>
        /// Resolves child widgets by fixed paths under the item. Init and the event handlers use
        /// these fields, so Awake must run first.
        /// </summary>
        public override void Awake()
        {
            _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(base.transform.Find("PlayerHeadIcon").gameObject);
            _rankIcon = base.transform.Find("RankLevel/RankIcon").AddComponent<IconLoad>();
            _scoreRatioLabel = base.transform.Find("ScoreRatioLabel").GetComponent<UILabel>();
            _playerNameLabel = base.transform.Find("Nickname").GetComponent<UILabel>();
            _fightPowerLabel = base.transform.Find("FightPower/FightPower").GetComponent<UILabel>();
            _costItemNumLabel = base.transform.Find("Resources/Num").GetComponent<UILabel>();
            fightBtn = base.transform.Find("FightBtn").gameObject;
            title = base.transform.Find("TitleShowExtend");
            _honorShow = base.transform.Find("HonorShowExtend");
        }

        /// <summary>
        /// Per-rival state is reset first, so a second call for another rival carries no stale
        /// userInfo or _have3Group over.
        /// </summary>
        public void Init(uint userId, uint score)
        {
            userInfo = null;
            _userId = userId;
            _score = score;
            _playerHeadIcon.clickEnabled = true;
            _playerHeadIcon.SetSize(100, 100);
            _have3Group = false;
            if (_userId > 0)
            {
                userInfo = HotUserManager.GetUserInfoInCludeRobot(_userId);
                if (userInfo != null)
                {
                    RefreshAll();
                    return;
                }
                // With no cached profile, the row is blanked and the profile is requested.
                // OnUserInfoBack fills the row when the reply for this id arrives, but only while
                // the item is enabled, since that is when the handler is hooked.
                SetDefault();
                HotUserManager.ReqUserInfo(_userId);
            }
            else
            {
                SetDefault();
            }
        }

        public override void OnEnable()
        {
            // Each subscription here has a matching removal in OnDisable. Adding one without the
            // other would leave a handler on a disabled item or make it run twice after
            // re-enabling.
            FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError += OnDefenceInfoErro;
            HotFormationHandler.OnArrDefenceInfoBack += OnDefenceInfoArrBack;
            UserManager.OnUserInfoResult += OnUserInfoBack;
            UIEventListener.Get(fightBtn).onClick += OnFightBtnItem;
            UIEventListener.Get(_playerHeadIcon).onClick += OnClickPlayerHeadIcon;
            RankManager.OnRankListBack += RankManager_OnRankListBack;
        }

        private void RefreshCost()
        {
            if (_costItemIcon == null)
            {
                _costItemIcon = AssetManager.AddUIComponent<CommonIcon>(base.transform.Find("Resources/Icon").gameObject);
            }

            HotfixAwardManager.GetAwardCost(HotProjectDefined.topArena_challengeCostId, out int costNum, out uint itemId);
            UIUtil.UpdateIconShow(_costItemIcon, itemId);
            _costItemIcon.isShowBorder = false;
            int freeTimes = HotfixArenaManager.topArenaHandler.personalInfo.FreeTimes;
            // While any free challenge remains, the label shows the localized free text instead of
            // the configured cost number.
            _costItemNumLabel.text = ((freeTimes > 0) ? LangDefined.GetText("免费") : costNum.ToString());
        }

        private void OnClickPlayerHeadIcon(GameObject go)
        {
            // Passes the rival's id and score so the info panel shows the same rival.
            UIManager.ShowModule(HotfixUIModuleName.TopArenaUserInfoPanel, new object[] { _userId, _score });
        }

        public override void OnDisable()
        {
            HotFormationHandler.OnArrDefenceInfoBack -= OnDefenceInfoArrBack;
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError -= OnDefenceInfoErro;
            UserManager.OnUserInfoResult -= OnUserInfoBack;
            UIEventListener.Get(fightBtn).onClick -= OnFightBtnItem;
            UIEventListener.Get(_playerHeadIcon).onClick -= OnClickPlayerHeadIcon;
            RankManager.OnRankListBack -= RankManager_OnRankListBack;
        }

        /// <summary>
        /// Only the top-arena list matters here. RefreshGrade is re-run so the rank icon follows
        /// the new list, and any exception it throws is discarded so it does not leave the event
        /// dispatch.
        /// </summary>
        private void RankManager_OnRankListBack(RankType obj)
        {
            if (obj == RankType.RANK_TOP_ARENE)
            {
                try
                {
                    RefreshGrade();
                }
                catch
                {
                }
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void SetPlayerInfo(UserInfo userInfo)
        {
            _playerHeadIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath);
            _playerHeadIcon.SetSize(100, 100);
            _playerHeadIcon.levelLabel = userInfo.level.ToString();
            _playerNameLabel.text = userInfo.nickName;
            // Title and honor ids arrive as strings in passHotData and are converted with ToUInt32
            // before display.
            userInfo.passHotData.TryGetValue("TitleId", out string value);
            UIUtil.AddTitle(title, value.ToUInt32(), showTips: false, 2, 1);
            userInfo.passHotData.TryGetValue("HonorId", out string honorId);
            HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32(), false, 2, 1);
        }

        private void OnUserInfoBack(UserInfo userInfo)
        {
            // The event fires for every user-info reply, so only the reply for this row's rival is
            // taken.
            if (userInfo.userId == _userId)
            {
                this.userInfo = userInfo;
                RefreshAll();
            }
        }

        private void SetDefault()
        {
            _playerHeadIcon.Clear();
            _playerNameLabel.text = string.Empty;
            _rankIcon.Clear();
            _fightPowerLabel.text = string.Empty;
            _scoreRatioLabel.text = string.Empty;
        }

        private void SetScoreRatio()
        {
            // The multiplier is 1 + (rival score − own score) / 1000, computed in double so a
            // lower rival score gives a negative difference instead of wrapping the uint. For
            // example, rival 1500 and own 1200 give 1.3, while rival 500 and own 1200 give 0.3,
            // which is clamped up to 0.6. The cap is 2.0, and the value is shown with one decimal.
            float value = 1f + (float)((double)_score - (double)HotfixArenaManager.topArenaHandler.personalInfo.Score) / 1000f;
            value = Mathf.Clamp(value, 0.6f, 2f);
            _scoreRatioLabel.text = string.Format(LangDefined.GetText("积分×{0}"), value.ToString("f1"));
        }

        private void OnFightBtnItem(GameObject btn)
        {
            if (!HotfixArenaManager.topArenaHandler.VerifyEnterFight())
            {
                return;
            }

            int _ = HotfixArenaManager.topArenaHandler.personalInfo.Score;
            // The rival's score picks the rank definition. A single-team rank needs the player's
            // own defence to be set, and any other team count needs all three of the player's own
            // defence teams.
            if (TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank(_score, 0u).teamNum == 1)
            {
                if (!HotfixArenaManager.topArenaHandler.HasSetDefence())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先设置防守阵容"));
                    return;
                }
            }
            else if (!HotfixArenaManager.topArenaHandler.HasSet3Defence())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当前段位需要设置3队防守阵容才能挑战"));
                return;
            }

            // The alert is skipped when the player opted out today. Key 120 read here is the same
            // value passed in extraData with the opt-out option.
            if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime(120)))
            {
                // Both config values use integer division by 60, so 300 gives 5 and 90 gives 1.
                uint cdMinutes = HotProjectDefined.topArena_challengeCd / 60;
                uint maxCdMinutes = HotProjectDefined.topArena_maxchallengeCd / 60;
                string message = string.Format(LangDefined.GetText("挑战对手将积累{0}分冷却时间，冷却时间超过{1}分将进入强制冷却状态，当冷却时间完全归零才能再次挑战。是否挑战"), cdMinutes, maxCdMinutes);
                AlertInfo alertInfo = new AlertInfo();
                alertInfo.title = LangDefined.GetText("提示");
                alertInfo.extraData = new object[2]
                {
                    LangDefined.GetText("今日不再提示"),
                    (byte)120
                };
                alertInfo.message = message;
                alertInfo.OnConfirm = ClickConfirm;
                UIManager.ShowModule("CanSetStateAlertPanel", alertInfo);
            }
            else
            {
                // Without the alert, the flow continues as if confirmed.
                ClickConfirm(null);
            }
        }

        /// <summary>
        /// Opens the single-team setup with fight-way 44 when the rival's rank uses one team or the
        /// rival has no three-team defence. It opens the three-team panel with fight-way 40 only
        /// when the rank uses three teams and _have3Group is set. Any other combination opens
        /// nothing. Both routes end in OnGoCallBack.
        /// </summary>
        public void ClickConfirm(object o)
        {
            if (HotfixArenaManager.topArenaHandler.personalInfo == null)
            {
                return;
            }

            int myScore = HotfixArenaManager.topArenaHandler.personalInfo.Score;
            TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank((uint)myScore, 0u);
            TopArenaScoreRatioDefinition rankRatioDefByScoreAndRank = TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank(_score, 0u);
            if (rankRatioDefByScoreAndRank.teamNum == 1 || !_have3Group)
            {
                FightParam fightParam = new FightParam();
                fightParam.fightWayType = 44;
                fightParam.goLabelDes = LangDefined.GetText("战斗");
                fightParam.showEnemy = false;
                fightParam.goCallBack = OnGoCallBack;
                fightParam.isSaveMode = false;
                fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                UIManager.ShowModule("FightSettingPanel2", fightParam);
            }
            else if (rankRatioDefByScoreAndRank.teamNum == 3 && _have3Group)
            {
                FightParam threeTeamParam = new FightParam();
                threeTeamParam.fightWayType = 40;
                threeTeamParam.goLabelDes = LangDefined.GetText("战斗");
                threeTeamParam.showEnemy = false;
                threeTeamParam.goCallBack = OnGoCallBack;
                threeTeamParam.isSaveMode = false;
                threeTeamParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                UIManager.ShowModule(HotfixUIModuleName.TopArenaFormationPanel, threeTeamParam);
            }
        }

        private void OnGoCallBack(FightParam fightParam)
        {
            // Entering is allowed only while the handler's step is 1. Otherwise the player is told
            // the challenge time is over.
            if (HotfixArenaManager.topArenaHandler.GetCurStep() == 1)
            {
                // Both panels are hidden because either one may have triggered this callback.
                UIManager.HideModule("FightSettingPanel2");
                UIManager.HideModule(HotfixUIModuleName.TopArenaFormationPanel);
                if (HotfixArenaManager.topArenaHandler.personalInfo != null && userInfo != null)
                {
                    // The rival's profile is stored on the handler before EnterFight. If userInfo
                    // or personalInfo is null, no fight is entered and no message is shown.
                    HotfixArenaManager.topArenaHandler.fightOtherInfo = userInfo;
                    int fightWayType = fightParam.fightWayType;
                    HotfixArenaManager.topArenaHandler.EnterFight(_userId, fightWayType, fightParam.isSkipFight);
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("积分赛，挑战时间已过"));
            }
        }

        private void OnDefenceInfoErro(uint userId)
        {
            // On a defence-info error for this rival, falls back to the type-43 lookup and shows
            // its power if one is found.
            if (userId == _userId && HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(_userId, out _info, true, 43))
            {
                _fightPowerLabel.text = _info.fightPower.ToString();
            }
        }

        private void OnDefenceInfoArrBack(uint arg1, List<ArenaDefenceInfo> arg2)
        {
            // The batch is matched to this row by its first entry's userId. An empty list is
            // ignored.
            if (arg2.Count <= 0 || arg2[0].userId != _userId)
            {
                return;
            }

            uint totalPower = 0u;
            foreach (ArenaDefenceInfo item in arg2)
            {
                // Sums the power of types 37 and 38 and marks a three-team defence, so 1000 and
                // 1200 give 2200. _info ends as the last matched entry, and a zero total leaves
                // the label unchanged.
                if (item.fightWayType == fightWayArr[0] || item.fightWayType == fightWayArr[1])
                {
                    _info = item;
                    totalPower += item.fightPower;
                    _have3Group = true;
                }
            }

            if (totalPower != 0)
            {
                _fightPowerLabel.text = totalPower.ToString();
            }
        }

        private void OnDefenceInfoBack(ArenaDefenceInfo arenaDefenceInfo)
        {
            TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank(_score, 0u);
            // A type-39 reply marks a three-team defence. A type-43 reply for the same rival
            // clears the flag and shows that single team's power, so whichever reply comes later
            // wins.
            if (arenaDefenceInfo.userId == _userId && arenaDefenceInfo.fightWayType == 39)
            {
                _have3Group = true;
            }

            if (arenaDefenceInfo.userId == _userId && arenaDefenceInfo.fightWayType == 43)
            {
                _have3Group = false;
                _info = arenaDefenceInfo;
                _fightPowerLabel.text = arenaDefenceInfo.fightPower.ToString();
            }
        }

        /// <summary>
        /// Requires userInfo to be set, because SetPlayerInfo reads its fields.
        /// </summary>
        private void RefreshAll()
        {
            RefreshCost();
            SetScoreRatio();
            SetPlayerInfo(userInfo);
            RefreshGrade();
        }

        private void RefreshGrade()
        {
            // Reads only the cached rank list. A newly arrived list runs this again through
            // RankManager_OnRankListBack.
            RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.RANK_TOP_ARENE);
            _rank = 0u;
            if (rankList != null && rankList.list != null)
            {
                RankInfo rankInfo = rankList.list.Find((RankInfo rank) => rank.userId == _userId);
                _rank = (rankInfo == null) ? 0u : rankInfo.rank;
            }

            // Score and rank together pick the definition. Its icon is shown, or the icon is
            // hidden when no definition matches.
            TopArenaScoreRatioDefinition rankRatioDefByScoreAndRank = TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank(_score, _rank);
            if (rankRatioDefByScoreAndRank != null)
            {
                _rankIcon.gameObject.SetActive(value: true);
                _rankIcon.Init(HotfixAssetChildPath.IconTopArena, rankRatioDefByScoreAndRank.iconId);
            }
            else
            {
                _rankIcon.gameObject.SetActive(value: false);
            }

            // When no definition was found just above, the rival is treated as single-team.
            if (rankRatioDefByScoreAndRank != null && rankRatioDefByScoreAndRank.teamNum == 3)
            {
                // A cached type-39 formation means three teams are set. Power is then the sum of
                // types 37 and 38, with 38 counted only if 37 is cached. Otherwise all three types
                // are requested, and OnDefenceInfoArrBack handles the reply.
                if (HotfixArenaManager.topArenaHandler.HasFormatin(_userId, 39, out _info))
                {
                    _have3Group = true;
                    uint totalPower = 0u;
                    if (HotfixArenaManager.topArenaHandler.HasFormatin(_userId, fightWayArr[0], out _info))
                    {
                        totalPower += _info.fightPower;
                        if (HotfixArenaManager.topArenaHandler.HasFormatin(_userId, fightWayArr[1], out _info))
                        {
                            totalPower += _info.fightPower;
                        }
                    }

                    _fightPowerLabel.text = totalPower.ToString();
                }
                else
                {
                    HotfixArenaManager.topArenaHandler.ReqFormation(_userId, fightWayArr);
                }
            }
            else if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(_userId, out _info, true, 43))
            {
                _fightPowerLabel.text = _info.fightPower.ToString();
            }
        }
    }
}
