/*
 * Shows one guild war participant as a list row: head icon, level, name, fight power, position
 * name, honour, title and action count. Init stores the GuildWarNewUserInfo and renders it at
 * once. RefreshUI does nothing while no info has been set.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.App.Util;
using Qingame.Utils;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    public class GuildWarNewActionDetailItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _fightLabel;
        private UILabel _dataLabel;
        private PlayerHeadIcon _icon;
        private GuildWarNewUserInfo _info;
        private Transform _title;
        private Transform _hornor;
        private UILabel _timesLabel;
        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            _dataLabel = transform.Find("DataLabel").GetComponent<UILabel>();
            _title = transform.Find("TitleShowExtend");
            _hornor = transform.Find("HonorShowExtend");
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
        }
        public void RefreshUI()
        {
            if (_info != null)
            {
                // For the local player's own row, the head image and border come from
                // UserManager's current values rather than from the record.
                if (_info.userInfo.userId == UserManager.roleId)
                {
                    _icon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath);
                }
                else
                {
                    _icon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath);
                }
                _icon.SetSize(80, 80);
                _icon.levelLabel = "lv." + _info.userInfo.level;
                _nameLabel.text = _info.userInfo.nickName;
                _fightLabel.text = _info.fightPower + "";
                // The numeric position is turned into a display name by the manager.
                _dataLabel.text = GuildWarNewManager.GetPosName(_info.pos);
                HotfixUIUtil.AddHonor(_hornor, _info.honorId, false, 2, 1);
                UIUtil.AddTitle(_title, _info.titleId, false, (byte)2, 1);
                // Shows the record's action count as plain text.
                _timesLabel.text = _info.action + "";
            }
        }
        public void Init(GuildWarNewUserInfo info)
        {
            _info = info;
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            GuildWarNewManager.OnMirrorRes -= OnMirrorResBack;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnMirrorRes += OnMirrorResBack;
        }
        private void OnMirrorResBack(bool isMy, int pos)
        {
        }

        public override void Start()
        {
        }
    }
}
