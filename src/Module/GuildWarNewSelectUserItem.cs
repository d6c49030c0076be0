/*
 * One candidate row in the member picker that assigns a guild member to a fort position. Init
 * stores the member, the target fort and an optional source member, then RefreshUI fills in the
 * head icon, level, name, power, position name and hero formation. Clicking the row asks for
 * confirmation when the member already holds a position, then calls GuildWarNewManager.ChangeFort
 * and hides the picker. While enabled, the row listens to OnMirrorRes and reloads the formation
 * when mirror data for its side and position arrives.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildWarNewSelectUserItem : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        UILabel _nameLabel;

        UILabel _fightLabel;

        UILabel _dataLabel;

        PlayerHeadIcon _icon;

        GuildWarHeroFormationItem _heroItem;

        GuildWarNewUserInfo _info;

        GuildWarNewFortInfo _fortInfo;

        GuildWarNewUserInfo _sourceUserInfo;

        public override void Awake()
        {
            _nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            _heroItem = this.transform.Find("Heros/GuildWarHeroFormationItem").gameObject.AddComponent<GuildWarHeroFormationItem>();
            _fightLabel = this.transform.Find("FightLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.transform.Find("Icon").gameObject);
            _dataLabel = this.transform.Find("DataLabel").GetComponent<UILabel>();
        }

        public void RefreshUI()
        {
            if (_info != null)
            {
                _icon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath);
                _icon.SetSize(80, 80);
                _icon.levelLabel = "lv." + _info.userInfo.level.ToString();
                _nameLabel.text = _info.userInfo.nickName;
                _fightLabel.text = _info.fightPower.ToString();
                _dataLabel.text = GuildWarNewManager.GetPosName(_info.pos);
                // The formation item's _iconSize field and Init method are reached through
                // ClassPrivateTool by name, so these strings must match the members of
                // GuildWarHeroFormationItem.
                ClassPrivateTool.SetPrivateField(_heroItem, "_iconSize", 7000, null);
                ClassPrivateTool.CallpublicMethod(_heroItem, "Init", new object[] { _info.mirrorInfo.mirrorInfo });
            }
        }

        public void Init(GuildWarNewUserInfo info, GuildWarNewFortInfo fortInfo, GuildWarNewUserInfo sourceUserInfo)
        {
            this._info = info;
            this._fortInfo = fortInfo;
            this._sourceUserInfo = sourceUserInfo;
            RefreshUI();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            GuildWarNewManager.OnMirrorRes -= OnMirrorResBack;
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnMirrorRes += OnMirrorResBack;
            UIEventListener.Get(this.gameObject).onClick += OnItemClick;
        }

        void OnItemClick(GameObject go)
        {
            // pos -1 means the member holds no position, and such members are moved without a
            // prompt.
            if (_info.pos != -1)
            {
                // myForts is indexed by the member's pos. If that fort's own pos is above 0, the
                // prompt names the fort; otherwise a standby prompt is shown. Both prompts run
                // OnConfirm when accepted.
                var fortInfo = GuildWarNewManager.myForts[_info.pos];
                if (fortInfo.pos > 0)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format("该会员已经驻守{0},是否确定更换位置？", fortInfo.defintion.name),
                        OnConfirm);
                }
                else
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format("该会员候补中,是否确定更换位置？"), OnConfirm);
                }
            }
            else
            {
                ChangePosition();
            }
        }

        void OnConfirm(object obj)
        {
            ChangePosition();
        }

        void ChangePosition()
        {
            // When a source member was given, it is passed as a third argument. In both cases the
            // picker panel is closed afterwards.
            if (_sourceUserInfo == null)
            {
                GuildWarNewManager.ChangeFort(_info, _fortInfo.pos);
            }
            else
            {
                GuildWarNewManager.ChangeFort(_info, _fortInfo.pos, _sourceUserInfo);
            }
            UIManager.HideModule(HotfixUIModuleName.GuildWarNewSelectUserPanel);
        }

        void OnMirrorResBack(bool isMy, int pos)
        {
            // Mirror updates count only for the same side, matched through isOurGuild. pos -1
            // matches every row; any other pos matches only the member at that position.
            if (isMy == _info.isOurGuild)
            {
                if (pos == -1 || pos == _info.pos)
                {
                    ClassPrivateTool.CallpublicMethod(_heroItem, "Init", new object[] { _info.mirrorInfo.mirrorInfo });
                }
            }
        }

        public override void Start()
        {

        }
    }
}
