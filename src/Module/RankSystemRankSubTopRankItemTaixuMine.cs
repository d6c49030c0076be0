/*
 * Drives one entry in a list of top-ranked players. Awake caches child widgets from the prefab
 * hierarchy, and Init stores a RankInfo and a server id and then calls RefreshUI, which fills the
 * head icon, title, honor, name, like count and score. OnEnable and OnDisable pair the click and
 * RankSystemManager.OnLikeSuccess subscriptions, so the item reacts only while it is active. A
 * like click is checked against the remaining like times and any earlier like before
 * RankSystemManager.ReqLike is sent. The success event refreshes the item and, for this entry,
 * plays an animation and opens the reward list after a delay.
 */
using System;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class RankSystemRankSubTopRankItemTaixuMine : IGameHotFixItemInterface
    {

        Transform root;

        Transform _redPoint;

        PlayerHeadIcon playerHeadIcon;

        Transform _titleShow;

        Transform _honorShow;

        UILabel playerName;

        UILabel guildName;

        UILabel likeNumLabel;

        LikeIcon likeBtn;

        GameObject _anim;

        UILabel scoreNum;

        UISprite scoreIcon;

        UISprite fightPowerIcon;

        UISprite _topIcon;

        UILabel _desLabel;

        GameObject DetailBtn;

        /// <summary>
        /// Invoked with this item from OnClickDetailBtn, and only when rankInfo is set.
        /// </summary>
        public Action<RankSystemRankSubTopRankItemTaixuMine> clickDetailCallback;

        /// <summary>
        /// Entry being shown. When it is null, RefreshUI hides root, and every event handler
        /// compares its userId and type against the incoming values.
        /// </summary>
        public RankInfo rankInfo;

        /// <summary>
        /// Server id passed to Init and forwarded to ReqLike; it defaults to 0.
        /// </summary>
        uint serverid;

        public override void Awake()
        {


            root = transform.Find("Root");
            playerName = root.Find("Name").GetComponent<UILabel>();
            likeNumLabel = root.Find("LikeNumLabel").GetComponent<UILabel>();

            playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(root.Find("PlayerHeadIcon"));
            _titleShow = root.Find("TitleShowExtend");
            _honorShow= root.Find("HonorShowExtend");
            likeBtn = LikeIcon.AttachLikeIcon(root.Find("Like"));
            _anim = root.Find("Anim").gameObject;
            // The like animation starts hidden. OnLikeSuccess turns it on and RefreshUI turns it
            // off again.
            _anim.gameObject.SetActive(false);
            _redPoint = root.Find("Like/RedPoint");
            scoreNum = root.Find("ScoreNum").GetComponent<UILabel>();
            scoreIcon = scoreNum.transform.Find("Icon").GetComponent<UISprite>();
            // TopIcon and DesLabel are optional in the prefab. Their fields stay null when the
            // child is absent, and every later use checks for that.
            var topIconTran = scoreNum.transform.Find("TopIcon");
            if (topIconTran != null)
            {
                _topIcon = topIconTran.GetComponent<UISprite>();
            }
            fightPowerIcon = scoreNum.transform.Find("FightPowerIcon").GetComponent<UISprite>();

            var desLabelTran = root.Find("DesLabel");
            if (desLabelTran != null)
            {
                _desLabel = desLabelTran.GetComponent<UILabel>();
            }

            DetailBtn = transform.Find("detailBtn").gameObject;
        }

        public void Init(RankInfo info, uint server = 0)
        {
            // Head clicks are re-enabled on each Init; the click handler itself skips robots.
            playerHeadIcon.clickEnabled = true;
            serverid = server;
            rankInfo = info;
            RefreshUI();                            

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(playerHeadIcon).onClick -= OnPlayerHeadClick;
            RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
            UIEventListener.Get(likeBtn.gameObject).onClick -= OnClickLikeBtn;
            UIEventListener.Get(_anim.gameObject).onClick -= OnClickLikeBtn;
            UIEventListener.Get(DetailBtn).onClick -= OnClickDetailBtn;
            // Cancels a pending delayed reward popup and drops a user-info subscription that may
            // still be waiting for a reply, so neither fires on a hidden item.
            Qingame.Utils.Tick.RemoveTimeoutInvoke(ShowGetList);
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(playerHeadIcon).onClick += OnPlayerHeadClick;
            RankSystemManager.OnLikeSuccess += OnLikeSuccess;
            UIEventListener.Get(likeBtn.gameObject).onClick += OnClickLikeBtn;
            UIEventListener.Get(_anim.gameObject).onClick += OnClickLikeBtn;
            UIEventListener.Get(DetailBtn).onClick += OnClickDetailBtn;
        }


        void OnClickLikeBtn(GameObject go)
        {
            // Both checks run locally before any request. An exhausted count or a repeat like
            // shows a float tip and sends nothing.
            if (RankSystemManager.GetLeftLikeTimes() <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("点赞次数不足"), 1f);
                return;
            }

            var isLike = RankSystemManager.IsLiked(rankInfo.userId, (uint)rankInfo.type);
            if (isLike)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("不能重复点赞"), 1f);
                return;
            }
            // The result comes back through RankSystemManager.OnLikeSuccess and is handled by
            // OnLikeSuccess.
            RankSystemManager.ReqLike(rankInfo.userId, (uint)rankInfo.type, serverid);
        }

        void OnPlayerHeadClick(GameObject go)
        {
            // Robot entries have no player panel to open.
            if (ProjectSetting.IsRobot(rankInfo.userId))
            {
                return;
            }
            // The player's own entry is built locally from the current user, which skips the
            // server request.
            if (rankInfo.userId == UserManager.roleId)
            {
                OnUserInfoResult(HotUserInfo.NewInfoByMyUser());
                return;
            }
            // Removing the handler before adding it keeps a single subscription, even if the head
            // is clicked several times before a reply arrives.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            UserManager.OnUserInfoResult += OnUserInfoResult;
            UserManager.RequestUserInfo(rankInfo.userId, false, null);
        }


        private void OnUserInfoResult(UserInfo obj)
        {
            // The event is shared by every requester, so only a reply for this entry's user is
            // handled, and the subscription is dropped on the first match. The panel receives the
            // info, false, and a fight-way type derived from the rank type.
            if (rankInfo != null && obj != null && rankInfo.userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UIManager.ShowModule("UserOtherInfoPanel", new object[]{obj,false, RankSystemHelper.TypeToFightWayType((uint)rankInfo.type)});
            }
        }

        void OnLikeSuccess(uint userid,uint type)
        {
            // Every like success refreshes the item because shown counts and remaining likes can
            // change. Only a like for this exact user and rank type plays the animation.
            if (rankInfo != null && rankInfo.userId == userid && type == (uint)rankInfo.type)
            {
                // RefreshUI has to run first. It cancels any pending ShowGetList, hides the
                // animation and re-shows the like button, so running it later would undo the next
                // three lines.
                RefreshUI();
                likeBtn.gameObject.SetActive(false);
                _anim.SetActive(true);
                // After 0.7 seconds, ShowGetList opens the reward list unless RefreshUI or
                // OnDisable cancels it first.
                Qingame.Utils.Tick.AddTimeoutInvoke(ShowGetList, 0.7f);
            }
            else
            {
                RefreshUI();
            }
        }

        void ShowGetList()
        {
            // Checks again that the manager's last like still matches this entry, since the entry
            // can change during the delay.
            if (RankSystemManager.likeGetList != null && rankInfo!=null &&
                    rankInfo.userId == RankSystemManager.likeUserId && (uint)rankInfo.type == RankSystemManager.likeType)
            {
                UIManager.ShowModule("ItemGetPanel", new object[] { string.Empty, RankSystemManager.likeGetList, (byte)1});
            }
        }

        public void RefreshUI()
        {
            if (rankInfo == null)
            {
                root.gameObject.SetActive(false);
                return;
            }
            else
            {
                root.gameObject.SetActive(true);
            }

            

            SetScore();

            // Resets the like feedback by cancelling a pending reward popup and hiding the
            // animation.
            Qingame.Utils.Tick.RemoveTimeoutInvoke(ShowGetList);
            _anim.SetActive(false);
            likeBtn.gameObject.SetActive(true);

            // Robots use the global default head border and show no title or honor. Real players
            // take the border, honor and title from the entry.
            if (ProjectSetting.IsRobot(rankInfo.userId))
            {
                var headborder = ProjectDefined.GetInstance().headBorderId;
                playerHeadIcon.Init(rankInfo.headImgId, headborder, rankInfo.headPath);
                UIUtil.HideTitle(_titleShow);
                HotfixUIUtil.HideHonor(_honorShow);
            }
            else
            {
                playerHeadIcon.Init(rankInfo.headImgId, rankInfo.headBorder, rankInfo.headPath);
                string honorId = null;
                // The honor and title ids are read as strings from passHotData and converted with
                // ToUInt32.
                rankInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32(), false, 2, 1);
                // Type 34 derives its title from the history rank and the champion count through
                // RankSystemHelper.GetTitleByTopRank. Every other type uses the stored TitleId.
                if ((uint)rankInfo.type == 34)
                {
                    var rank = HotfixRankUtil.GetTopArenaHistoryRank(rankInfo);
                    var championTimes = HotfixRankUtil.GetTopArenaChampionTimes(rankInfo);
                    UIUtil.AddTitle(_titleShow, RankSystemHelper.GetTitleByTopRank(rank, championTimes), false, 2);
                }
                else
                {
                    string titleIdStr = null;
                    rankInfo.passHotData.TryGetValue("TitleId", out titleIdStr);
                    UIUtil.AddTitle(_titleShow, titleIdStr.ToUInt32(), false, 2);
                }
            }



            playerName.text = rankInfo.name;

            string likenum;
            // A missing or empty Likes value is shown as 0.
            if(rankInfo.passHotData.TryGetValue("Likes", out likenum) && !string.IsNullOrEmpty(likenum))
            {
                likeNumLabel.text = likenum;
            }
            else
            {
                likeNumLabel.text = "0";
            }

            // Only entries with rank 3 or lower can be liked, and this overrides the active state
            // set above. For example, rank 4 hides the like button.
            bool enableLike =  rankInfo.rank <= 3;
            likeBtn.gameObject.SetActive(enableLike);
            if (enableLike)
            {
                var islike = RankSystemManager.IsLiked(rankInfo.userId, (uint)rankInfo.type);
                likeBtn.Init(islike ? LikeIcon.State.Liked : LikeIcon.State.Noraml);

                if (_redPoint != null)
                {
                    // The red point shows only when likes remain and this entry has not been liked
                    // yet.
                    _redPoint.gameObject.SetActive(RankSystemManager.GetLeftLikeTimes() > 0 && !islike);
                }
            }

        }



        public override void Start()
        {

        }




        void SetScore()
        {
            string scoreName = RankSystemHelper.TypeToScoreName((uint)rankInfo.type);
            // The score row is hidden when the type has no score name, but its text is still
            // written below.
            scoreNum.gameObject.SetActive(!string.IsNullOrEmpty(scoreName));

            // Style 2 shows a camp icon whose sprite name is the fixed prefix plus the camp index.
            // Style 3 shows the fight power icon, and any other style shows neither.
            if (RankSystemHelper.TypeToStyle((uint)rankInfo.type) == 2)
            {
                scoreIcon.gameObject.SetActive(true);
                fightPowerIcon.gameObject.SetActive(false);
                scoreIcon.spriteName =UIAtlasFixedPrefix.CommonIconCamp+ RankSystemHelper.CampTypeToIndex((uint)rankInfo.type).ToString();
            }
            else if (RankSystemHelper.TypeToStyle((uint)rankInfo.type) == 3)
            {
                scoreIcon.gameObject.SetActive(false);
                fightPowerIcon.gameObject.SetActive(true);
            }
            else
            {
                scoreIcon.gameObject.SetActive(false);
                fightPowerIcon.gameObject.SetActive(false);
            }

            // The optional TopIcon and DesLabel are hidden by default, and only type 34 turns them
            // on.
            if (_topIcon != null)
            {
                _topIcon.gameObject.SetActive(false);
            }
            if (_desLabel != null)
            {
                _desLabel.gameObject.SetActive(false);
            }

            // Type 28 shows a server name instead of a score. For a robot, it picks a random
            // server from the player's own server group on each call, so the name can change
            // between refreshes. When the group has no servers, it uses index 0.
            if ((uint)rankInfo.type == 28)
            {
                if (ProjectSetting.IsRobot(rankInfo.userId))
                {
                    var def = TopArenaDefined.GetInstance().GetServerGroupDefByServer(UserManager.serverId);
                    uint index = 0;
                    if (def != null && def.servers != null && def.servers.Length > 0)
                    {
                        var rand = new System.Random();
                        var randIdx = rand.Next(0, def.servers.Length);
                        index = def.servers[randIdx];
                    }
                    scoreNum.text = LoginManager.GetServerName(index);
                }
                else
                {
                    scoreNum.text = LoginManager.GetServerName((uint)rankInfo.serverId);
                }
            }
            else if ((uint)rankInfo.type == 34)
            {
                // Type 34 shows the first season reached and the accumulated champion count in
                // place of a score.
                if (_topIcon != null)
                {
                    _topIcon.gameObject.SetActive(true);
                }
                if (_desLabel != null)
                {
                    _desLabel.gameObject.SetActive(true);
                    _desLabel.text = string.Format(LangDefined.GetText("{0}赛季达成"), HotfixRankUtil.GetTopArenaFirstSeason(rankInfo));
                }
                scoreNum.text = string.Format(LangDefined.GetText("累计冠军:{0}"), HotfixRankUtil.GetTopArenaChampionTimes(rankInfo));
            }
            else
            {
                // All other types show the raw score.
                scoreNum.text = rankInfo.score.ToString();
            }
        }

        void OnClickDetailBtn(GameObject go)
        {
            if (rankInfo != null)
            {
                clickDetailCallback?.Invoke(this);
            }
        }
    }
}
