/*
 * Shows a guild-war participant's profile: head icon, name, ID, guild, title, honor, hero
 * formation, fight power and an add-friend button. Init clears the fields first, then fills them
 * only if it receives a GuildWarNewUserInfo, so a null or wrong-typed argument leaves them blank.
 * The stored _info is shared with the add-friend click handler, which repeats the self and
 * existing-friend checks that set the button's visibility. That handler is attached only while the
 * panel is enabled.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Friends;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class GuildWarNewUserInfoPanel : IGameHotFixPanelInterface
    {
        private PlayerHeadIcon _playerHeadIcon;
        private UILabel _nameLabel;
        private UILabel _idLabel;
        private UILabel _guildLabel;
        private UILabel _fightLabel;
        private GuildWarHeroFormationItem _informationGroup;
        private GameObject _addFriendBtn;

        private Transform _titleShowExtend;
        private Transform _honorShowExtend;

        /// <summary>
        /// Holds the last participant passed to Init for the add-friend handler; SetDefault does
        /// not reset it.
        /// </summary>
        private GuildWarNewUserInfo _info;

        public override void Awake()
        {
            _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
            _playerHeadIcon.SetSize(100, 100);
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _idLabel = transform.Find("IDLabel/Label").GetComponent<UILabel>();
            _guildLabel = transform.Find("GuildNameLabel/Label").GetComponent<UILabel>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _informationGroup = transform.Find("FightHeroContainer").AddComponent<GuildWarHeroFormationItem>();
            _addFriendBtn = transform.Find("AddFirendsButton").gameObject;
            _titleShowExtend = transform.Find("TitleShowExtend");
            _honorShowExtend = transform.Find("HonorShowExtend");
            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Clearing first means a call with null or another type still wipes the previous
            // participant's labels.
            SetDefault();
            if(obj !=null && obj is GuildWarNewUserInfo)
            {
                _info = obj as GuildWarNewUserInfo;
                RefreshInfo();
            }
        }

        private void RefreshInfo()
        {
            if(_info != null)
            {
                // Title and honor are added into their extension slots using the guild-war-new
                // types.
                UIUtil.AddTitle(_titleShowExtend, _info.titleId, false, (byte)PlayerTitleType.GUILD_WAR_NEW, 1);
                HotfixUIUtil.AddHonor(_honorShowExtend, _info.honorId, false, (byte)PlayerHonorType.GUILD_WAR_NEW, 1);
                _nameLabel.text = _info.userInfo.nickName;
                _idLabel.text = _info.userInfo.userId.ToString();
                _playerHeadIcon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath, (byte)PlayerHeadIcon.OptionalRightTopType.LEVEL);
                // The button is offered only for someone who is neither the player nor already a
                // friend; robot IDs never get it.
                bool bi = _info.userInfo.userId != UserManager.roleId && !FriendsManager.IsExist(_info.userInfo.userId);
                if(ProjectSetting.IsRobot(_info.userInfo.userId))
                {
                    _addFriendBtn.gameObject.SetActive(false);
                }
                else
                {
                    _addFriendBtn.gameObject.SetActive(bi);
                }

                // Your own guild's name comes from the current guild info. The opposing guild's
                // name comes from the other side's fight status, with a fixed fallback text when
                // that status is null.
                if (_info.isOurGuild)
                {
                    _guildLabel.text = GuildManager.currentGuildInfo.name;
                }
                else
                {
                    if(GuildWarNewManager.otherFightStatus != null)
                    {
                        _guildLabel.text = GuildWarNewManager.otherFightStatus.guildName;
                    }else
                    {
                        _guildLabel.text = "无";
                    }
                }

                // Calls the formation item's Init through ClassPrivateTool, passing the nested
                // mirrorInfo as the only argument.
                ClassPrivateTool.CallpublicMethod(_informationGroup, "Init", new object[] { _info.mirrorInfo.mirrorInfo });
                _fightLabel.text = _info.fightPower.ToString();
            }
        }

        /// <summary>
        /// Fills the guild label from a user-info result, using the localized fallback text when
        /// the guild name is null or empty.
        /// </summary>
        private void OnUserInfoBack(UserInfo userInfo)
        {
            if (userInfo != null)
            {
                _guildLabel.text = string.IsNullOrEmpty(userInfo.guildName) ? LangDefined.GetText("无") : userInfo.guildName;
            }
        }

        /// <summary>
        /// Resets the labels and head icon and hides the add-friend button; title, honor, formation
        /// and _info keep their previous state.
        /// </summary>
        private void SetDefault()
        {
            _nameLabel.text = string.Empty;
            _idLabel.text = string.Empty;
            _guildLabel.text = string.Empty;
            _playerHeadIcon.Clear();
            _addFriendBtn.gameObject.SetActive(false);

            _fightLabel.text = string.Empty;

        }

        public override void OnClose(GameObject button = null)
        { }

        public override void OnDestory()
        { }

        public override void OnDisable()
        {
            UIEventListener.Get(_addFriendBtn).onClick -= OnClickAddFriend;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_addFriendBtn).onClick += OnClickAddFriend;
        }

        public override void Start()
        { }

        private void OnClickAddFriend(GameObject go)
        {
            // Self and existing friendship are checked again at click time, so either case shows a
            // tip instead of sending an add request.
            if (_info != null)
            {
                if (_info.userInfo.userId == UserManager.roleId)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不能添加自己为好友"));
                    return;
                }
                if (FriendsManager.IsExist(_info.userInfo.userId))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已是好友"));
                    return;
                }
                FriendsManager.ReqAddFriends(_info.userInfo.userId);
            }
        }

    }
}
