using Dalnoro.App.User;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Loader;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// One row in the join request list: player info plus accept and refuse buttons.
    /// </summary>
    public class FriendTeamApplyListItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;
        private PlayerHeadIcon _icon;
        private GameObject _acceptBtn;
        private GameObject _refuseBtn;
        private Transform _titleShowExtend;
        private Transform _honorShowExtend;

        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private FriendTeamMemberInfo _info;

        public override void Awake()
        {
            var trans = gameObject.transform;
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _acceptBtn = trans.Find("AcceptButton").gameObject;
            _refuseBtn = trans.Find("RefuseButton").gameObject;
            _titleShowExtend = trans.Find("TitleShowExtend");
            _honorShowExtend = trans.Find("HonorShowExtend");
        }

        /// <summary>
        /// The row data is read from the "info" key set by FriendTeamApplyListPanel; a missing or
        /// wrong entry leaves _info null, and every handler then does nothing.
        /// </summary>
        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _info = null;
            if (_baseInfo != null && _baseInfo.hotfixExtendedDict != null)
            {
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out var temp))
                {
                    _info = temp as FriendTeamMemberInfo;
                }
            }
        }

        public override void OnDestory() { }

        public override void OnDisable()
        {
            UIEventListener.Get(_refuseBtn).onClick -= OnRefuseClick;
            UIEventListener.Get(_acceptBtn).onClick -= OnAcceptClick;

            // _icon is created only in RefreshUI, so on the first enable it may be null and the
            // click is not hooked until a later enable.
            if (_icon != null)
            {
                UIEventListener.Get(_icon).onClick -= OnPlayerClick;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_refuseBtn).onClick += OnRefuseClick;
            UIEventListener.Get(_acceptBtn).onClick += OnAcceptClick;

            if (_icon != null)
            {
                UIEventListener.Get(_icon).onClick += OnPlayerClick;
            }
            // Clears any pending profile lookup left from an earlier click before the row is
            // reused.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        private void OnPlayerClick(GameObject go)
        {
            // Removing first keeps only one handler attached when the icon is clicked repeatedly.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            if (_info != null)
            {
                UserManager.OnUserInfoResult += OnUserInfoResult;
                UserManager.RequestUserInfo(_info.userId, false);
            }
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // Responses for other users are ignored; the handler detaches after the first matching
            // reply.
            if (_info != null && obj != null && obj.userId == _info.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false, 59 });
            }
        }

        private void OnRefuseClick(GameObject go)
        {
            if (_info != null)
            {
                FriendTeamManager.ReqHandleApplyBack(_info.userId, false);
            }
        }

        private void OnAcceptClick(GameObject go)
        {
            if (_info != null)
            {
                // Accept is sent only by the leader and only while the team has fewer than 3
                // members; otherwise a full-team tip shows.
                if (FriendTeamManager.IsLeader(UserManager.roleId))
                {
                    if (FriendTeamManager.GetMembers().Count < 3)
                    {
                        FriendTeamManager.ReqHandleApplyBack(_info.userId, true);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("队伍已满"));
                    }
                }
            }
        }

        public override void OnItemSelected(bool flag) { }

        public override void PlayStartTween(float delay, float time) { }

        public override void RefreshUI()
        {
            if (_info != null)
            {
                _nameLabel.text = _info.Nickname;
                // The head icon component is added once and reused as the row is recycled.
                if (_icon == null)
                {
                    _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("HeadIcon").gameObject);
                }

                _icon.isTrigger = true;
                _icon.Init(_info.HeadImgId, _info.HeadBorder, string.Empty, (byte)1);
                _icon.levelLabel = _info.Level.ToString();
                UIUtil.AddTitle(_titleShowExtend, _info.TitleId, false, (byte)2, 1);
                UIUtil.AddHonor(_honorShowExtend, _info.HonorId, false, (byte)2, 1);
            }
        }

        public override void Start() { }
    }
}
