/*
 * Shows one top-three ranking entry with head icon, name, guild label, like count, title and
 * honor, plus a score area whose content depends on the rank type. Awake caches the child widgets,
 * and Init stores the RankInfo and server id and then redraws through RefreshUI. OnEnable and
 * OnDisable attach and detach the click handlers and the shared like-success event. A like click
 * goes to RankSystemManager.ReqLike; when the success event matches this entry, the like button
 * turns into an animation and ShowGetList is scheduled 0.7 s later, while any RefreshUI cancels
 * that pending call. A head click opens UserOtherInfoPanel, at once for the own role or after a
 * user-info request.
 */
using System;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Loader;
using Qingame.Utils;
using Dalnoro.App.User;
using Dalnoro.App.Login;
using Dalnoro.App.Arena;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    /// <summary>
    /// 排行榜子排行榜的Top3的Item  
    /// </summary>
    class RankSystemRankSubTopRankItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Parent of every widget found in Awake; RefreshUI hides it when there is no rankInfo,
        /// which turns the item into an empty slot.
        /// </summary>
        private Transform root;
        /// <summary>
        /// Red dot under the like button; it may be missing, so every use checks it for null.
        /// </summary>
        private Transform _redPoint;

        private PlayerHeadIcon playerHeadIcon;
        private Transform _titleShow;
        private Transform _honorShow;
        private UILabel playerName;
        private UILabel guildName;
        private UILabel likeNumLabel;        // 表示被点赞的次数
        private LikeIcon likeBtn;
        /// <summary>
        /// Like animation object: hidden in Awake, shown after a matching like success, and
        /// clickable through the same handler as the like button.
        /// </summary>
        private GameObject _anim;

        // 击杀boss数目或伤害跑表排行类型时，数值显示
        private UILabel scoreNum;
        // 千人斩 - 阵营归属（显示标志）
        private UISprite scoreIcon;
        //群雄逐鹿排行，战力词缀
        private UISprite fightPowerIcon;
        // 数值左边上方Top标志
        private UISprite _topIcon;
        private UILabel _desLabel;

        /// <summary>
        /// Null means an empty slot; the handlers and SetScore dereference it, so RefreshUI must
        /// bail out before SetScore.
        /// </summary>
        private RankInfo rankInfo;
        /// <summary>
        /// Server id sent with the like request; Init defaults it to 0.
        /// </summary>
        private uint serverid;
        
        /// <summary>
        /// Name, GuildName, LikeNumLabel, ScoreNum and its Icon and FightPowerIcon children are
        /// looked up unconditionally, while TopIcon and DesLabel are optional and stay null when
        /// absent.
        /// </summary>
        public override void Awake()
        {
            root = transform.Find("Root");
            playerName = root.Find("Name").GetComponent<UILabel>();
            guildName = root.Find("GuildName").GetComponent<UILabel>();
            likeNumLabel = root.Find("LikeNumLabel").GetComponent<UILabel>();
            playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(root.Find("PlayerHeadIcon"));
            _titleShow = root.Find("TitleShowExtend");
            _honorShow = root.Find("HonorShowExtend");
            likeBtn = LikeIcon.AttachLikeIcon(root.Find("Like"));
            _anim = root.Find("Anim").gameObject;
            _anim.gameObject.SetActive(false);
            _redPoint = root.Find("Like/RedPoint");

            scoreNum = root.Find("ScoreNum").GetComponent<UILabel>();
            scoreIcon = scoreNum.transform.Find("Icon").GetComponent<UISprite>();
            Transform iconTop = scoreNum.transform.Find("TopIcon");
            if(iconTop != null)
            {
                _topIcon = iconTop.GetComponent<UISprite>();
            }
            fightPowerIcon = scoreNum.transform.Find("FightPowerIcon").GetComponent<UISprite>();

            Transform desLabel = root.Find("DesLabel");
            if (desLabel != null)
                _desLabel = desLabel.GetComponent<UILabel>();
        }
        
        /// <summary>
        /// Needs Awake to have run, because it touches playerHeadIcon before RefreshUI rebuilds
        /// everything from the new info.
        /// </summary>
        public void Init(RankInfo info, uint server = 0)
        {
            playerHeadIcon.clickEnabled = true;
            serverid = server;
            rankInfo = info;
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Mirrors OnEnable and also cancels a pending ShowGetList and any outstanding user-info
        /// subscription, so a hidden item opens no panels later.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(playerHeadIcon).onClick -= OnPlayerHeadClick;
            RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
            UIEventListener.Get(likeBtn.gameObject).onClick -= OnClickLikeBtn;
            UIEventListener.Get(_anim.gameObject).onClick -= OnClickLikeBtn;
            Tick.RemoveTimeoutInvoke(ShowGetList);
            UserManager.OnUserInfoResult -= this.OnUserInfoResult;
        }

        /// <summary>
        /// Head, like button and animation clicks are wired here, so an item that was never enabled
        /// reacts to none of them.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(playerHeadIcon).onClick += OnPlayerHeadClick;
            RankSystemManager.OnLikeSuccess += OnLikeSuccess;
            UIEventListener.Get(likeBtn.gameObject).onClick += OnClickLikeBtn;
            UIEventListener.Get(_anim.gameObject).onClick += OnClickLikeBtn;
        }

        /// <summary>
        /// Checks run in order: remaining like count, then duplicate like. Only then is the request
        /// sent, and its result comes back through OnLikeSuccess.
        /// </summary>
        private void OnClickLikeBtn(GameObject go)
        {
            if (RankSystemManager.GetLeftLikeTimes() <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("点赞次数不足"), 1);
            }
            else
            {
                if (RankSystemManager.IsLiked(rankInfo.userId, (uint)rankInfo.type))
                    UIManager.ShowFloatTips(LangDefined.GetText("不能重复点赞"), 1);
                else
                    RankSystemManager.ReqLike(rankInfo.userId, (uint)rankInfo.type, serverid);
            }
        }

        /// <summary>
        /// Robot entries do nothing. The own role builds its info locally without a request. Other
        /// users are fetched, and the result arrives through OnUserInfoResult.
        /// </summary>
        private void OnPlayerHeadClick(GameObject go)
        {
            if (ProjectSetting.IsRobot(rankInfo.userId))
            {
                // 暂时机器人不显示详细信息
            }
            else
            {
                if (rankInfo.userId == UserManager.roleId)
                {
                    OnUserInfoResult(HotUserInfo.NewInfoByMyUser());
                }
                else
                {
                    // Removing before adding keeps exactly one subscription when the head is
                    // clicked several times before a reply arrives.
                    UserManager.OnUserInfoResult -= this.OnUserInfoResult;
                    UserManager.OnUserInfoResult += this.OnUserInfoResult;
                    UserManager.RequestUserInfo(rankInfo.userId);
                }
            }
        }

        /// <summary>
        /// The event is shared, so replies for other users are ignored and the handler stays
        /// subscribed; it unsubscribes only after the matching reply opens the panel.
        /// </summary>
        private void OnUserInfoResult(UserInfo obj)
        {
            if (null != rankInfo && null != obj
                && rankInfo.userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= this.OnUserInfoResult;
                UIManager.ShowModule("UserOtherInfoPanel", obj, false, RankSystemHelper.TypeToFightWayType((uint)rankInfo.type));
            }
        }

        /// <summary>
        /// Every item refreshes on any like, since the remaining like count changes the red dots.
        /// Only the liked entry then shows the animation, and this must come after RefreshUI, which
        /// hides the animation and cancels ShowGetList.
        /// </summary>
        private void OnLikeSuccess(uint userid, uint type)
        {
            if (rankInfo != null && rankInfo.userId == userid && type == (uint)rankInfo.type)
            {
                RefreshUI();
                likeBtn.gameObject.SetActive(false);
                _anim.SetActive(true);
                Tick.AddTimeoutInvoke(ShowGetList, 0.7f);
            }
            else
                RefreshUI();
        }

        /// <summary>
        /// Opens the reward panel only if the manager's last liked user and type still equal this
        /// entry, so a changed entry shows nothing.
        /// </summary>
        private void ShowGetList()
        {
            if (RankSystemManager.likeGetList != null && rankInfo != null &&
                rankInfo.userId == RankSystemManager.likeUserId && (uint)rankInfo.type == RankSystemManager.likeType)
            {
                UIManager.ShowModule("ItemGetPanel", "", RankSystemManager.likeGetList, (byte)GameViewShowType.ShowCloseBtn);
            }
        }

        public void RefreshUI()
        {
            if (null == rankInfo)
            {
                root.gameObject.SetActive(false);
                return;
            }
            root.gameObject.SetActive(true);

            // 积分或者伤害显示
            SetScore();
            // Cancels a reward popup still pending from an earlier like, so a redraw always resets
            // to the plain like button.
            Tick.RemoveTimeoutInvoke(ShowGetList);
            _anim.SetActive(false);

            likeBtn.gameObject.SetActive(true);
            // Robots get the default head border and no title or honor.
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
                string honorHotIdStr;
                rankInfo.passHotData.TryGetValue("HonorId", out honorHotIdStr);
                HotfixUIUtil.AddHonor(_honorShow, honorHotIdStr.ToUInt32());

                // 新组队竞技场直接显示称号，其他显示用户信息中的称号
                if ((uint)rankInfo.type == (uint)FriendTeamRankType.NewTeamArena)
                {
                    // For the new team arena the title comes from the best historical rank and the
                    // champion count instead of the stored TitleId.
                    byte topArenaHistoryRank = HotfixRankUtil.GetTopArenaHistoryRank(rankInfo);
                    uint topArenaChampionTimes = HotfixRankUtil.GetTopArenaChampionTimes(rankInfo);
                    UIUtil.AddTitle(_titleShow, RankSystemHelper.GetTitleByTopRank(topArenaHistoryRank, topArenaChampionTimes));
                }
                else
                {
                    string titleHotIdStr;
                    rankInfo.passHotData.TryGetValue("TitleId", out titleHotIdStr);
                    UIUtil.AddTitle(_titleShow, titleHotIdStr.ToUInt32());
                }
            }
            playerName.text = rankInfo.name;
            guildName.text = rankInfo.str1;
            string likes;
            // A missing or empty Likes value shows "0".
            if (rankInfo.passHotData.TryGetValue("Likes", out likes)
                && !string.IsNullOrEmpty(likes))
                likeNumLabel.text = likes;
            else 
                likeNumLabel.text = "0";

            // The like button is shown only for ranks 1 to 3, so a rank of 4 hides it and skips
            // the red-dot logic.
            bool valid = rankInfo.rank <= 3;
            likeBtn.gameObject.SetActive(valid);
            if (valid)
            {
                var liked = RankSystemManager.IsLiked(rankInfo.userId,(uint)rankInfo.type);
                likeBtn.Init(liked ? LikeIcon.State.Liked : LikeIcon.State.Noraml);
                // The red dot shows when likes remain and this entry is not yet liked.
                if(_redPoint != null)
                    _redPoint.gameObject.SetActive(RankSystemManager.GetLeftLikeTimes()>0 && !liked);
            }

        }

        public override void Start()
        {
        }

        /// <summary>
        /// The score label is shown only when the type has a score name. Camp styles set the sprite
        /// to the camp prefix plus the camp index, and fight-power styles show the fight-power icon
        /// instead.
        /// </summary>
        private void SetScore()
        {
            string scoreName = RankSystemHelper.TypeToScoreName((uint)rankInfo.type);
            scoreNum.gameObject.SetActive(!string.IsNullOrEmpty(scoreName));

            if (RankSystemHelper.TypeToStyle((uint)rankInfo.type) == (uint)RankItemIconType.IconCamp)
            {
                scoreIcon.gameObject.SetActive(true);
                fightPowerIcon.gameObject.SetActive(false);
                scoreIcon.spriteName = UIAtlasFixedPrefix.CommonIconCamp + RankSystemHelper.CampTypeToIndex((uint)rankInfo.type);
            }
            else if (RankSystemHelper.TypeToStyle((uint)rankInfo.type) == (uint)RankItemIconType.IconFightPower)
            {
                scoreIcon.gameObject.SetActive(false);
                fightPowerIcon.gameObject.SetActive(true);
            }
            else
            {
                scoreIcon.gameObject.SetActive(false);
                fightPowerIcon.gameObject.SetActive(false);
            }

            // Both optional widgets are reset first so that only the NewTeamArena branch turns
            // them back on.
            if (_topIcon != null)
                _topIcon.gameObject.SetActive(false);
            if(_desLabel != null)
                _desLabel.gameObject.SetActive(false);

            // TopArena shows a server name instead of a number.
            if ((uint)rankInfo.type == (uint)FriendTeamRankType.TopArena)
            {
                if (ProjectSetting.IsRobot(rankInfo.userId))
                {
                    // A robot gets a random server from the group of the current user's server. It
                    // falls back to id 0 when the group is missing or empty, and it is rolled
                    // again on every refresh.
                    TopArenaServerGroupDefinition serverGroupDef = TopArenaDefined.GetInstance().GetServerGroupDefByServer(UserManager.serverId);
                    uint robotServerId = 0;
                    if (serverGroupDef != null && serverGroupDef.servers != null && serverGroupDef.servers.Length > 0)
                    {
                        System.Random rand = new System.Random();
                        int index = rand.Next(0, serverGroupDef.servers.Length);
                        robotServerId = serverGroupDef.servers[index];
                    }
                    scoreNum.text = LoginManager.GetServerName(robotServerId);
                }
                else
                {
                    scoreNum.text = LoginManager.GetServerName((uint)rankInfo.serverId);
                }
            }
            else if((uint)rankInfo.type == (uint)FriendTeamRankType.NewTeamArena)
            {
                // NewTeamArena shows the first season reached and the total championship count.
                if(_topIcon != null)
                    _topIcon.gameObject.SetActive(true);
                if (_desLabel != null) {
                    _desLabel.gameObject.SetActive(true);
                    _desLabel.text = string.Format(LangDefined.GetText("{0}赛季达成"), HotfixRankUtil.GetTopArenaFirstSeason(rankInfo));
                }
                scoreNum.text = string.Format(LangDefined.GetText("累计冠军:{0}"), HotfixRankUtil.GetTopArenaChampionTimes(rankInfo));
            }
            else
            {
                // Every other type shows the raw numeric score.
                scoreNum.text = rankInfo.score.ToString();
            }
        }
    }
}
