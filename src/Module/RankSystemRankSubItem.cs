/*
 * Displays one row of a player ranking list: rank badge, head icon, title or honor, name, guild
 * line, score and, for ranks 1 to 3, a like button. Init pulls the RankInfo, rank and server id
 * out of a HotfixCurrencyLoopBaseInfo dictionary, and RefreshUI draws everything from them.
 * OnEnable and OnDisable attach and detach the head, like and like-success handlers as a pair. A
 * like is sent through RankSystemManager.ReqLike; OnLikeSuccess redraws the row and, for the liked
 * player, plays the animation and opens the reward list 0.7 seconds later.
 */
using UnityEngine;
using Dalnoro.App.Login;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class RankSystemRankSubItem : RankBaseItem
    {
        Transform _redPoint;
        Transform likeRoot;
        UILabel likeNumLabel;

        LikeIcon likeBtn;
        GameObject _anim;

        /// <summary>
        /// Cached from gameObject in Awake; all later child lookups start from it.
        /// </summary>
        Transform transform;
        RankGroup rankGroup;
        PlayerHeadIcon playerHeadIcon;
        Transform _titleShow;
        Transform _honorShow;
        UILabel playerName;
        UILabel guildName;
        UILabel scoreNum;
        UISprite scoreIcon;
        UISprite fightPowerIcon;
        UILabel _desLabel;

        private RankInfo rankInfo;
        private uint rank;
        private uint serverid;

        /// <summary>
        /// Set when the init dictionary contains a "NotLike" key; like clicks then do nothing.
        /// </summary>
        private bool notClickLike;

        public override void Awake()
        {
            base.Awake();
            transform = this.gameObject.transform;
            rankGroup = transform.Find("Rank/RankGroup").AddComponent<RankGroup>();
            playerName = transform.Find("Name").GetComponent<UILabel>();
            guildName = transform.Find("GuildName").GetComponent<UILabel>();
            scoreNum = transform.Find("ScoreNum").GetComponent<UILabel>();
            scoreIcon = scoreNum.transform.Find("Icon").GetComponent<UISprite>();
            fightPowerIcon = scoreNum.transform.Find("FightPowerIcon").GetComponent<UISprite>();

            playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
            playerHeadIcon.clickEnabled = true;

            _titleShow = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("HonorShowExtend");

            // The like block is optional in the prefab. When "LikeRoot" is missing, likeBtn,
            // _anim, _redPoint and likeNumLabel stay null, and the like code is either guarded by
            // a likeRoot check or only subscribed when likeRoot exists.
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
        }

        public override void Init(object obj)
        {
            // Fields are reset first, so an item reused with an object of another type keeps
            // rankInfo null, and RefreshUI then returns without drawing.
            rankInfo = null;
            this.rank = 0;
            this.serverid = 0;
            if (obj != null && obj is HotfixCurrencyLoopBaseInfo)
            {
                var info = obj as HotfixCurrencyLoopBaseInfo;

                // The keys "RankInfo", "Rank" and "ServerId" must all be present, or the lookup
                // throws; the uint casts unbox, so Rank and ServerId must be stored as uint.
                rankInfo = info.hotfixExtendedDict["RankInfo"] as RankInfo;
                this.rank = (uint)info.hotfixExtendedDict["Rank"];
                this.serverid = (uint)info.hotfixExtendedDict["ServerId"];

                this.notClickLike = info.hotfixExtendedDict.ContainsKey("NotLike");
            }
        }

        public override void OnDestory()
        {


        }

        public override void OnDisable()
        {
            // Mirrors OnEnable so handlers are not doubled across enable cycles; it also cancels a
            // pending reward popup and any info reply still awaited.
            UIEventListener.Get(playerHeadIcon).onClick -= OnPlayerHeadClick;
            if (likeRoot != null)
            {
                RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
                UIEventListener.Get(likeBtn.gameObject).onClick -= OnClickLikeBtn;
                UIEventListener.Get(_anim.gameObject).onClick -= OnClickLikeBtn;
            }

            Tick.RemoveTimeoutInvoke(ShowGetList);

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
            // Robots have no user info; the local player is served from local data and any other
            // player by request.
            if (!ProjectSetting.IsRobot(rankInfo.userId))
            {
                if(rankInfo.userId == UserManager.roleId)
                {
                    OnUserInfoResult(HotUserInfo.NewInfoByMyUser());
                    return;
                }

                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UserManager.OnUserInfoResult += OnUserInfoResult;
                UserManager.RequestUserInfo(rankInfo.userId, false);
            }
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // Replies for other users, or ones that arrive after Init has cleared rankInfo, are
            // ignored, and the subscription stays until a match arrives.
            if (rankInfo != null && obj != null && rankInfo.userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, RankSystemHelper.TypeToFightWayType(rankInfo.type) });
            }
        }

        /// <summary>
        /// Runs after the like animation, and shows the reward list only if the stored like result
        /// belongs to this row's user and rank type.
        /// </summary>
        void ShowGetList()
        {
            if(RankSystemManager.likeGetList != null && rankInfo != null)
            {
                if(rankInfo.userId == RankSystemManager.likeUserId && rankInfo.type == RankSystemManager.likeType)
                {
                    UIManager.ShowModule("ItemGetPanel", new object[] { "", RankSystemManager.likeGetList, (byte)1 });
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
            {
                return;
            }


            SetScore();

            // Each redraw cancels a pending reward popup; OnLikeSuccess schedules a new one after
            // it calls RefreshUI.
            Tick.RemoveTimeoutInvoke(ShowGetList);

            // Rank 0 from Init shows a text in place of a number.
            if (rank == 0)
            {
                rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }
            else
            {
                rankGroup.Init(rank);
            }


            bool isTopInfo;
            // Robot rows use the default border from ProjectDefined and hide both title and honor.
            if (ProjectSetting.IsRobot(rankInfo.userId))
            {
                uint headBorder = ProjectDefined.GetInstance().headBorderId;
                playerHeadIcon.Init(rankInfo.headImgId, headBorder, rankInfo.headPath, (byte)RankTeamShowType.TYPE_NOTSHOW_TEAM);

                UIUtil.HideTitle(_titleShow);
                HotfixUIUtil.HideHonor(_honorShow);
            }
            else
            {
                playerHeadIcon.Init(rankInfo.headImgId, rankInfo.headBorder, rankInfo.headPath,(byte)RankTeamShowType.TYPE_NOTSHOW_TEAM);

                string data;
                // Honor and title ids arrive as strings in passHotData and are converted with
                // ToUInt32.
                rankInfo.passHotData.TryGetValue("HonorId", out data);
                HotfixUIUtil.AddHonor(_honorShow, data.ToUInt32(), false, 2, 1);

                // For type 34 the title comes from the history rank and the champion count, not
                // from a stored TitleId.
                if (rankInfo.type == 34)
                {
                    var rank = HotfixRankUtil.GetTopArenaHistoryRank(rankInfo);
                    var times = HotfixRankUtil.GetTopArenaChampionTimes(rankInfo);

                    UIUtil.AddTitle(_titleShow, RankSystemHelper.GetTitleByTopRank(rank, times), false, 2 ,1);
                }
                else
                {
                    string titleId;
                    rankInfo.passHotData.TryGetValue("TitleId", out titleId);
                    UIUtil.AddTitle(_titleShow, titleId.ToUInt32(), false, 2, 1);
                }
                
            }

            playerName.text = rankInfo.name;
            guildName.text = rankInfo.str1;

            // Top-three status uses rankInfo.rank, not the rank field from Init; e.g. rank 2 shows
            // the like block, while rank 0 or 4 hides it.
            isTopInfo = rankInfo.rank > 0 && rankInfo.rank <= 3;

            if (likeRoot != null)
            {
                _anim.SetActive(false);

                likeRoot.gameObject.SetActive(isTopInfo);

                string likeTimes;
                rankInfo.passHotData.TryGetValue("Likes", out likeTimes);
                if (!string.IsNullOrEmpty(likeTimes))
                {
                    likeNumLabel.text = likeTimes;
                }
                else
                {
                    // A missing or empty "Likes" entry shows 0.
                    likeNumLabel.text = "0";
                }

                likeBtn.gameObject.SetActive(isTopInfo);
                if (isTopInfo)
                {
                    bool isLiked = RankSystemManager.IsLiked(rankInfo.userId, rankInfo.type);
                    likeBtn.Init(isLiked ? LikeIcon.State.Liked : LikeIcon.State.Noraml);

                    if (_redPoint != null)
                    {
                        // The red point shows only while likes remain and this player is not liked
                        // yet.
                        _redPoint.gameObject.SetActive(RankSystemManager.GetLeftLikeTimes() > 0 && !isLiked);
                    }
                }
            }

            if (_desLabel != null)
            {
                // For type 34 the guild line is replaced by the champion count, left empty when
                // the count is 0, and the description shows the first season; for other types the
                // description is hidden.
                if (rankInfo.type == 34)
                {
                    var times = HotfixRankUtil.GetTopArenaChampionTimes(rankInfo);
                    if (times == 0)
                    {
                        guildName.text = string.Empty;
                    }
                    else
                    {
                        guildName.text = string.Format(LangDefined.GetText("累计冠军:{0}"), times);
                    }


                    _desLabel.text = string.Format(LangDefined.GetText("{0}赛季达成"), HotfixRankUtil.GetTopArenaFirstSeason(rankInfo));

                }
                else
                {
                    _desLabel.gameObject.SetActive(false);
                }
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Whether the score shows depends on whether the type has a score name. The icon depends
        /// on the style: 2 shows a camp sprite chosen by the type's camp index, 3 shows the fight
        /// power icon, and any other style shows no icon.
        /// </summary>
        void SetScore()
        {
            string scoreName = RankSystemHelper.TypeToScoreName(rankInfo.type);
            scoreNum.gameObject.SetActive(!string.IsNullOrEmpty(scoreName));

            if (RankSystemHelper.TypeToStyle(rankInfo.type) == 2)
            {
                scoreIcon.gameObject.SetActive(true);
                fightPowerIcon.gameObject.SetActive(false);
                scoreIcon.spriteName = UIAtlasFixedPrefix.CommonIconCamp + RankSystemHelper.CampTypeToIndex(rankInfo.type);
            }
            else if (RankSystemHelper.TypeToStyle(rankInfo.type) == 3)
            {
                fightPowerIcon.gameObject.SetActive(true);
                scoreIcon.gameObject.SetActive(false);
            }
            else
            {
                scoreIcon.gameObject.SetActive(false);
                fightPowerIcon.gameObject.SetActive(false);
            }

            // Types 28 and 34 show a server name in place of the score.
            if(rankInfo.type == 28 || rankInfo.type == 34)
            {
                if(ProjectSetting.IsRobot(rankInfo.userId))
                {
                    // A robot carries no server of its own, so one is picked at random from the
                    // group of this row's serverid; with no group or an empty list, the name of
                    // server 0 is shown.
                    var group = TopArenaDefined.GetInstance().GetServerGroupDefByServer(serverid);
                    uint serverId = 0;
                    if (group != null && group.servers != null && group.servers.Length > 0)
                    {
                        var ran = new System.Random();
                        var index = ran.Next(0, group.servers.Length);
                        serverId = group.servers[index];
                    }
                    scoreNum.text = LoginManager.GetServerName(serverId);
                }
                else
                {
                    scoreNum.text = LoginManager.GetServerName(rankInfo.serverId);
                }
                
            }
            else
            {
                scoreNum.text = rankInfo.score+"";
            }

        }

        /// <summary>
        /// Checks run in order: likes disabled for this list, no likes left, already liked. Each
        /// failure except the first shows a float tip, and the request carries this row's serverid.
        /// </summary>
        void OnClickLikeBtn(GameObject go)
        {
            if(this.notClickLike)
            {
                return;
            }
            if (RankSystemManager.GetLeftLikeTimes() <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("点赞次数不足"), 1);
                return;
            }

            if (RankSystemManager.IsLiked(rankInfo.userId, rankInfo.type))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("不能重复点赞"), 1);
                return;
            }

            RankSystemManager.ReqLike(rankInfo.userId, rankInfo.type, serverid);
        }



        /// <summary>
        /// Every listening row redraws on any like success; only the liked row also swaps its
        /// button for the animation and opens the reward list 0.7 seconds later.
        /// </summary>
        void OnLikeSuccess(uint userid, uint type)
        {

            if (rankInfo != null && rankInfo.userId == userid && type == rankInfo.type)
            {
                // RefreshUI hides the animation, shows the button and cancels ShowGetList, so
                // hiding the button and scheduling the popup must come after it.
                RefreshUI();

                likeBtn.gameObject.SetActive(false);
                _anim.SetActive(true);

                Tick.AddTimeoutInvoke(ShowGetList, 0.7f);
            }
            else
            {
                RefreshUI();
            }
        }
    }
}
