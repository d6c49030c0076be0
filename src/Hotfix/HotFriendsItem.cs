/*
 * Stands in for FriendsItem lifecycle methods to add an invite button, a player-log button and a
 * chat button to each friend row. RefreshUI runs the stored hook and then shows the name with an
 * optional team tag. It switches between invite mode, which has an invite button and no heart or
 * chat buttons, and normal mode with chat. It also sets the online or offline state. OnEnable
 * attaches the click handlers and OnDisable removes the same ones. The handlers find their row
 * through the clicked button's parent.
 */
using System;
using Dalnoro.App.Friends;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

using Dalnoro.Mount;
using Dalnoro.App.PlayerLog;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Dalnoro.App.FriendTeam;
using UnityEngine;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(FriendsItem))]
    class HotFriendsItem
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        public static void Awake(FriendsItem item)
        {
            // The chat button is hidden at creation; RefreshUI later shows it outside invite mode.
            __Hotfix_Awake.Invoke(item);
            var chat = item.transform.Find("ChatBtn");
            if (chat != null)
            {
                chat.gameObject.SetActive(false);
            }
        }
        [ReplaceFunction]
        public static void RefreshUI(FriendsItem item)
        {
            __Hotfix_RefreshUI.Invoke(item);
            // Rows without friend data keep whatever the hook drew, since everything below reads
            // friendInfo.
            if (item.Info.friendInfo == null)
                return;

            var _nameLabel = ClassPrivateTool.GetPrivateField(item, "_nameLabel",null) as UILabel;
            // A non-empty TeamName in passHotData is appended in brackets, giving "Name(Team)";
            // otherwise only the name is shown.
            if (item.Info.friendInfo.passHotData.TryGetValue("TeamName", out var teamName) && !string.IsNullOrEmpty(teamName))
            {
                _nameLabel.text = $"{item.Info.friendInfo.name}({teamName})";
            }
            else
            {
                _nameLabel.text = item.Info.friendInfo.name;
            }

            bool _byInviteMode = Dalnoro.App.FriendTeam.FriendTeamManager.InviteMode;
            // Unlike the chat and log buttons, InviteBtn is not null-checked, so every row must
            // have that child.
            var invite = item.transform.Find("InviteBtn").gameObject;
            if (_byInviteMode)
            {
                invite.SetActive(true);
                var _getHeartBtn = ClassPrivateTool.GetPrivateField(item, "_getHeartBtn", null) as ToggleButton;
                var _giveHeartBtn = ClassPrivateTool.GetPrivateField(item, "_giveHeartBtn", null) as ToggleButton;
                _getHeartBtn.gameObject.SetActive(false);
                _giveHeartBtn.gameObject.SetActive(false);
                var chat = item.transform.Find("ChatBtn");
                if (chat != null)
                {
                    chat.gameObject.SetActive(false);
                }
            }
            else
            {
                invite.SetActive(false);
                var chat = item.transform.Find("ChatBtn");
                if (chat != null)
                {
                    chat.gameObject.SetActive(true);
                }
            }

            RefreshPlayerLogBtn(item);
            var _online = ClassPrivateTool.GetPrivateField(item, "_online", null) as GameObject;
            var _offlineTimeLabel = ClassPrivateTool.GetPrivateField(item, "_offlineTimeLabel", null) as UILabel;

            // An online value of 0 means offline; any other value shows the online marker.
            if (item.Info.friendInfo.online == 0)
            {
                _online.SetActive(false);
                _offlineTimeLabel.gameObject.SetActive(true);
                _offlineTimeLabel.text = LangDefined.GetText("离线");
            }
            else
            {
                _offlineTimeLabel.gameObject.SetActive(false);
                _online.SetActive(true);
            }
        }

        static void RefreshPlayerLogBtn(FriendsItem item)
        {
            var playerLogBtn = item.transform.Find("playerLogBtn");
            if (null != playerLogBtn)
            {
                // Visibility is decided by PlayerLogManager from the friend's passHotData on every
                // refresh.
                playerLogBtn.gameObject.SetActive(PlayerLogManager.IsShow(item.Info.friendInfo.passHotData));
            }
        }

        [ReplaceFunction]
        public static void OnEnable(FriendsItem item)
        {
            __Hotfix_OnEnable.Invoke(item);
            // Each += here has a matching -= in OnDisable; the two must stay in step, or clicks
            // would fire more than once after re-enabling.
            UIEventListener.Get(item.transform.Find("InviteBtn").gameObject).onClick += OnClickInviteBtn;
            // 查看玩家通用日志
            var playerLogBtn = item.transform.Find("playerLogBtn");
            if (null != playerLogBtn)
            {
                UIEventListener.Get(playerLogBtn).onClick += OnClickPlayerLog;
            }
            var chat = item.transform.Find("ChatBtn");
            if (chat != null)
            {
                UIEventListener.Get(chat.gameObject).onClick += OnChatClick;
            }
        
        }

        static void OnClickPlayerLog(GameObject go)
        {
            // Assumes the log button is a direct child of the FriendsItem object.
            var friendItem = go.transform.parent.GetComponent<FriendsItem>();
            UIManager.ShowModule(Enums.HotfixUIModuleName.PlayerLogPanel, friendItem.Info.friendInfo.userId);
        }

        [ReplaceFunction]
        public static void OnDisable(FriendsItem item)
        {
            __Hotfix_OnDisable.Invoke(item);
            UIEventListener.Get(item.transform.Find("InviteBtn").gameObject).onClick -= OnClickInviteBtn;
            var playerLogBtn = item.transform.Find("playerLogBtn");
            if (null != playerLogBtn)
            {
                UIEventListener.Get(playerLogBtn).onClick -= OnClickPlayerLog;
            }
            var chat = item.transform.Find("ChatBtn");
            if (chat != null)
            {
                UIEventListener.Get(chat.gameObject).onClick -= OnChatClick;
            }

        }
        static void OnChatClick(GameObject go)
        {
            // The row is checked to be active with friend data before the chat panel opens.
            if (go.transform.parent == null)
            {
                return;
            }
            FriendsItem _item = go.transform.parent.GetComponent<FriendsItem>();
            if(_item!=null && _item.gameObject.activeSelf)
            {
                if (_item.Info != null && _item.Info.friendInfo != null)
                {
                    UIManager.ShowModule("ChatPanel", new object[] { true, false, _item.Info.friendInfo });
                }
            }
        }

        static void OnClickInviteBtn(GameObject go)
        {
            // A full team shows a tip for one second instead of sending the invite.
            if (Dalnoro.App.FriendTeam.FriendTeamManager.IsFull()) 
            {
                UIManager.ShowFloatTips(LangDefined.GetText("小队已满员"),1f);
            }
            else
            {
                var friendItem = go.transform.parent.GetComponent<FriendsItem>();
                FriendTeamManager.ReqInvateFriend(friendItem.Info.friendInfo.userId);
            }
        }

        [ReplaceFunction]
        public static void UserManager_OnUserDetailInfoBack(FriendsItem item,UserInfo info)
        {
            UIManager.ShowModule("UserOtherInfoPanel", new object[] { info, false, 14, UserOtherInfoGroup.Friends });
            // Removes the item's own handler for this method from OnUserInfoResult, so the panel
            // opens once per subscription. Removal works because a delegate rebuilt for the same
            // target and method compares equal.
            UserManager.OnUserInfoResult -= ClassPrivateTool.GetDelegate(typeof(System.Action<UserInfo>), "UserManager_OnUserDetailInfoBack", item.GetType(), item) as System.Action<UserInfo>;
        }

    }
}
