/*
 * Drives one defender slot of a fortress, which either shows a user or stands empty. Init takes
 * the user, which may be null, and the fortress, then redraws. What the slot shows and which
 * buttons appear depend on GuildWarNewManager.GetStatus(), whether the fortress belongs to the
 * player's side, whether the player is the guild leader, and sign-in state. The add sprite and the
 * change button open GuildWarNewSelectUserPanel or call TempSignIn. The click handlers are
 * attached only while the object is enabled.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildWarNewDefenceUserItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _fightLabel;
        private PlayerHeadIcon _icon;
        private GameObject _changeButton;
        private GameObject _addSprite;
        private GuildWarNewUserInfo _info;
        private GuildWarNewFortInfo _fortInfo;

        /// <summary>
        /// This is read by the formation panel when a slot is clicked; a null value marks an empty
        /// slot.
        /// </summary>
        public GuildWarNewUserInfo info
        {
            get
            {
                return _info;
            }
        }

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _addSprite = transform.Find("AddSprite").gameObject;
            _changeButton = transform.Find("ChangeButton").gameObject;
            // PlayerHeadIcon is added to the Icon child through AssetManager rather than found as
            // an existing component.
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Icon").gameObject);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_changeButton).onClick -= OnChangeButtonClick;
            UIEventListener.Get(_addSprite).onClick -= OnAddSpriteClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_changeButton).onClick += OnChangeButtonClick;
            UIEventListener.Get(_addSprite).onClick += OnAddSpriteClick;
        }

        /// <summary>
        /// A click acts only on the player's own fortress. Status 3 opens the user picker with a
        /// null current user, to fill the empty slot. Status 2 signs in through TempSignIn. Any
        /// other status does nothing.
        /// </summary>
        private void OnAddSpriteClick(GameObject go)
        {
            int status = GuildWarNewManager.GetStatus();
            if (status == 3 && _fortInfo.isMy)
            {
                UIManager.ShowModule(HotfixUIModuleName.GuildWarNewSelectUserPanel, new object[] { _fortInfo, null });
            }
            else if (status == 2 && _fortInfo.isMy)
            {
                GuildWarNewManager.TempSignIn(_fortInfo);
            }
        }

        /// <summary>
        /// Opens the same picker as the add sprite, but passes the current occupant as the second
        /// element so it can be swapped.
        /// </summary>
        private void OnChangeButtonClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewSelectUserPanel, new object[] { _fortInfo, _info });
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Pass a null user for an empty slot. The fortress is needed in both cases because the
        /// button rules read its isMy flag.
        /// </summary>
        public void Init(GuildWarNewUserInfo guildWarNewUserInfo, GuildWarNewFortInfo fortInfo)
        {
            _info = guildWarNewUserInfo;
            _fortInfo = fortInfo;
            RefreshUI();
        }

        private void RefreshUI()
        {
            int status = GuildWarNewManager.GetStatus();
            // An empty slot hides all user widgets. On the player's own fortress the add sprite
            // shows in two cases: in status 3 when the current role is the guild leader, and in
            // status 2 when the player has not signed in yet.
            if (_info == null)
            {
                _nameLabel.gameObject.SetActive(false);
                _fightLabel.gameObject.SetActive(false);
                _icon.gameObject.SetActive(false);
                _changeButton.SetActive(false);
                if (status == 3 && _fortInfo.isMy)
                {
                    _addSprite.SetActive(GuildManager.currentGuildInfo.leaderId == UserManager.roleId);
                }
                else if (status == 2 && _fortInfo.isMy)
                {
                    _addSprite.SetActive(!GuildWarNewManager.IsSignIn());
                }
                else
                {
                    _addSprite.SetActive(false);
                }
                return;
            }

            // A filled slot never shows the add sprite.
            _addSprite.SetActive(false);
            _nameLabel.gameObject.SetActive(true);
            _fightLabel.gameObject.SetActive(true);
            _icon.gameObject.SetActive(true);
            _icon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath);
            _icon.SetSize(90, 90);
            // The level is shown as a bare number here.
            _icon.levelLabel = _info.userInfo.level.ToString();
            _nameLabel.text = _info.userInfo.nickName;
            _fightLabel.text = _info.fightPower.ToString();
            // Only the guild leader, during status 3 and on the player's own fortress, can see the
            // swap button on a filled slot.
            if (status == 3 && _fortInfo.isMy)
            {
                _changeButton.SetActive(GuildManager.currentGuildInfo.leaderId == UserManager.roleId);
            }
            else
            {
                _changeButton.SetActive(false);
            }
        }
    }
}
