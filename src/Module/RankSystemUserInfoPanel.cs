/*
 * Shows a player's profile card and one lineup per fight mode for that player. Init accepts either
 * a RankInfo or an object array of user id and fight mode, resets the card, sizes the lineup area
 * with RefreshLinrup, and requests the user info (when it is not cached) and the defence lineups
 * from the server. The replies arrive through events hooked in OnEnable: a user info reply
 * refreshes the card through RefreshInfo, and a defence info reply fills formationList by
 * position. RefreshInfo prefers the rank entry's fields over the user info, while the guild name
 * comes only from the user info.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using Dalnoro.App.Rank;
using Dalnoro.App.Friends;
using Dalnoro.App.Net;
using Dalnoro.App.Util;
using Dalnoro.App.Fight;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class RankSystemUserInfoPanel : Hotfix.IGameHotFixPanelInterface
    {
        UIWidget top;
        UIWidget bottom;

        /// <summary>
        /// The background height from the prefab, used as the height for a single lineup;
        /// RefreshLinrup adds one grid cell per extra lineup.
        /// </summary>
        int _bgHeight;

        UIWidget _bg;

        PlayerHeadIcon playerHeadIcon;
        UILabel playerName;
        UILabel idLabel;
        UILabel guildLabel;
        UILabel likedNum;
        GameObject addFriendBtn;
        Transform titleShowExtend;
        Transform _honorShow;

        /// <summary>
        /// One entry per Item child of the grid, in child order; entry i shows fight mode i.
        /// </summary>
        List<RankSystemUserInfoItem> formationList = new List<RankSystemUserInfoItem>();

        UIGrid _grid;

        RankInfo rankInfo;

        /// <summary>
        /// Fight modes in request order; the defence reply is matched to this list by index and by
        /// length.
        /// </summary>
        int[] fightWayTypeList = null;

        /// <summary>
        /// The target user for both entry paths; the reply handlers drop events for any other id.
        /// </summary>
        uint userid;
        UserInfo userInfo;

        public override void Awake()
        {
            top = transform.Find("Top").GetComponent<UIWidget>();
            bottom = transform.Find("Bottom").GetComponent<UIWidget>();
            _bg = transform.Find("Bg").GetComponent<UIWidget>();
            _bgHeight = _bg.height;

            playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(top.transform.Find("PlayerHeadIcon"));
            playerHeadIcon.SetSize(100, 100);

            playerName = top.transform.Find("NameLabel").GetComponent<UILabel>();
            idLabel = top.transform.Find("IDLabel/Label").GetComponent<UILabel>();
            guildLabel = top.transform.Find("GuildNameLabel/Label").GetComponent<UILabel>();
            likedNum = top.transform.Find("Liked/Label").GetComponent<UILabel>();
            addFriendBtn = top.transform.Find("AddFirendsButton").gameObject;

            _honorShow = top.transform.Find("HonorShowExtend");
            titleShowExtend = top.transform.Find("TitleShowExtend");

            _grid = bottom.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                // Each child gets a HotfixItem wrapping a RankSystemUserInfoItem; children must be
                // named Item0 up to Item(childCount-1).
                HotfixItem item = _grid.transform.Find("Item" + i).AddComponent<HotfixItem>().InitWithHotfixName("RankSystemUserInfoItem");
                RankSystemUserInfoItem itemPanel = item.panel as RankSystemUserInfoItem;
                formationList.Add(itemPanel);
            }

            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // All per-open state is cleared first, so values from a previous open cannot carry
            // over when obj matches neither path.
            fightWayTypeList = null;
            userid = 0;
            userInfo = null;

            rankInfo = null;

            SetDefault();

            RankInfo rank = obj as RankInfo;
            if (rank != null)
            {
                rankInfo = rank;
                userid = rank.userId;
                // The rank type decides which fight modes are shown and requested.
                fightWayTypeList = RankSystemHelper.TypeToFightWayType((uint)rankInfo.type);

                userInfo = UserManager.GetUserInfo(rank.userId);

                RefreshLinrup();
                // This error code is added to the socket's ignore list for the request and is
                // removed when either defence reply event arrives.
                SocketConnection.AddIgnoreError(1702);
                HotFormationHandler.RequestOpponentDefenseInfMulti(rankInfo.userId, string.Empty, fightWayTypeList);

                if (userInfo == null)
                {
                    UserManager.RequestUserInfo(rankInfo.userId, false);
                }

                // Called even without user info because rankInfo alone fills the card; the guild
                // name follows once the user info reply arrives.
                RefreshInfo();
            }
            else
            {
                object[] parm = obj as object[];
                if (parm != null)
                {
                    // The array must hold a boxed uint followed by a boxed int; unboxing either
                    // one to another type throws InvalidCastException.
                    userid = (uint)parm[0];
                    fightWayTypeList = new int[] { (int)parm[1] };

                    // The lineup items are set up with their placeholders before the request goes
                    // out.
                    RefreshLinrup();

                    userInfo = UserManager.GetUserInfo(userid);
                    if (userInfo != null)
                    {
                        // Without cached info, the card keeps its SetDefault values until
                        // UserManager_OnUserInfoResult fills it.
                        RefreshInfo();
                    }
                    else
                    {
                        UserManager.RequestUserInfo(userid, false);
                    }

                    HotFormationHandler.RequestOpponentDefenseInfMulti(userid, string.Empty, fightWayTypeList);
                }
            }
        }

        private void RefreshInfo()
        {
            // With neither source present, the card keeps its defaults.
            if (rankInfo == null && userInfo == null)
            {
                return;
            }

            uint titleId = 0;
            uint honorId = 0;
            string name = string.Empty;
            uint userId = 0;
            uint headImgId = 0;
            uint headBorder = 0;
            int likedNum = 0;

            // rankInfo wins when both sources exist, so the user info's name and head are used
            // only on the user-id entry path.
            if (rankInfo != null)
            {
                string titleStr;
                // A missing TitleId key keeps titleId at 0, which hides the title.
                if (rankInfo.passHotData.TryGetValue("TitleId", out titleStr))
                {
                    titleId = titleStr.ToUInt32();
                }

                string honorStr;
                rankInfo.passHotData.TryGetValue("HonorId", out honorStr);
                honorId = honorStr.ToUInt32();

                name = rankInfo.name;
                userId = rankInfo.userId;
                headImgId = rankInfo.headImgId;
                headBorder = rankInfo.headBorder;

                string likedCountStr;
                // Likes is parsed only when it is present and non-empty; otherwise the count shows
                // 0.
                if (rankInfo.passHotData.TryGetValue("Likes", out likedCountStr) && !string.IsNullOrEmpty(likedCountStr))
                {
                    likedNum = likedCountStr.ToInt32();
                }
            }
            else if (userInfo != null)
            {
                string titleStr;
                if (userInfo.passHotData.TryGetValue("TitleId", out titleStr))
                {
                    titleId = titleStr.ToUInt32();
                }

                string honorStr;
                userInfo.passHotData.TryGetValue("HonorId", out honorStr);
                honorId = honorStr.ToUInt32();

                name = userInfo.nickName;
                userId = userInfo.userId;
                headImgId = userInfo.headId;
                headBorder = userInfo.headBorderId;

                string likedCountStr;
                if (userInfo.passHotData.TryGetValue("Likes", out likedCountStr) && !string.IsNullOrEmpty(likedCountStr))
                {
                    likedNum = likedCountStr.ToInt32();
                }
            }

            if (titleId > 0)
            {
                UIUtil.AddTitle(titleShowExtend, titleId);
            }
            else
            {
                UIUtil.HideTitle(titleShowExtend);
            }

            HotfixUIUtil.AddHonor(_honorShow, honorId);

            playerName.text = name;
            idLabel.text = userId.ToString();
            playerHeadIcon.Init(headImgId, headBorder);
            this.likedNum.text = likedNum.ToString();

            // The button shows only for a known user who is neither the local role nor already a
            // friend; for example, a userId of 0 hides it.
            bool addFriendBtnIsActive = (userId > 0 && userId != UserManager.roleId && !FriendsManager.IsExist(userId));
            addFriendBtn.gameObject.SetActive(addFriendBtnIsActive);

            RefreshGuildInfo();
        }

        private void RefreshGuildInfo()
        {
            string guildName = string.Empty;
            if (userInfo != null)
            {
                guildName = userInfo.guildName;
            }
            // An empty or missing guild name shows the localized placeholder text instead.
            guildLabel.text = string.IsNullOrEmpty(guildName) ? LangDefined.GetText("无") : guildName;
        }

        private void SetDefault()
        {
            // Blanks the card and clears every lineup item before new data is requested.
            playerName.text = string.Empty;
            idLabel.text = string.Empty;
            guildLabel.text = string.Empty;
            playerHeadIcon.Clear();
            likedNum.text = "0";
            addFriendBtn.gameObject.SetActive(false);

            for (int i = 0; i < formationList.Count; i++)
            {
                formationList[i].Clear();
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Every subscription made in OnEnable is removed here, so a disabled panel stops
            // reacting to replies.
            UIEventListener.Get(addFriendBtn).onClick -= OnClickAddFriend;
            HotFormationHandler.OnArrDefenceInfoBack -= FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError -= FormationHandler_OnPvpDefenceInfoBackError;
            UserManager.OnUserInfoResult -= UserManager_OnUserInfoResult;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(addFriendBtn).onClick += OnClickAddFriend;
            FightManager.formationHandler.OnPvpDefenceInfoBackError += FormationHandler_OnPvpDefenceInfoBackError;
            HotFormationHandler.OnArrDefenceInfoBack += FormationHandler_OnDefenceInfoBack;
            UserManager.OnUserInfoResult += UserManager_OnUserInfoResult;
        }

        private void UserManager_OnUserInfoResult(UserInfo info)
        {
            // Replies for any other user id are ignored.
            if (info != null && info.userId == this.userid)
            {
                this.userInfo = info;
                RefreshInfo();
            }
        }

        private void FormationHandler_OnPvpDefenceInfoBackError(uint userId)
        {
            SocketConnection.RemoveIgnoreError(1702);
        }

        private void FormationHandler_OnDefenceInfoBack(uint userid, List<ArenaDefenceInfo> infos)
        {
            SocketConnection.RemoveIgnoreError(1702);
            // The reply is used only when it is for this user and holds one entry per requested
            // mode. For two modes, a two-entry reply fills items 0 and 1, while a one-entry reply
            // is dropped as a whole.
            if (userid == this.userid && infos != null && fightWayTypeList != null && infos.Count == fightWayTypeList.Length)
            {
                for (int i = 0; i < fightWayTypeList.Length; i++)
                {
                    // Modes beyond the number of items are skipped.
                    if (i < formationList.Count)
                    {
                        formationList[i].GetFriendFightHeroInfoSuccess(infos[i]);
                    }
                }
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Acts for either entry path, using the user id stored by Init.
        /// </summary>
        private void OnClickAddFriend(GameObject go)
        {
            // userid stays 0 when Init received neither a RankInfo nor an array, and in that case
            // the click does nothing.
            if (userid > 0)
            {
                // Repeats the button's visibility checks at click time and tells the player which
                // check failed.
                if (userid == UserManager.roleId)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不能添加自己为好友"));
                }
                else if (FriendsManager.IsExist(userid))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已是好友"));
                }
                else
                {
                    FriendsManager.ReqAddFriends(userid);
                }
            }
        }

        private void RefreshLinrup()
        {
            // With no modes, one friend PVP lineup is shown; because the field itself is replaced,
            // the later reply check expects a length of 1.
            if (fightWayTypeList == null || fightWayTypeList.Length == 0)
            {
                fightWayTypeList = new int[] { (int)FightWayType.PVP_FRIEND };
            }

            for (int i = 0; i < fightWayTypeList.Length; i++)
            {
                if (i < formationList.Count)
                {
                    formationList[i].gameObject.SetActive(true);
                    formationList[i].Init(fightWayTypeList[i]);
                }
            }
            for (int i = fightWayTypeList.Length; i < formationList.Count; i++)
            {
                formationList[i].gameObject.SetActive(false);
            }

            // Example: 3 modes, a cellHeight of 150 and a base height of 400 give 2 * 150 + 400 =
            // 700.
            _bg.height = (int)((fightWayTypeList.Length - 1) * _grid.cellHeight + _bgHeight);//避免策划填表显示阵容数量与配置的阵容数量不一致导致的错误
            // The anchors are reset after the height change so both parts are recomputed against
            // the new layout.
            top.ResetAndUpdateAnchors();
            bottom.ResetAndUpdateAnchors();
        }
    }
}
