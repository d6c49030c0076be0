/*
 * Shows the preparation stage of a top arena match group: a parent view holding two contestant
 * cards and the group's time, plus the card type itself. The parent's Awake builds a card on
 * "Left" and on "Right" through HotfixItem, and its Init passes the group's first and second
 * contestants to them. A card fills in identity like the guessing card, but reveals fight power
 * only when the contestant is the local player, who also gets a button to edit the champion
 * lineup. A rival's power shows as "???". Lineup saves and user info replies arrive through
 * handlers hooked in OnEnable.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.App.Fight;
using Dalnoro.App.Util;

namespace Dalnoro.Module {
    public class TopArenaMatchDetailPrepare : IGameHotFixItemInterface {

        TopArenaMatchDetailPrepareItem left, right;

        UILabel timeLabel;

        public override void Awake() {
            timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            // hotfixName is set before InitAwake, and panel is read only after it, cast to the
            // card type.
            HotfixItem item = transform.Find("Left").AddComponent<HotfixItem>();
            item.hotfixName = typeof(TopArenaMatchDetailPrepareItem).Name;
            item.InitAwake();
            left = item.panel as TopArenaMatchDetailPrepareItem;
            item = transform.Find("Right").AddComponent<HotfixItem>();
            item.hotfixName = typeof(TopArenaMatchDetailPrepareItem).Name;
            item.InitAwake();
            right = item.panel as TopArenaMatchDetailPrepareItem;
        }

        public void Init(TopArenaChampionGroupInfo info) {
            left.Init(info.first);
            right.Init(info.second);
            // The time label shows GetGuessTime of the group time, formatted by TopArenaUtil.ToStr
            // with mode 0.
            timeLabel.text = TopArenaUtil.ToStr(TopArenaUtil.GetGuessTime(info.Time), 0);
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {

        }

        public override void OnEnable() {

        }

        public override void Start() {

        }

    }

    /// <summary>
    /// One contestant card in the preparation stage; only the local player's card shows live fight
    /// power.
    /// </summary>
    public class TopArenaMatchDetailPrepareItem : IGameHotFixItemInterface {

        private TopArenaChampionInfo Info;
        private PlayerHeadIcon headIcon;
        private UILabel nicknameLabel;
        private UILabel levelLabel;
        private UILabel fightPowerLabel;
        private UILabel prepareLabel;
        private GameObject competitor;
        private GameObject setBtn;
        private Transform title;
        private Transform _honorShow;
        private int power => power1 + power2 + power3;
        private int power1 = 0, power2 = 0, power3 = 0;

        public override void Awake() {
            headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("HeadIcon"));
            nicknameLabel = transform.Find("Nickname").GetComponent<UILabel>();
            levelLabel = transform.Find("Level/Label").GetComponent<UILabel>();
            fightPowerLabel = transform.Find("FightPower/Label").GetComponent<UILabel>();
            prepareLabel = transform.Find("PrepareLabel").GetComponent<UILabel>();
            competitor = transform.Find("Competitor").gameObject;
            setBtn = transform.Find("Competitor/SetBtn").gameObject;
            title = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("HonorShowExtend");
        }

        public void Init(TopArenaChampionInfo info) {
            Info = info;
            headIcon.Init(info.HeadImgId, info.HeadBorderId, info.HeadPath);
            headIcon.levelLabel = info.Level.ToString();
            if (ProjectSetting.IsRobot(info.UserId)) {
                TopArenaRobotDefinition def = TopArenaDefined.GetInstance().GetRobotDefById(info.UserId);
                if (def != null) {
                    RefreshRobotInfo(def);
                }
            } else {
                UserInfo userInfo = UserManager.GetUserCacheInfo(info.UserId);
                if (userInfo != null) {
                    RefreshUserInfo(userInfo);
                } else {
                    HotUserManager.ReqUserInfo(info.UserId, false);
                }
            }
            // The slots are zeroed and the label written so that a reused card drops old values;
            // both branches below then overwrite the label.
            power1 = 0;
            power2 = 0;
            power3 = 0;
            fightPowerLabel.text = power.ToString();
            // The card counts as the local player's when its UserId equals UserManager.roleId;
            // only then are the lineup button and power shown.
            if (info.UserId == UserManager.roleId) {
                competitor.SetActive(true);
                prepareLabel.gameObject.SetActive(false);
                RefreshFomation();
            } else {
                competitor.SetActive(false);
                prepareLabel.gameObject.SetActive(true);
                // No request is made for a rival's power at this stage; the value stays masked.
                fightPowerLabel.text = "???";
            }
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {
            UserManager.OnUserInfoResult -= UserManager_OnUserInfoResult;
            FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;
            UIEventListener.Get(setBtn).onClick -= OnClickSetBtn;
        }

        public override void OnEnable() {
            UserManager.OnUserInfoResult += UserManager_OnUserInfoResult;
            FightManager.formationHandler.OnFormationSave += FormationHandler_OnFormationSave;
            UIEventListener.Get(setBtn).onClick += OnClickSetBtn;
        }

        public override void Start() {

        }

        /// <summary>
        /// Reads the three slot powers from the local formation handler without any network call,
        /// then shows their sum. For example, 1500 + 900 + 600 shows 3000.
        /// </summary>
        void RefreshFomation() {
            power1 = FightManager.formationHandler.GetFightPower((int)FightWayType.TopArenaChamp);
            power2 = FightManager.formationHandler.GetFightPower((int)FightWayType.TopArenaExtra1);
            power3 = FightManager.formationHandler.GetFightPower((int)FightWayType.TopArenaExtra2);
            fightPowerLabel.text = power.ToString();
        }


        /// <summary>
        /// Opens the lineup panel in save mode for the champion fight way, with a random fight
        /// scene. Saving raises OnFormationSave, which refreshes this card's power.
        /// </summary>
        void OnClickSetBtn(GameObject go) {
            FightParam param = new FightParam();
            param.fightWayType = (int)FightWayType.TopArenaChamp;
            param.goLabelDes = LangDefined.GetText("保存");//保存阵型
            param.isSaveMode = true;
            param.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            UIManager.ShowModule(HotfixUIModuleName.TopArenaFormationPanel, param);
        }

        void UserManager_OnUserInfoResult(UserInfo info) {
            if (info.userId == Info.UserId) {
                RefreshUserInfo(info);
            }
        }

        void RefreshUserInfo(UserInfo info) {
            this.nicknameLabel.text = info.nickName;
            this.levelLabel.text = info.level.ToString();
            string titleId;
            info.passHotData.TryGetValue("TitleId", out titleId);
            UIUtil.AddTitle(this.title, titleId.ToUInt32(), false, 2, 1);
            string honorId;
            info.passHotData.TryGetValue("HonorId", out honorId);
            HotfixUIUtil.AddHonor(this._honorShow, honorId.ToUInt32(), false, 2, 1);
        }

        void RefreshRobotInfo(TopArenaRobotDefinition def) {
            nicknameLabel.text = def.name;
            levelLabel.text = def.level.ToString();

        }

        /// <summary>
        /// On the local player's own card, any lineup save re-reads all three slots, so edits show
        /// at once without checking which slot changed; a rival's card keeps its mask.
        /// </summary>
        void FormationHandler_OnFormationSave(FightSettingInfo info) {
            // The null check makes saves that happen before Init have no effect.
            if (Info != null && Info.UserId == UserManager.roleId) {
                RefreshFomation();
            }
        }

    }
}
