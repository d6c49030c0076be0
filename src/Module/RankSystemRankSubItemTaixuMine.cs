/*
 * Draws one row of a ranking list: the rank badge, head icon, title and honor, name, a score or
 * server name, four counts, and a like button. Awake looks up the child widgets once. Init takes a
 * HotfixCurrencyLoopBaseInfo whose extended dictionary supplies the RankInfo, the displayed rank
 * and a server id. RefreshUI then fills every widget from that state. OnEnable and OnDisable add
 * and remove the click handlers and the shared like event. A successful like re-renders the row,
 * plays the like animation and, 0.7 s later, may open the reward panel.
 */
using System.Collections;
using Qingame;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// The rank shown by the badge is the separate rank field from Init. The like controls instead
    /// use rankInfo.rank, so the two can differ.
    /// </summary>
    class RankSystemRankSubItemTaixuMine : RankBaseItem
    {
        Transform _redPoint = null;
        private Transform likeRoot;
        private UILabel likeNumLabel;
        private LikeIcon likeBtn;
        private GameObject _anim;
        Transform transform;
        RankGroup rankGroup;
        PlayerHeadIcon playerHeadIcon;
        private Transform _titleShow;
        private Transform _honorShow;
        UILabel playerName;
        UILabel scoreNum;
        UISprite scoreIcon;
        UISprite fightPowerIcon;
        UILabel _desLabel;
        RankInfo rankInfo;
        /// <summary>
        /// Zero means not on the list; RefreshUI then shows a text label instead of a number.
        /// </summary>
        uint rank;
        /// <summary>
        /// Set from the "ServerId" entry in Init. It is used for the server-group lookup for robots
        /// and is sent with like requests. Real players' server names come from rankInfo.serverId
        /// instead.
        /// </summary>
        uint serverid;
        /// <summary>
        /// True when Init finds a "NotLike" key; OnClickLikeBtn then does nothing.
        /// </summary>
        private bool notClickLike;

        private UILabel getNumLabel;
        private UILabel escNumLabel;
        private UILabel saveNumLabel;
        private UILabel awardNumLabel;

        public override void Awake()
        {
            base.Awake();
            transform = gameObject.transform;
            rankGroup = transform.Find("Rank/RankGroup").AddComponent<RankGroup>();
            playerName = transform.Find("Name").GetComponent<UILabel>();
            scoreNum = transform.Find("ScoreNum").GetComponent<UILabel>();
            scoreIcon = scoreNum.transform.Find("Icon").GetComponent<UISprite>();
            fightPowerIcon = scoreNum.transform.Find("FightPowerIcon").GetComponent<UISprite>();
            playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
            playerHeadIcon.clickEnabled = true;
            _titleShow = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("HonorShowExtend");

            // LikeRoot and DesLabel are optional in the prefab. Every later use of the like
            // widgets is guarded by likeRoot != null, and every use of _desLabel by its own null
            // check.
            likeRoot = transform.Find("LikeRoot");
            if (likeRoot != null)
            {
                likeBtn = LikeIcon.AttachLikeIcon(likeRoot.Find("Like"));
                _anim = likeRoot.Find("Anim").gameObject;
                _anim.gameObject.SetActive(false);
                _redPoint = likeRoot.Find("Like/RedPoint");
                likeNumLabel = likeRoot.Find("LikeNumLabel").GetComponent<UILabel>();
            }
            Transform desLabel = transform.Find("DesLabel");
            if (desLabel != null)
            {
                _desLabel = desLabel.GetComponent<UILabel>();
            }

            // Unlike the optional nodes above, these four count labels are looked up without a
            // null check, so the prefab must contain them.
            getNumLabel = transform.Find("getNum").GetComponent<UILabel>();
            escNumLabel = transform.Find("escNum").GetComponent<UILabel>();
            saveNumLabel = transform.Find("saveNum").GetComponent<UILabel>();
            awardNumLabel = transform.Find("awardNum").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // The previous row's data is cleared first, because the same item is reused for
            // different rows.
            rankInfo = null;
            rank = 0;
            serverid = 0;
            if (obj != null)
            {
                if (obj is HotfixCurrencyLoopBaseInfo)
                {
                    HotfixCurrencyLoopBaseInfo loopInfo = obj as HotfixCurrencyLoopBaseInfo;
                    rankInfo = loopInfo.hotfixExtendedDict["RankInfo"] as RankInfo;
                    rank = (uint)loopInfo.hotfixExtendedDict["Rank"];
                    serverid = (uint)loopInfo.hotfixExtendedDict["ServerId"];
                    // notClickLike is only assigned inside this branch. If obj is null or another
                    // type, it keeps whatever value it had before.
                    notClickLike = loopInfo.hotfixExtendedDict.ContainsKey("NotLike");
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // These removals mirror the additions in OnEnable. A pending reward-panel timeout and
            // a user-info request still in flight are also dropped, so neither fires for a hidden
            // row.
            UIEventListener.Get(playerHeadIcon).onClick -= OnPlayerHeadClick;
            if (likeRoot != null)
            {
                RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
                UIEventListener.Get(likeBtn.gameObject).onClick -= OnClickLikeBtn;
                UIEventListener.Get(_anim.gameObject).onClick -= OnClickLikeBtn;
            }
            Qingame.Utils.Tick.RemoveTimeoutInvoke(ShowGetList);
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(playerHeadIcon).onClick += OnPlayerHeadClick;
            if (likeRoot != null)
            {
                RankSystemManager.OnLikeSuccess += OnLikeSuccess;
                UIEventListener.Get(likeBtn.gameObject).onClick += OnClickLikeBtn;
                UIEventListener.Get(_anim.gameObject).onClick += OnClickLikeBtn;
            }
        }

        void OnPlayerHeadClick(GameObject go)
        {
            // Clicks on robot rows do nothing. For the local player, the info is built locally and
            // handed straight to the result handler without a server request.
            if (!ProjectSetting.IsRobot(rankInfo.userId))
            {
                if (rankInfo.userId == UserManager.roleId)
                {
                    this.OnUserInfoResult(HotUserInfo.NewInfoByMyUser());
                    return;
                }
                // Removing before adding keeps a single subscription when the head is clicked
                // repeatedly before a reply arrives.
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UserManager.OnUserInfoResult += OnUserInfoResult;
                UserManager.RequestUserInfo(rankInfo.userId);
            }
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // OnUserInfoResult is a shared event, so replies for other users are ignored. The
            // handler unsubscribes only after the matching reply, then opens the profile panel
            // with a fight-way type derived from the rank type.
            if (rankInfo != null && obj != null && rankInfo.userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UIManager.ShowModule("UserOtherInfoPanel", obj, false, RankSystemHelper.TypeToFightWayType(rankInfo.type));
            }
        }

        private void ShowGetList()
        {
            // The reward list is stored by RankSystemManager for the last like. It is only shown
            // when both the liked user and the rank type match this row.
            if (RankSystemManager.likeGetList != null)
            {
                if (rankInfo != null && (rankInfo.userId == RankSystemManager.likeUserId))
                {
                    if (rankInfo.type == RankSystemManager.likeType)
                    {
                        UIManager.ShowModule("ItemGetPanel", "", RankSystemManager.likeGetList, (byte)ItemGetPanel.SHOW_STYLE.OBTAIN);
                    }
                }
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
            if (rankInfo == null)
                return;
            SetScore();
            // Any refresh cancels a pending ShowGetList on this row. The reward panel therefore
            // opens only if the row is not refreshed again within the 0.7 s delay set in
            // OnLikeSuccess.
            Qingame.Utils.Tick.RemoveTimeoutInvoke(ShowGetList);
            if (rank == 0)
            {
                rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }
            else
            {
                rankGroup.Init(rank);
            }
            // Robot rows use the project's default head border and show no title or honor.
            if (ProjectSetting.IsRobot(rankInfo.userId))
            {
                uint headBorder = ProjectDefined.GetInstance().headBorderId;
                playerHeadIcon.Init(rankInfo.headImgId, headBorder, rankInfo.headPath);
                UIUtil.HideTitle(_titleShow);
                HotfixUIUtil.HideHonor(_honorShow);
            }
            else
            {
                playerHeadIcon.Init(rankInfo.headImgId, rankInfo.headBorder, rankInfo.headPath);
                string honorId;
                // A missing key leaves honorId null; ToUInt32 is called on it either way.
                rankInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32());
                // Top-arena history rows build their title from the best rank and the champion
                // count. Other rank types read a title id from passHotData.
                if (rankInfo.type == (uint)HotfixRankInfoType.TopArenaHistoryRank)
                {
                    byte top_arena_history_rank = HotfixRankUtil.GetTopArenaHistoryRank(rankInfo);
                    uint top_arena_champion_times = HotfixRankUtil.GetTopArenaChampionTimes(rankInfo);
                    UIUtil.AddTitle(_titleShow, RankSystemHelper.GetTitleByTopRank(top_arena_history_rank, top_arena_champion_times), false, (byte)UIUtil.TITLE_SHOW_STYLE.RANKING);
                }
                else
                {
                    string id;
                    rankInfo.passHotData.TryGetValue("TitleId", out id);
                    UIUtil.AddTitle(_titleShow, id.ToUInt32());
                }
            }
            playerName.text = rankInfo.name;
            // Only ranks 1 to 3 get the like controls. For example, rankInfo.rank 4 hides the
            // whole LikeRoot, while rank 0 (unranked) also fails the > 0 test.
            bool isInTopThree = rankInfo.rank > 0 && rankInfo.rank <= 3;
            if (likeRoot != null)
            {
                _anim.SetActive(false);
                likeRoot.gameObject.SetActive(isInTopThree);
                string likesStr;
                // A missing or empty "Likes" entry shows 0.
                if (rankInfo.passHotData.TryGetValue("Likes", out likesStr) && !string.IsNullOrEmpty(likesStr))
                {
                    likeNumLabel.text = likesStr;
                }
                else
                {
                    likeNumLabel.text = "0";
                }
                likeBtn.gameObject.SetActive(isInTopThree);
                if (isInTopThree)
                {
                    bool isLiked = RankSystemManager.IsLiked(rankInfo.userId, rankInfo.type);
                    likeBtn.Init(isLiked ? LikeIcon.State.Liked : LikeIcon.State.Noraml);
                    if (_redPoint != null)
                    {
                        // The red point appears only when the player still has likes left and has
                        // not liked this user for this rank type.
                        _redPoint.gameObject.SetActive(RankSystemManager.GetLeftLikeTimes() > 0 && !isLiked);
                    }
                }
            }
            if (_desLabel != null)
            {
                _desLabel.gameObject.SetActive(false);
            }

            // str1 is expected to hold a JSON array of at least four numbers. Note the index
            // mapping: [0] get, [1] save, [2] esc, [3] award. For example, [5,2,1,300] shows get
            // 5, save 2, esc 1 and award formatted by ShowGetNum(300). Anything that is not an
            // array, or has fewer than four entries, sets all four labels to 0.
            ArrayList photolist = JsonUtil.jsonDecode(rankInfo.str1) as ArrayList;
            if (photolist != null && photolist.Count >= 4)
            {
                getNumLabel.text = System.Convert.ToInt64(photolist[0]).ToString();
                escNumLabel.text = System.Convert.ToInt64(photolist[2]).ToString();
                saveNumLabel.text = System.Convert.ToInt64(photolist[1]).ToString();
                awardNumLabel.text = TextUtil.ShowGetNum(System.Convert.ToInt64(photolist[3]));
            }
            else
            {
                getNumLabel.text = 0.ToString();
                escNumLabel.text = 0.ToString();
                saveNumLabel.text = 0.ToString();
                awardNumLabel.text = 0.ToString();
            }
        }

        public override void Start()
        {

        }

        private void SetScore()
        {
            // The score label is hidden when the rank type has no score name, but its text is
            // still set below.
            string scoreName = RankSystemHelper.TypeToScoreName(rankInfo.type);
            scoreNum.gameObject.SetActive(!string.IsNullOrEmpty(scoreName));
            // Style 2 shows a camp icon whose sprite name is the camp atlas prefix plus the camp
            // index. Style 3 shows the fight-power icon. Any other style shows neither icon.
            if (RankSystemHelper.TypeToStyle(rankInfo.type) == 2u)
            {
                scoreIcon.gameObject.SetActive(true);
                fightPowerIcon.gameObject.SetActive(false);
                scoreIcon.spriteName = (UIAtlasFixedPrefix.CommonIconCamp) + RankSystemHelper.CampTypeToIndex(rankInfo.type).ToString();
            }
            else if (RankSystemHelper.TypeToStyle(rankInfo.type) == 3u)
            {
                fightPowerIcon.gameObject.SetActive(true);
                scoreIcon.gameObject.SetActive(false);
            }
            else
            {
                scoreIcon.gameObject.SetActive(false);
                fightPowerIcon.gameObject.SetActive(false);
            }
            // For both top-arena rank types, the label shows a server name instead of the score.
            if (rankInfo.type == (uint)HotfixRankInfoType.TopArenaHistoryRank || rankInfo.type == (uint)HotfixRankInfoType.TopArenaLastRank)
            {
                if (ProjectSetting.IsRobot(rankInfo.userId))
                {
                    // Robots have no real server. A server is picked at random from the group
                    // containing serverid, so the name can change on every refresh. If no group or
                    // no servers are found, server id 0 is passed to GetServerName.
                    TopArenaServerGroupDefinition def = TopArenaDefined.GetInstance().GetServerGroupDefByServer(serverid);
                    uint _serverId = 0;
                    if (def != null)
                    {
                        if (def.servers != null)
                        {
                            if (def.servers.Length > 0)
                            {
                                System.Random rand = new System.Random();
                                int id = rand.Next(0, def.servers.Length);
                                _serverId = def.servers[id];
                            }
                        }
                    }
                    scoreNum.text = App.Login.LoginManager.GetServerName(_serverId);
                }
                else
                {
                    scoreNum.text = App.Login.LoginManager.GetServerName((uint)rankInfo.serverId);
                }
            }
            else
            {
                scoreNum.text = rankInfo.score.ToString();
            }
        }
        private void OnClickLikeBtn(GameObject go)
        {
            // The checks run in a fixed order: the row's like flag, then the remaining like count,
            // then an existing like for this user and type, and only then the request. The result
            // comes back through OnLikeSuccess rather than a return value.
            if (notClickLike) { return; }
            if (RankSystemManager.GetLeftLikeTimes() <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("点赞次数不足"));
                return;
            }
            else
            {
                if (RankSystemManager.IsLiked(rankInfo.userId, rankInfo.type))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不能重复点赞"));
                    return;
                }
                else
                {
                    RankSystemManager.ReqLike(rankInfo.userId, rankInfo.type, serverid);

                }
            }
        }
        /// <summary>
        /// Every row that is enabled with a like root receives this event. Rows for other users or
        /// types just refresh, which updates their red point now that the like count has dropped.
        /// </summary>
        private void OnLikeSuccess(uint userid, uint type)
        {
            if (rankInfo != null)
            {
                if (this.rankInfo.userId == userid && type == rankInfo.type)
                {
                    // RefreshUI runs first because it hides _anim and re-shows the like button.
                    // The next two lines then override that to show the animation. The reward
                    // panel is scheduled last, since RefreshUI would cancel an earlier schedule.
                    this.RefreshUI();
                    likeBtn.gameObject.SetActive(false);
                    _anim.SetActive(true);
                    Tick.AddTimeoutInvoke(ShowGetList, 0.7f);
                }
                else
                {
                    this.RefreshUI();
                }
            }
        }
    }
}
