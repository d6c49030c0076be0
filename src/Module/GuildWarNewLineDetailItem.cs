/*
 * Renders one signed-in attacker: head icon, level, name, fight power, position name, title, honor
 * and hero formation. Init stores the user and redraws. While the item is enabled, OnMirrorRes
 * replies for the user's side and for position -1 or the user's position reload the hero formation
 * from the user's mirror data.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;


namespace Dalnoro.Module
{
    public class GuildWarNewLineDetailItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _fightLabel;
        private UILabel _dataLabel;
        private PlayerHeadIcon _icon;
        private GuildWarHeroFormationItem _heroItem;
        private GuildWarNewUserInfo _info;
        private Transform _title;
        private Transform _hornor;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _heroItem = transform.Find("Heros/GuildWarHeroFormationItem").gameObject.AddComponent<GuildWarHeroFormationItem>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            _dataLabel = transform.Find("DataLabel").GetComponent<UILabel>();
            _title = transform.Find("TitleShowExtend");
            _hornor = transform.Find("HonorShowExtend");
        }

        /// <summary>
        /// Does nothing until Init has given a user. For the current role, the head uses
        /// UserManager's own head settings instead of the values stored in the user entry.
        /// </summary>
        public void RefreshUI()
        {
            if (_info != null)
            {
                if(_info.userInfo.userId == UserManager.roleId)
                {
                    _icon.Init(UserManager.HeadImgId, UserManager.HeadBorderId,UserManager.headPath);
                }
                else
                {
                    _icon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath);
                }
                _icon.SetSize(80, 80);
                // Unlike the defender slot, the level here carries a "lv." prefix.
                _icon.levelLabel =  "lv."+_info.userInfo.level;
                _nameLabel.text = _info.userInfo.nickName;
                _fightLabel.text = _info.fightPower.ToString();
                _dataLabel.text = GuildWarNewManager.GetPosName(_info.pos);
                // The icon size is set to 7000 before every Init call on the formation item.
                _heroItem.SetPrivateField("_iconSize", 7000);
                _heroItem.CallpublicMethod("Init", _info.mirrorInfo.mirrorInfo);

                // The title and honor are drawn into their own child containers, using the same
                // display type and icon-position arguments for both.
                UIUtil.AddTitle(_title, _info.titleId, false,(byte)TitleDisplayType.Embellish, (byte)HomePageIconType.Top);
                HotfixUIUtil.AddHonor(_hornor, _info.honorId, false, (byte)HonorDisplayType.Embellish, (byte)HomePageIconType.Top);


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

        /// <summary>
        /// Position -1 matches any position here, while the other panels treat 0 as matching any
        /// position.
        /// </summary>
        private void OnMirrorResBack(bool isMy ,int pos)
        {
            if(isMy == _info.isOurGuild)
            {
                if (pos == -1 || pos == _info.pos)
                {
                    _heroItem.CallpublicMethod("Init", _info.mirrorInfo.mirrorInfo);
                }
            }
        }

        public override void Start()
        {
        }
    }
}
