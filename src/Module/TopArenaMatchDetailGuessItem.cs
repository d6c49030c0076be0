/*
 * Shows one contestant's card during the guessing stage of a top arena match group, and lets the
 * local player back that contestant with a stake. Awake caches child widgets by path. Init then
 * fills name, level and head from a robot definition or the user cache, resets the stake tabs and
 * starts the fight-power lookup. Handlers hooked in OnEnable and removed in OnDisable later
 * deliver user info, defence info, formation mirrors and support results. Each handler filters by
 * this card's UserId or FightGroup. Those replies overwrite three per-slot power fields, and the
 * shown fight power is their sum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.App.Net;
using Dalnoro.App.Util;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;

namespace Dalnoro.Module {
    public class TopArenaMatchDetailGuessItem : IGameHotFixItemInterface {

        /// <summary>
        /// The contestant shown on this card, set by Init; every event handler compares incoming
        /// user ids or fight groups against it, because all cards listen to the same shared events.
        /// </summary>
        private TopArenaChampionInfo Info;
        private PlayerHeadIcon headIcon;
        private UILabel nicknameLabel;
        private UILabel levelLabel;
        private UILabel fightPowerLabel;
        private UILabel supportLabel;
        private TabBar supportTabBar;
        private GameObject formationBtn, supportBtn, supportedGo, supportRoot;
        private Transform title;
        private Transform _honorShow;
        /// <summary>
        /// The shown power is the sum of three slots: power1 holds the champion lineup (or the
        /// TopArenaExtra fallback), power2 holds TopArenaExtra1 and power3 holds TopArenaExtra2.
        /// For example, 1200 + 800 + 0 shows 2000 while the third reply is still pending.
        /// </summary>
        private int power => power1 + power2 + power3;
        private int power1 = 0, power2 = 0, power3 = 0;

        public override void Awake() {
            headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("HeadIcon"));
            nicknameLabel = transform.Find("Nickname").GetComponent<UILabel>();
            levelLabel = transform.Find("Level/Label").GetComponent<UILabel>();
            fightPowerLabel = transform.Find("FightPower/Label").GetComponent<UILabel>();
            supportRoot = transform.Find("SupportRoot").gameObject;
            supportLabel = transform.Find("Support/Label").GetComponent<UILabel>();
            // The tab bar is initialized here so that Init can set SelectIndex on it later.
            supportTabBar = supportRoot.transform.Find("SupportTabBar").AddComponent<TabBar>();
            supportTabBar.Initialize();
            supportBtn = supportRoot.transform.Find("SupportBtn").gameObject;
            formationBtn = transform.Find("FormationBtn").gameObject;
            supportedGo = transform.Find("Supported").gameObject;
            title = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("HonorShowExtend");
        }

        public void Init(TopArenaChampionInfo info) {
            Info = info;
            headIcon.Init(info.HeadImgId, info.HeadBorderId, info.HeadPath);
            headIcon.levelLabel = info.Level.ToString();
            // Robots read name and level from a static definition. Real players come from the user
            // cache, or from a request whose reply reaches UserManager_OnUserInfoResult.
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
                    // On a cache miss the labels stay as they are until the reply arrives through
                    // UserManager_OnUserInfoResult.
                    HotUserManager.ReqUserInfo(info.UserId, false);
                }
            }
            // SelectIndex 0 is set while forcedSelect is raised, and the flag is lowered right
            // after, so every Init puts the stake choice back on the first tab.
            supportTabBar.forcedSelect = true;
            supportTabBar.SelectIndex = 0;
            supportTabBar.forcedSelect = false;
            // Order of the three calls: write the stake amounts onto the tabs, then show or hide
            // the support controls from the group's record, then show how much backing this
            // contestant has.
            SetSupportNum();
            SetSupportState();
            RefreshSupportNum();

            // The slots are zeroed before the lookup so that a reused card does not add in the
            // previous contestant's power.
            power1 = 0;
            power2 = 0;
            power3 = 0;
            if (ProjectSetting.IsRobot(info.UserId)) {
                ArenaDefenceInfo defenceInfo;
                // A robot's power comes from stored TopArenaExtra defence info, and only into
                // power1; if the lookup fails, the label stays at 0.
                if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(info.UserId, out defenceInfo, false, (int)FightWayType.TopArenaExtra)) {
                    power1 = (int)defenceInfo.fightPower;
                }
            } else {
                // For real players, mirrors for all four fight ways in fightWayList are requested.
                // The replies come later through OnRequestFormationMirror, so the label set below
                // first shows 0.
                HotFormationHandler.RequestFormationMirror(info.UserId, fightWayList);
            }
            fightPowerLabel.text = power.ToString();
        }

        /// <summary>
        /// TopArenaExtra is listed with the three slot ways, but OnRequestFormationMirror uses it
        /// only as a fallback when the other three sum to zero.
        /// </summary>
        List<int> fightWayList = new List<int>() {
            (int)FightWayType.TopArenaChamp,
            (int)FightWayType.TopArenaExtra1,
            (int)FightWayType.TopArenaExtra2,
            (int)FightWayType.TopArenaExtra
        };


        public override void OnDestory() {

        }

        /// <summary>
        /// Removes exactly the handlers added in OnEnable, so a hidden card stops reacting to the
        /// shared broadcasts.
        /// </summary>
        public override void OnDisable() {
            UserManager.OnUserInfoResult -= UserManager_OnUserInfoResult;
            UIEventListener.Get(formationBtn).onClick -= OnClickFormationBtn;
            UIEventListener.Get(supportBtn).onClick -= OnClickSupportBtn;
            FightManager.formationHandler.OnDefenceInfoBack -= FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnRequestFormationMirror -= OnRequestFormationMirror;
            HotfixArenaManager.topArenaHandler.OnSupportSuccess -= OnSupportSuccess;
        }

        public override void OnEnable() {
            UserManager.OnUserInfoResult += UserManager_OnUserInfoResult;
            UIEventListener.Get(formationBtn).onClick += OnClickFormationBtn;
            UIEventListener.Get(supportBtn).onClick += OnClickSupportBtn;
            FightManager.formationHandler.OnDefenceInfoBack += FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnRequestFormationMirror += OnRequestFormationMirror;
            HotfixArenaManager.topArenaHandler.OnSupportSuccess += OnSupportSuccess;
        }

        /// <summary>
        /// The slot is chosen by fight way type. A reply for this user with any other way type
        /// still rewrites the label, just with an unchanged sum.
        /// </summary>
        private void FormationHandler_OnDefenceInfoBack(ArenaDefenceInfo info) {
            if (info.userId == Info.UserId) {
                if (info.fightWayType == (int)FightWayType.TopArenaChamp) {
                    power1 = (int)info.fightPower;
                } else if (info.fightWayType == (int)FightWayType.TopArenaExtra1) {
                    power2 = (int)info.fightPower;
                } else if (info.fightWayType == (int)FightWayType.TopArenaExtra2) {
                    power3 = (int)info.fightPower;
                }
                fightPowerLabel.text = power.ToString();
            }
        }

        public override void Start() {

        }

        void OnClickFormationBtn(GameObject go) {
            UIManager.ShowModule(HotfixUIModuleName.TopArenaChampFormationPanel, Info.UserId);
        }

        /// <summary>
        /// Checks run in order: already supported in this group, no tab selected, zero stake, and
        /// too few of item 2u. Each failure shows a message and stops; a confirmation is shown only
        /// when all checks pass.
        /// </summary>
        void OnClickSupportBtn(GameObject go) {
            TopArenaSupportRecordInfo recordInfo;
            if (HotfixArenaManager.topArenaHandler.HasSupport(Info.FightGroup, out recordInfo)) {
                UIManager.ShowFloatTips("该组比赛已经支持过!", 1.0f);
                return;
            }
            if (supportTabBar.SelectIndex < 0) {
                UIManager.ShowFloatTips("请选择支持数量!", 1.0f);
                return;
            }
            // TopArenaUtil maps the selected tab index to a stake amount. A result of zero is
            // treated the same as no selection.
            int supportNum = TopArenaUtil.GetSupportNumByIndex(supportTabBar.SelectIndex);
            if (supportNum == 0) {
                UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("请选择支持数量!"));
                return;
            }
            if (ItemManager.GetItemCount(2u) < supportNum) {
                AlertInfo info = new AlertInfo();
                info.message = LangDefined.GetText("勾玉不足!");
                UIManager.ShowAlert("DefaultAlertPanel", info);
                return;
            }
            // The confirmation names whatever the nickname label shows at that moment.
            string str = string.Format(LangDefined.GetText("是否花费{0}勾玉支持{1}"), supportNum, nicknameLabel.text);
            // The request is sent only from the confirm callback, which captures supportNum. The
            // card updates later in OnSupportSuccess, not here.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", str, (o) => {
                HotfixArenaManager.topArenaHandler.ReqSupport(Info.FightGroup, Info.UserId, supportNum);
            });
        }


        void UserManager_OnUserInfoResult(UserInfo info) {
            if (info.userId == Info.UserId) {
                RefreshUserInfo(info);
            }
        }


        /// <summary>
        /// Any success in this card's group refreshes the card, whoever was backed, so the other
        /// contestant's card also hides its stake controls.
        /// </summary>
        private void OnSupportSuccess(int fightGroup, uint userId, int supportNum) {
            if (fightGroup == this.Info.FightGroup) {
                RefreshSupportNum();
                SetSupportState();
            }
        }

        void RefreshUserInfo(UserInfo info) {
            this.nicknameLabel.text = info.nickName;
            this.levelLabel.text = info.level.ToString();
            string titleId;
            // Title and honor ids are read as strings from passHotData and converted to uint
            // before being drawn.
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

        void RefreshSupportNum() {
            supportLabel.text = HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.UserId).ToString();
        }

        /// <summary>
        /// Once the group has a support record, the stake controls hide on both cards, and the
        /// Supported mark shows only where the record's UserId matches. For example, backing A
        /// shows the mark on A's card; B's card shows neither the controls nor the mark.
        /// </summary>
        private void SetSupportState() {
            TopArenaSupportRecordInfo info;
            bool result = HotfixArenaManager.topArenaHandler.HasSupport(Info.FightGroup, out info);
            supportRoot.SetActive(!result);
            supportedGo.SetActive(result && info.UserId == Info.UserId);
        }

        private void SetSupportNum() {
            // Only min(configured stakes, tab count) labels are written. For example, 4 configured
            // stakes and 3 tabs fill 3 labels and ignore the fourth value.
            var len = Mathf.Min(HotProjectDefined.topArena_coinsBet.Length, supportTabBar.items.Count);
            for (int i = 0; i < len; i++) {
                supportTabBar.items[i].target.transform.Find("Label").GetComponent<UILabel>().text = HotProjectDefined.topArena_coinsBet[i].ToString();
            }
        }

        public void RefreshUI() {
            // Calls made before Init do nothing, since there is no group or user to query yet.
            if (Info != null) {
                RefreshSupportNum();
            }
        }

        /// <summary>
        /// The first pass fills the champion and extra slots from this user's mirrors. If their sum
        /// is still zero, a second pass puts the TopArenaExtra mirror into power1. For example,
        /// three empty slots plus a TopArenaExtra mirror of 5000 show 5000.
        /// </summary>
        private void OnRequestFormationMirror(List<FightMirrorInfo> mirrorInfos) {
            var isFind = false;
            // A null or empty reply returns without touching the label.
            if (mirrorInfos == null || mirrorInfos.Count == 0) {
                return;
            }
            for (int i = 0; i < mirrorInfos.Count; i++) {
                if (mirrorInfos[i].userId == Info.UserId) {
                    isFind = true;
                    if (mirrorInfos[i].formationType == (int)FightWayType.TopArenaChamp) {
                        power1 = GetFightPower(mirrorInfos[i]);
                    } else if (mirrorInfos[i].formationType == (int)FightWayType.TopArenaExtra1) {
                        power2 = GetFightPower(mirrorInfos[i]);
                    } else if (mirrorInfos[i].formationType == (int)FightWayType.TopArenaExtra2) {
                        power3 = GetFightPower(mirrorInfos[i]);
                    }
                }
            }
            if (power == 0) {
                for (int i = 0; i < mirrorInfos.Count; i++) {
                    if (mirrorInfos[i].userId == Info.UserId) {
                        isFind = true;
                        if (mirrorInfos[i].formationType == (int)FightWayType.TopArenaExtra) {
                            power1 = GetFightPower(mirrorInfos[i]);
                        }
                    }
                }
            }
            // The label is rewritten only when at least one mirror belonged to this card's user;
            // replies meant for other cards leave it alone.
            if (isFind) {
                fightPowerLabel.text = power.ToString();
            }
        }

        /// <summary>
        /// Prefers a precomputed, nonzero MirrorAllFight value on the first hero. Otherwise it sums
        /// the heroes' fightPower and adds the first pet mirror's power. For example, heroes at 300
        /// and 400 plus a pet at 100 give 800. A null mirror gives 0.
        /// </summary>
        private int GetFightPower(FightMirrorInfo mirror) {
            if (mirror == null) {
                return 0;
            }
            if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("MirrorAllFight")) {
                var fight = mirror.heroList[0].passHotData["MirrorAllFight"].ToInt32();
                if (fight != 0) {
                    return fight;
                }
            }
            var heros = new List<HeroInfo>();
            for (int i = 0; i < mirror.heroList.Count; i++) {
                heros.Add(mirror.heroList[i].info);
            }
            var heroFight = GetHeroFightPwer(heros);
            var petFight = 0;
            // Only the first entry of the parsed pet list counts toward the total.
            if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("PetList")) {
                var petListStr = mirror.heroList[0].passHotData["PetList"];
                if (!string.IsNullOrEmpty(petListStr)) {
                    var petMirroInfos = HotFormationHandler.GetPetMirrorInfo(petListStr);
                    if (petMirroInfos != null && petMirroInfos != null && petMirroInfos.Count > 0) {
                        petFight = petMirroInfos[0].fightPower;
                    }
                }
            }
            var allFight = heroFight + petFight;
            return allFight;
        }

        /// <summary>
        /// Plain sum of each hero's fightPower; an empty list gives 0.
        /// </summary>
        private int GetHeroFightPwer(List<HeroInfo> infos) {
            int power = 0;
            for (int i = 0; i < infos.Count; i++) {
                power += infos[i].fightPower;
            }
            return power;
        }

    }
}
