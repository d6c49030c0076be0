/*
 * Renders one applicant row in the gear room apply list, built from the GearRoomUserInfo that
 * GearApplyPanel stores under the "info" key. Agree and ignore send ReqApplyHandle with true or
 * false. Tapping the player head requests that user's details and opens the formation panel once
 * the matching reply arrives. Button handlers are wired in OnEnable and removed in OnDisable. The
 * head icon is created lazily in the first Init, so its click handler is managed separately.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Gear;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearApplyItem : IGameHotFixLoopItemInterface
    {
        private HotfixCurrencyLoopBaseInfo _baseInfo;

        /// <summary>
        /// Stays null until Init finds an "info" entry in the bound data.
        /// </summary>
        private GearRoomUserInfo _info;

        private UILabel _nameLabel;

        private PlayerHeadIcon _head;

        private GameObject _formationBtn;

        private GameObject _agreeBtn;

        private GameObject _ignoreBtn;

        public override void Awake() {
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _formationBtn = gameObject.transform.Find("FormationBtn").gameObject;
            _agreeBtn = gameObject.transform.Find("AgreeBtn").gameObject;
            _ignoreBtn = gameObject.transform.Find("IgnoreBtn").gameObject;
        }

        public override void Init(object obj)
        {
            // 添加头像部件
            if (_head == null)
            {
                // Created only once per row. The loop list reuses rows, so later Init calls skip
                // this block.
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("PlayerHead").gameObject);
                _head.isTrigger = true;
                UIEventListener.Get(_head.gameObject).onClick += OnItemClick;
            }

            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            // Cleared first, so a reused row never keeps the previous applicant when the new data
            // lacks "info".
            _info = null;
            object infoObj;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out infoObj))
            {
                _info = infoObj as GearRoomUserInfo;
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable() {
            UIEventListener.Get(_formationBtn).onClick -= OnFormationClick;
            UIEventListener.Get(_agreeBtn).onClick -= OnAgreeClick;
            UIEventListener.Get(_ignoreBtn).onClick -= OnIgnoreClick;

            // Drops any pending reply, so a row disabled mid-request does not open the formation
            // panel.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            // Guarded because OnDisable can run before any Init has created the head.
            if (_head != null)
            {
                UIEventListener.Get(_head.gameObject).onClick -= OnItemClick;
            }
        }

        
        public override void OnEnable()
        {
            UIEventListener.Get(_formationBtn).onClick += OnFormationClick;
            UIEventListener.Get(_agreeBtn).onClick += OnAgreeClick;
            UIEventListener.Get(_ignoreBtn).onClick += OnIgnoreClick;
            if (_head != null)
            {
                // Removing before adding keeps a single handler, since Init already attached one
                // when it created the head.
                UIEventListener.Get(_head.gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_head.gameObject).onClick += OnItemClick;
            }
        }

        /// <summary>
        /// 忽略
        /// </summary>
        /// <param name="go"></param>
        private void OnIgnoreClick(GameObject go)
        {
            GearManager.ReqApplyHandle(_info,false);
        }

        /// <summary>
        /// 同意
        /// </summary>
        /// <param name="go"></param>
        private void OnAgreeClick(GameObject go)
        {
            GearManager.ReqApplyHandle(_info, true);
        }

        /// <summary>
        /// 队伍信息
        /// </summary>
        /// <param name="go"></param>
        private void OnFormationClick(GameObject go)
        {
        }
        /// <summary>
        /// 组件点击事件
        /// </summary>
        /// <param name="go"></param>
        private void OnItemClick(GameObject go)
        {
            //切磋
            if (_info.userId != 0)
            {
                // A userId of 0 does nothing. A nonzero fightType sends the request, while 0 only
                // logs the id.
                if (_info.fightType != 0)
                {
                    // Removing before adding leaves one subscription no matter how often the head
                    // is tapped.
                    UserManager.OnUserInfoResult -= OnUserInfoResult;
                    UserManager.OnUserInfoResult += OnUserInfoResult;
                    UserManager.RequestUserInfo(_info.userId,false);
                }
                else
                {
                    UnityEngine.Debug.LogWarning(_info.userId);
                }
            }
        }

        /// <summary>
        /// 用户信息请求返回
        /// </summary>
        /// <param name="obj"></param>
        private void OnUserInfoResult(UserInfo obj)
        {
            // The result event is shared by every request. Replies for other users are ignored,
            // and the handler stays subscribed until its own user arrives.
            if (_info.userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                // Passes the user info and fightType together as a two-item array to the formation
                // panel.
                UIManager.ShowModule(HotfixUIModuleName.OneFormationPanel, new object[] { obj,_info.fightType });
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
            if (_info != null)
            {
                _nameLabel.text = _info.nickname;
                // Relies on _head having been created by Init.
                _head.Init(_info.headImgId, _info.headBorder, _info.headPath, 1);
            }
        }

        public override void Start()
        {
            
        }
    }
}
