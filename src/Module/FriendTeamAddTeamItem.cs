/*
 * One row of the team application list. Init unpacks the FriendAddTeamInfo stored under "info".
 * RefreshUI shows the team name, the member count out of 3 and one head icon per member. The join
 * button sends an application unless one was already sent or the team is full. Clicking one of the
 * first two member icons requests that user's info, and the other-user panel opens when the
 * matching reply comes back. Head icons are made only when needed, reused on later refreshes, and
 * hidden when there are more icons than members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class FriendTeamAddTeamItem : IGameHotFixLoopItemInterface
    {
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private FriendAddTeamInfo _info;
        private UILabel _teamNameLabel;
        private UILabel _numberLabel;
        private UIGrid _grid;
        private GameObject _joinButton;

        private List<PlayerHeadIcon> _iconList = new List<PlayerHeadIcon>();

        public override void Awake()
        {
            var tf = gameObject.transform;
            _teamNameLabel = tf.Find("TeamNameLabel").GetComponent<UILabel>();
            _numberLabel = tf.Find("NumberLabel").GetComponent<UILabel>();
            _grid = tf.Find("Grid").GetComponent<UIGrid>();
            _joinButton = tf.Find("JoinButton").gameObject;
        }
        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _info = null;
            // Any other object, or a missing key, leaves _info null, and then RefreshUI, join and
            // icon clicks do nothing.
            if (_baseInfo != null && _baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out System.Object o))
            {
                _info = o as FriendAddTeamInfo;
            }
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_joinButton).onClick -= OnJoinClick;
            for (int i = 0; i < _iconList.Count; i++)
            {
                UIEventListener.Get(_iconList[i].gameObject).onClick -= OnPlayerClick;
            }
            FriendTeamManager.OnApplyTeamBack -= OnApplyTeamBack;
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            // Removing the user info handler and resetting _userId means a reply that arrives late
            // will not open a panel from a disabled row.
            _userId = 0;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_joinButton).onClick += OnJoinClick;
            for (int i = 0; i < _iconList.Count; i++)
            {
                UIEventListener.Get(_iconList[i].gameObject).onClick += OnPlayerClick;
            }
            FriendTeamManager.OnApplyTeamBack += OnApplyTeamBack;
        }
        private void OnApplyTeamBack(uint id)
        {
            // Apply replies go to every row; only the row whose team id matches redraws.
            if (_info != null && _info.id == id)
            {
                RefreshUI();
            }
        }

        private void OnJoinClick(GameObject go)
        {
            if (_info != null)
            {
                // The checks run in order: already applied, then full; only if both pass is the
                // request sent.
                if (_info.isApplay)
                {
                    Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("申请已发送"));
                    return;
                }
                if (_info.isFull)
                {
                    Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("队伍人数已满无法申请"));
                    return;
                }
                FriendTeamManager.ReqApplyTeam(_info);
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        public override void RefreshUI()
        {
            if (_info != null)
            {
                _teamNameLabel.text = _info.Name;
                // The capacity is fixed at 3, so num 2 shows as "2/3".
                _numberLabel.text = _info.num.ToString() + "/" + 3.ToString();

                List<FriendTeamMemberInfo> members = _info.GetMembers();
                for (int i = 0; i < members.Count; i++)
                {
                    PlayerHeadIcon icon = null;
                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A new icon is created under the grid when there are more members than
                        // icons. Its click handler is removed and added again, so it is attached
                        // exactly once even though OnEnable only covers icons that already
                        // existed.
                        icon = AssetManager.AddUIComponent<PlayerHeadIcon>(_grid.gameObject);
                        _iconList.Add(icon);
                        icon.isTrigger = true;
                        UIEventListener.Get(icon.gameObject).onClick -= OnPlayerClick;
                        UIEventListener.Get(icon.gameObject).onClick += OnPlayerClick;
                    }
                    FriendTeamMemberInfo friend = members[i];
                    icon.Init(friend.HeadImgId, friend.HeadBorder, string.Empty, 1);
                    icon.levelLabel = friend.Level.ToString();
                }
                // Leftover icons are hidden; for example, with 3 icons and 1 member, icons 1 and 2
                // are hidden before the grid is repositioned.
                for (int i = members.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
                _grid.Reposition();
            }
        }
        /// <summary>
        /// 点击头像
        /// </summary>
        /// <param name="go"></param>
        private void OnPlayerClick(GameObject go)
        {
            if (_info != null)
            {
                // Removing the handler before adding it again keeps a single subscription when an
                // icon is clicked repeatedly.
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                if (_info != null)
                {
                    PlayerHeadIcon icon = go.GetComponent<PlayerHeadIcon>();
                    int index = _iconList.IndexOf(icon);
                    List<FriendTeamMemberInfo> members = _info.GetMembers();
                    // Only icons at index 0 or 1 that match a member send a request; a click on
                    // any other icon does nothing.
                    if (index >= 0 && index < members.Count && index < 2)
                    {
                        UserManager.OnUserInfoResult += OnUserInfoResult;
                        _userId = members[index].userId;
                        UserManager.RequestUserInfo(_userId);
                    }
                }
            }
        }
        private uint _userId;
        private void OnUserInfoResult(UserInfo obj)
        {
            // Replies for other users are ignored. On a match the handler is removed, so the panel
            // opens once with the user info, false and the FriendTeam function type.
            if (obj != null && obj.userId == _userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, (int)FriendFuncType.FriendTeam});
            }
        }
        public override void Start()
        {
        }
    }
}
