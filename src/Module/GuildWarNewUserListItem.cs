/*
 * One row in the guild war member list, showing a signed-up member's head icon, name, fight power
 * and, if they hold one, their position name. Init stores the member and calls RefreshUI. While
 * enabled, the row redraws on every OnChangeFort event, and its formation button opens the member
 * info panel with the stored member.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class GuildWarNewUserListItem : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        UILabel _nameLabel;

        UILabel _fightLabel;

        UILabel _dataLabel;

        GuildWarNewUserInfo _info;

        PlayerHeadIcon _playerIcon;

        GameObject _formationButton;

        public override void Awake()
        {
            _nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            _fightLabel = this.transform.Find("FightLabel").GetComponent<UILabel>();
            _dataLabel = this.transform.Find("DataLabel").GetComponent<UILabel>();

            _playerIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon"));
            this._formationButton = this.transform.Find("FormationButton").gameObject;

        }

        public void Init(GuildWarNewUserInfo info)
        {
            this._info = info;
            RefreshUI();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            GuildWarNewManager.OnMirrorRes -= OnMirrorResBack;
            UIEventListener.Get(_formationButton).onClick -= OnFormationButton;
            GuildWarNewManager.OnChangeFort -= OnChangeFort;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnMirrorRes += OnMirrorResBack;
            UIEventListener.Get(_formationButton).onClick += OnFormationButton;
            GuildWarNewManager.OnChangeFort += OnChangeFort;
        }

        /// <summary>
        /// Both fort arguments are ignored, so any position change redraws this row from the stored
        /// _info.
        /// </summary>
        void OnChangeFort(int arg1, int arg2)
        {
            RefreshUI();
        }

        void OnFormationButton(GameObject go)
        {
            // The stored member object is passed as the argument of the info module.
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewUserInfoPanel, _info);
        }

        void OnMirrorResBack(bool isMy, int pos)
        {
            if (isMy == _info.isOurGuild && pos != -1)
            {
                int sPos = pos;
                int tPos = this._info.pos;
            }
        }



        public override void Start()
        {

        }

        public void RefreshUI()
        {
            // Nothing is drawn before Init supplies a member, so an OnChangeFort event that
            // arrives earlier does nothing.
            if (_info != null)
            {
                _playerIcon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath);
                _playerIcon.SetSize(80, 80);
                _nameLabel.text = _info.userInfo.nickName;
                _fightLabel.text = _info.fightPower.ToString();
                // pos -1 marks a member without a position, so the position label is hidden
                // instead of keeping old text.
                if (_info.pos == -1)
                {
                    _dataLabel.gameObject.SetActive(false);
                }
                else
                {
                    _dataLabel.gameObject.SetActive(true);
                    _dataLabel.text = GuildWarNewManager.GetPosName(_info.pos);
                }
            }
        }

        void OnDetailClick(GameObject go)
        {
            UIManager.ShowModule("GuildWarDetailFormationPanel", _info);
        }
    }
}
