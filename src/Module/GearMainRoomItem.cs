/*
 * One member slot in the room grid, showing a head icon for a user id, a leader flag and an
 * optional kick button. GearMainRoomGroup calls Init and SetOutButton for filled slots and Clear
 * for empty ones. The kick flow acts on the user cached by the last Init.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearMainRoomItem : IGameHotFixItemInterface
    {
        private PlayerHeadIcon _head;
        /// <summary>
        /// Set on every Init from GearManager, and null when the user id has no room entry.
        /// OnOutClick reads it.
        /// </summary>
        private GearRoomUserInfo _info;
        private Transform _outButton;
        public override void Awake()
        {
            _outButton = transform.Find("OutButton");
        }
        public void Init(uint userId)
        {
            if (_head == null)
            {
                // The head icon is created lazily on the first Init. Clear before any Init only
                // hides the kick button.
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject);
            }
            _head.gameObject.SetActive(true);
            _info = GearManager.GetRoomUserInfo(userId);
            // The player's own slot takes head data from UserManager, so it draws even when _info
            // is null. Another user with no room entry keeps the icon's previous image.
            if (userId == UserManager.roleId)
            {
                _head.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, 1);
            }
            else if (_info != null)
            {
                _head.Init(_info.headImgId, _info.headBorder, _info.headPath, 1);
            }
            if (_info != null && _info.isLeader)
            {
                HotPlayerHeadIcon.ShowFlag(_head, HotfixUIAtlasFixedPrefix.PlayerHeadIconLeader);
            }
            else
            {
                // An empty flag name removes the leader flag, so a reused slot does not keep it.
                HotPlayerHeadIcon.ShowFlag(_head, string.Empty);
            }
        }

        public void SetOutButton(bool flag)
        {
            // OutButton may be absent from the slot, so every use of it is guarded against null.
            if (_outButton != null)
            {
                _outButton.gameObject.SetActive(flag);
            }
        }

        public void Clear()
        {
            if (_head != null)
            {
                HotPlayerHeadIcon.ShowFlag(_head, string.Empty);
                _head.Clear();
                _head.gameObject.SetActive(false);
            }
            SetOutButton(false);
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (_outButton != null)
            {
                UIEventListener.Get(_outButton).onClick -= OnOutClick;
            }
        }

        public override void OnEnable()
        {
            if (_outButton != null)
            {
                UIEventListener.Get(_outButton).onClick += OnOutClick;
            }
        }

        private void OnOutClick(GameObject go)
        {
            if (!GearManager.IsOpen()) return;
            var myRoomInfo = GearManager.GetRoomUserInfo(UserManager.roleId);
            // Leadership is checked again at click time instead of relying on the button being
            // visible.
            if (myRoomInfo != null && myRoomInfo.isLeader)
            {
                if (_info != null)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否将本成员踢出房间?"), (o) =>
                    {
                        // The lambda reads _info when the confirm callback runs, so it kicks
                        // whichever user the slot holds at that moment.
                        GearManager.RegOutRoom(_info.userId);
                    });
                }
            }
        }

        public override void Start()
        {

        }
    }
}
