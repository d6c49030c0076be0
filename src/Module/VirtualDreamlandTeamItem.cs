/*
 * Fills one team member row and handles its two buttons. Init shows the name, head icon, title and
 * honor, and shows the set button on the player's own row and the look button on the others. Look
 * subscribes to the user info result, requests the member's data and opens the info panel once the
 * matching reply arrives. Set opens the team formation screen in save mode.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.App.VirtualDreamland;

namespace Dalnoro.Module
{
    public class VirtualDreamlandTeamItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Created on the first Init with data and reused afterwards.
        /// </summary>
        private PlayerHeadIcon _icon;
        private UILabel _nameLabel;
        private Transform _titleShowExtend;
        private Transform _honorShowExtend;
        private GameObject _setButton;
        private GameObject _lookButton;

        /// <summary>
        /// A null value leaves the widgets as they were; both the look handler and the user info
        /// callback skip while it is null.
        /// </summary>
        private FriendTeamMemberInfo _memberInfo;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();

            _titleShowExtend = transform.Find("TitleShowExtend");
            _honorShowExtend = transform.Find("HonorShowExtend");
            _setButton = transform.Find("SetButton").gameObject;
            _lookButton = transform.Find("LookButton").gameObject;
        }

        public void Init(FriendTeamMemberInfo memberInfo)
        {
            _memberInfo = memberInfo;

            if (_memberInfo != null)
            {
                _nameLabel.text = _memberInfo.Nickname;

                
                if (_icon == null)
                {
                    // Added lazily to the HeadIcon child and sized 60 by 60 once, so repeated Init
                    // calls only re-fill it.
                    _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("HeadIcon").gameObject);
                    _icon.SetSize(60,60);
                }
                _icon.Init(_memberInfo.HeadImgId, _memberInfo.HeadBorder, string.Empty, (byte)PlayerHeadIcon.PlayerHeadType.World);
                _icon.levelLabel = _memberInfo.Level.ToString();

                UIUtil.AddTitle(_titleShowExtend, memberInfo.TitleId, false, (byte)PlayerHeadGroup.ItemFrameType.FourPlayer);
                // A zero HonorId hides the honor slot, so a reused row drops the previous member's
                // honor.
                if (memberInfo.HonorId > 0)
                {
                    HotfixUIUtil.AddHonor(_honorShowExtend, memberInfo.HonorId, false, (byte)PlayerHeadGroup.ItemFrameType.FourPlayer);
                }
                else
                {
                    HotfixUIUtil.HideHonor(_honorShowExtend);
                }
                

                // Exactly one of the two buttons is visible: set on the player's own row, look on
                // every other row.
                if (_memberInfo.userId == UserManager.roleId)
                {
                    _setButton.SetActive(true);
                    _lookButton.SetActive(false);
                }
                else
                {
                    _setButton.SetActive(false);
                    _lookButton.SetActive(true);
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_setButton).onClick -= OnSetClick;
            UIEventListener.Get(_lookButton).onClick -= OnLookClick;

            // Also removed here, so a reply that arrives after the row is disabled does not open
            // the panel.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_setButton).onClick += OnSetClick;
            UIEventListener.Get(_lookButton).onClick += OnLookClick;
        }

        private void OnLookClick(GameObject go)
        {
            if (_memberInfo != null)
            {
                // Removing before adding keeps a single subscription however often the button is
                // clicked.
                UserManager.OnUserInfoResult -= OnUserInfoResult;
                UserManager.OnUserInfoResult += OnUserInfoResult;

                UserManager.RequestUserInfo(_memberInfo.userId);
            }
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            if (obj != null)
            {
                if (_memberInfo != null)
                {
                    // Replies for other users are ignored and keep the subscription; the matching
                    // reply unsubscribes before opening the panel.
                    if (obj.userId == _memberInfo.userId)
                    {
                        UserManager.OnUserInfoResult -= OnUserInfoResult;

                        UIManager.ShowModule("UserOtherInfoPanel", obj, false, (int)FightDefineType.FormationType.Team);
                    }
                }
            }
        }

        private void OnSetClick(GameObject go)
        {
            FightParam param = new FightParam();
            // Without a team formation, loadSourceFightType is set to team; otherwise it keeps its
            // default.
            if (!FightManager.formationHandler.HasFormation(FightDefineType.FormationType.Team))
            {
                param.loadSourceFightType = FightDefineType.LoadSourceFightType.team;
            }
            param.fightWayType = FightDefineType.FightWayType.Team;
            param.showEnemy = false;
            param.goLabelDes = LangDefined.GetText("保存");
            param.isSaveMode = true;
            // The level's bgPreview picks the scene; without a level definition a random fight
            // scene is used.
            if (VirtualDreamlandTeamManager.levelDefinition != null)
            {
                param.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(VirtualDreamlandTeamManager.levelDefinition.bgPreview);
            }
            else
            {
                param.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            }

            UIManager.ShowModule("FightSettingPanel2", param);
        }
 
        public override void Start()
        {
        }
    }
}
