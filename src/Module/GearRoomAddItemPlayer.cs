/*
 * Shows one room member's head icon and name, and opens that member's formation view when clicked.
 * The PlayerHeadIcon is created on the first Init and kept, and its click handler is attached at
 * that point. OnEnable re-attaches the handler after a disable, removing it first to avoid a
 * double subscription. A click with a non-zero user id and a fight type other than none requests
 * the user's info. OnUserInfoResult then opens OneFormationPanel for the matching user and
 * unsubscribes.
 */
using Qingame;
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Gear;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GearRoomAddItemPlayer : IGameHotFixItemInterface
    {
        private PlayerHeadIcon _head;

        private GearRoomUserInfo _info;

        private UILabel _nameLabel;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        }

        public void Init(GearRoomUserInfo info)
        {
            _info = info;
            // The head icon is created lazily, so Clear and the enable handlers must allow _head
            // to be null before the first Init.
            if (_head == null)
            {
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject);
                UIEventListener.Get(_head.gameObject).onClick += OnItemClick;
            }
            _head.gameObject.SetActive(true);
            _head.isTrigger = true;
            _head.Init(_info.headImgId, _info.headBorder, _info.headPath);
            _nameLabel.text = _info.nickname;
            _nameLabel.gameObject.SetActive(true);
            
            // Leaders get the leader flag; everyone else gets an empty flag, so a reused slot
            // drops a previous leader mark.
            if (_info.isLeader)
            {
                HotPlayerHeadIcon.ShowFlag(_head, HotfixUIAtlasFixedPrefix.PlayerHeadIconLeader);
            }
            else
            {
                HotPlayerHeadIcon.ShowFlag(_head, string.Empty);
            }
        }

        /// <summary>
        /// Works before any Init: if no head exists yet, only the name is hidden.
        /// </summary>
        public void Clear()
        {
            if (_head != null)
            {
                HotPlayerHeadIcon.ShowFlag(_head, string.Empty);
                _head.Clear();
                _head.gameObject.SetActive(false);
            }
            _nameLabel.gameObject.SetActive(false);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_head != null)
            {
                UIEventListener.Get(_head.gameObject).onClick -= OnItemClick;
            }

            // Also drops a pending user-info subscription, so a reply that arrives after hiding
            // does not open the panel.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            if (_head != null)
            {
                UIEventListener.Get(_head.gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_head.gameObject).onClick += OnItemClick;
            }
        }
        
        private void OnItemClick(GameObject go)
        {
            if (_info.userId != 0)
            {
                if (_info.fightType != (int)Proto.TribeWar.Types.FightType.TYPE_NONE)
                {
                    UserManager.OnUserInfoResult -= OnUserInfoResult;
                    UserManager.OnUserInfoResult += OnUserInfoResult;
                    UserManager.RequestUserInfo(_info.userId);
                }
                else
                {
                    UnityEngine.Debug.LogWarning(_info.userId);
                }
            }
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // The result event is shared, so replies for other users are ignored and the
            // subscription stays until the matching reply arrives.
            if (_info.userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UIManager.ShowModule(HotfixUIModuleName.OneFormationPanel, new object[] { obj, _info.fightType });
            }
        }

        public override void Start()
        {
        }
    }
}
