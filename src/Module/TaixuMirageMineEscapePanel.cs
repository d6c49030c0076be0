/*
 * Shows the screen a player sees while held as a slave in the Taixu mirage mine. It has the
 * owner's head, name, ID and defence formation, a per-second countdown of time left, and Escape
 * and send-help buttons. Init blanks the fields and then, if TaiXuMirageMineManager reports a
 * slave state, uses cached owner info and formation or requests them. The user-info and defence
 * handlers fill in later replies for the owner. Tick and event subscriptions are added in OnEnable
 * and removed in OnDisable in matching pairs. Escape passes an optional confirm and the fight
 * settings module, whose callback sends the escape request, and the panel closes itself after a
 * won escape.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Prefs;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class TaixuMirageMineEscapePanel : IGameHotFixPanelInterface
    {
        GameObject saveBtn;
        GameObject escapeBtn;
        UILabel slaveOwnerNameLabel;
        UILabel slaveTimeLabel;
        FriendInfoFormationGroup formationGroup;
        TopArenaChampFormationPetItem petItem;

        PlayerHeadIcon _playerHeadIcon;
        UILabel _nameLabel;
        UILabel _idLabel;
        UILabel _fightLabel;

        public override void Awake()
        {
            _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
            // The head size is set once here; Init and Clear calls later do not change it.
            _playerHeadIcon.SetSize(100, 100);
            // _nameLabel and slaveOwnerNameLabel both resolve to the same NameLabel. SetDefault
            // blanks it and RefreshUI writes the owner's nickname into it.
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _idLabel = transform.Find("IDLabel/Label").GetComponent<UILabel>();
            maskClickClose = false;
            slaveOwnerNameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            slaveTimeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            escapeBtn = transform.Find("EscapeBtn").gameObject;
            saveBtn = transform.Find("SaveBtn").gameObject;
            formationGroup = transform.Find("Formation/Heros").AddComponent<FriendInfoFormationGroup>();
            petItem = transform.Find("Formation/Pet/PetItem").AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name)
                .panel as TopArenaChampFormationPetItem;
            _fightLabel = transform.Find("Formation/FightPower").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Blanking first keeps a previous opening's owner data from showing while requests are
            // pending.
            SetDefault();
            if (TaiXuMirageMineManager.IsSlave())
            {
                // Cached owner info is merged into SlaveOwner. Otherwise it is requested, and
                // UserManager_OnUserInfoResult merges the reply.
                UserInfo uInfo = UserManager.GetUserCacheInfo(TaiXuMirageMineManager.SlaveOwner.userId);
                if (uInfo == null)
                {
                    HotUserManager.ReqUserInfo(TaiXuMirageMineManager.SlaveOwner.userId, false);
                }
                else
                {
                    TaiXuMirageMineManager.SlaveOwner.AddUserInfo(uInfo);
                }
                ArenaDefenceInfo info;
                // HasFormatin fills info when the formation is already known. On a miss the
                // request is sent and RefreshSlaveOwnerFormation still runs with the out value,
                // clearing the formation area when it is null.
                if (!HotfixArenaManager.topArenaHandler.HasFormatin(TaiXuMirageMineManager.SlaveOwner.userId, (int)FightWayType.TaixuMirageMineRelieveAttack, out info))
                {
                    HotfixArenaManager.topArenaHandler.ReqFormation(TaiXuMirageMineManager.SlaveOwner.userId, new int[] { (int)FightWayType.TaixuMirageMineRelieveAttack });
                }
                RefreshSlaveOwnerFormation(info);
            }
            // RefreshUI runs whether or not the player is a slave and reads SlaveOwner in both
            // cases.
            RefreshUI();
        }

        /// <summary>
        /// Redraws the countdown and the owner header from TaiXuMirageMineManager.SlaveOwner. Init
        /// calls it, as do the state-change, fight-result and user-info handlers.
        /// </summary>
        private void RefreshUI()
        {
            //update
            SecondsUpdate();
            slaveOwnerNameLabel.text = TaiXuMirageMineManager.SlaveOwner.nickname;
            // Owner heads are drawn from id and border only, with no custom head path.
            _playerHeadIcon.Init(TaiXuMirageMineManager.SlaveOwner.headImgId, TaiXuMirageMineManager.SlaveOwner.headBorder, string.Empty,(byte)1);
            _idLabel.text = TaiXuMirageMineManager.SlaveOwner.userId.ToString();
        }

        /// <summary>
        /// A null info clears heroes, pet and power, so the owner's formation area stays empty
        /// until OnDefenceInfoBack supplies it.
        /// </summary>
        private void RefreshSlaveOwnerFormation(ArenaDefenceInfo info)
        {
            if (info == null)
            {
                formationGroup.Clear();
                petItem.Init(null);
                _fightLabel.text = string.Empty;
                return;
            }
            formationGroup.Init(info.heros);
            _fightLabel.text = info.fightPower.ToString();
            PetNewInfo pi = null;
            //Pet Info
            object data;
            // Only the first pet in the PetList entry is shown; a missing or empty list clears the
            // slot.
            if (info.emptyHotObject != null && info.emptyHotObject.TryGetValue("PetList", out data))
            {
                List<PetNewInfo> petList = data as List<PetNewInfo>;
                if (petList != null && petList.Count > 0)
                {
                    pi = petList[0];
                }
            }
            petItem.Init(pi);
        }

        /// <summary>
        /// The countdown label is not cleared here because RefreshUI rewrites it through
        /// SecondsUpdate straight after.
        /// </summary>
        private void SetDefault()
        {
            _nameLabel.text = string.Empty;
            _idLabel.text = string.Empty;
            _playerHeadIcon.Clear();
            _fightLabel.text = string.Empty;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsUpdate);
            UIEventListener.Get(escapeBtn).onClick -= OnClickEscapeBtn;
            UIEventListener.Get(saveBtn).onClick -= OnClicSendBtn;
            FightManager.formationHandler.OnDefenceInfoBack -= FormationHandler_OnDefenceInfoBack;
            UserManager.OnUserInfoResult -= UserManager_OnUserInfoResult;
            TaiXuMirageMineManager.OnLocalStateChange -= OnLocalStateChange;
            TaiXuMirageMineManager.OnFightSuccess -= OnFightSuccess;
        }

        public override void OnEnable()
        {
            // Tick calls SecondsUpdate once per second while the panel is enabled, so the
            // countdown advances.
            Tick.AddSecondsInvoke(SecondsUpdate);
            UIEventListener.Get(escapeBtn).onClick += OnClickEscapeBtn;
            UIEventListener.Get(saveBtn).onClick += OnClicSendBtn;
            FightManager.formationHandler.OnDefenceInfoBack += FormationHandler_OnDefenceInfoBack;
            UserManager.OnUserInfoResult += UserManager_OnUserInfoResult;
            TaiXuMirageMineManager.OnLocalStateChange += OnLocalStateChange;
            TaiXuMirageMineManager.OnFightSuccess += OnFightSuccess;
        }

        private void SecondsUpdate()
        {
            // The remaining slave time comes from the manager and is formatted by its ShowTime.
            long timeLeft = TaiXuMirageMineManager.GetBeSlaveLeftTime();
            slaveTimeLabel.text = TaiXuMirageMineManager.ShowTime(timeLeft);
        }

        private void OnLocalStateChange(TaixuMineLocalStateType type)
        {
            RefreshUI();
        }

        private void OnFightSuccess(TaiXuMirageMineFightType type, bool win)
        {
            // Only a won Escape fight closes the panel; a loss or any other fight type just
            // redraws it.
            if (type == TaiXuMirageMineFightType.Escape && win)
            {
                UIManager.HideModule(HotfixUIModuleName.TaixuMirageMineEscapePanel);
            }
            else
            {
                RefreshUI();
            }
        }

        private void FormationHandler_OnDefenceInfoBack(ArenaDefenceInfo obj)
        {
            if (obj == null) { return; }
            // Defence replies for other users or other fight ways are ignored.
            if (obj.userId == TaiXuMirageMineManager.SlaveOwner.userId && obj.fightWayType == (int)FightWayType.TaixuMirageMineRelieveAttack)
            {
                RefreshSlaveOwnerFormation(obj);
            }
        }

        private void UserManager_OnUserInfoResult(UserInfo obj)
        {
            if (obj == null)
            {
                return;
            }
            // Owner info is merged only while the player is still a slave and the reply is for the
            // current owner.
            if (TaiXuMirageMineManager.IsSlave() && obj.userId == TaiXuMirageMineManager.SlaveOwner.userId)
            {
                TaiXuMirageMineManager.SlaveOwner.AddUserInfo(obj);
                RefreshUI();
            }
        }

        public override void Start()
        {
        }

        private void OnClickEscapeBtn(GameObject go)
        {
            // With no action times left, a tip is shown and nothing else happens.
            if (TaiXuMirageMineManager.GetLeftActionTimes() <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("剩余行动次数不足"));
                return;
            }
            // If the stored no-alert time for the TaiXuMine type falls within today, the fight
            // setup opens directly. Otherwise a confirm alert with a do-not-remind-today option
            // comes first.
            if (TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)NoAlertSetType.TaiXuMine, 0)))
            {
                EnterFight();
            }
            else
            {
                var info = new AlertInfo();
                info.title = LangDefined.GetText("提示");
                info.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)NoAlertSetType.TaiXuMine };
                info.message = LangDefined.GetText("逃脱需要消耗1点行动点，是否继续？");
                info.OnConfirm = (obj) =>
                {
                    EnterFight();
                };
                UIManager.ShowAlert("CanSetStateAlertPanel", info);
            }
        }

        private void EnterFight()
        {
            FightParam fp = new FightParam();
            // When there is no saved attack formation, loadSourceFightType is set to the
            // relieve-attack fight way; otherwise it keeps its default.
            if (TaiXuMirageMineManager.GetAtkFormation() == null)
            {
                fp.loadSourceFightType = (int)FightWayType.TaixuMirageMineRelieveAttack;
            }
            fp.fightWayType = (int)FightWayType.TaixuMirageMineEscape;
            fp.isSaveMode = false;
            fp.sceneDef = TaiXuMirageMineManager.SceneDef;
            // FightSettingPanel2 calls Fight with the edited param. Only then is the escape
            // request sent, carrying the skip-fight choice.
            fp.goCallBack = Fight;
            UIManager.ShowModule("FightSettingPanel2", fp);
        }

        private void Fight(FightParam p)
        {
            TaiXuMirageMineManager.ReqEscapeFight(p.isSkipFight);
        }

        private void OnClicSendBtn(GameObject go)
        {
            // Once the send-help allowance is used up, a tip is shown and no request is sent.
            if (TaiXuMirageMineManager.GetLeftSendHelpTimes() <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经发送过求救信息"));
                return;
            }
            TaiXuMirageMineManager.ReqSendHelp();
        }
    }
}
