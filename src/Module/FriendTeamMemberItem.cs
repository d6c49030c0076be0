/*
 * Draws one member row of the friend team: head, title, honor, name and level, a formation summary
 * with heroes, pet and fight power, and per-row buttons. The team group calls Init for each shown
 * member with its manage mode, and SetManageMode later updates only the buttons. The local
 * player's formation is read from the fight formation handler. Another member's formation comes
 * from the top-arena handler's cache, or is requested and filled in when OnDefenceInfoBack reports
 * a matching user. Formation-save and defence-info events plus button clicks are attached in
 * OnEnable and detached in OnDisable.
 */
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{

    internal class FriendTeamMemberItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Set by Init; the refresh and click methods read it, so they rely on Init having run
        /// first.
        /// </summary>
        FriendTeamMemberInfo memberInfo;
        /// <summary>
        /// Whether transfer and kick buttons show on rows other than the local player's.
        /// </summary>
        bool managed;

        UIPanel leaderPanel;
        UnityEngine.GameObject playerHeadRoot;
        UnityEngine.Transform title;
        UnityEngine.Transform honor;
        UILabel nameLabel;
        UILabel levelLabel;
        UnityEngine.GameObject formationBtn;
        UnityEngine.GameObject transferBtn;
        UnityEngine.GameObject kickBtn;

        FriendInfoFormationGroup formationGroup;
        TopArenaChampFormationPetItem pet;

        UILabel fightPowerLabel;

        PlayerHeadIcon playerHeadIcon;

        public override void Awake()
        {
            leaderPanel = transform.Find("Leader").GetComponent<UIPanel>();
            playerHeadRoot = transform.Find("PlayerHead").gameObject;
            title = transform.Find("Title");
            honor = transform.Find("Honor");
            nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            levelLabel = transform.Find("Level/LevelLabel").GetComponent<UILabel>();
            formationBtn = transform.Find("FormationBtn").gameObject;
            transferBtn = transform.Find("TransferBtn").gameObject;
            kickBtn = transform.Find("KickBtn").gameObject;
            // The hero group component is added once here at Awake, not looked up.
            formationGroup = transform.Find("Formation/Heros").AddComponent<FriendInfoFormationGroup>();
            fightPowerLabel = transform.Find("Formation/FightPower").GetComponent<UILabel>();
        }

        public void Init(bool managed, FriendTeamMemberInfo info)
        {
            // The head icon and pet item are built lazily on the first Init and reused when the
            // row is shown again for another member.
            if (playerHeadIcon == null)
            {
                playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(playerHeadRoot);
            }
            if (pet == null)
            {
                pet = transform.Find("Formation/Pet/PetItem").AddComponent<HotfixItem>().InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name).panel as TopArenaChampFormationPetItem;
            }
            this.managed = managed;
            memberInfo = info;
            RefreshInfo();
            RefreshBtn();
            // The formation with id 59 is shown; for the local player it comes straight from local
            // data, for others from the arena cache.
            if (memberInfo.userId == UserManager.roleId)
            {
                if (FightManager.formationHandler.HasFormation(59))
                {
                    RefreshSelfFormation(FightManager.formationHandler.GetFormation(59));
                }
                else
                {
                    ClearForamtion();
                }
            }
            else
            {
                ArenaDefenceInfo target;
                // On a cache miss the row is cleared at once and a request is sent. The answer
                // arrives through FormationHandler_OnDefenceInfoBack, which fills the row only if
                // its user id matches this row's member.
                if (HotfixArenaManager.topArenaHandler.HasFormatin(memberInfo.userId, 59, out target))
                {
                    RefreshFormation(target);
                }
                else
                {
                    ClearForamtion();
                    HotfixArenaManager.topArenaHandler.ReqFormation(memberInfo.userId, new int[] { 59 });
                }
            }
        }

        public void SetManageMode(bool flag)
        {
            // Only the buttons change; member info and formation are left as they are.
            managed = flag;
            RefreshBtn();
        }

        void RefreshInfo()
        {
            // The leader badge shows only for the leader, and its panel order is updated only
            // then.
            leaderPanel.gameObject.SetActive(memberInfo.isLeader);
            if(memberInfo.isLeader)
            {
                UIUtil.UpdatePanelOrder(leaderPanel, 1);
            }
            playerHeadIcon.Init(memberInfo.HeadImgId, memberInfo.HeadBorder, string.Empty, 1);
            // Titles and honors with id 0 or below are hidden, so a reused row drops the previous
            // member's.
            if (memberInfo.TitleId > 0)
            {
                UIUtil.AddTitle(title, memberInfo.TitleId, false, 2);
            }
            else
            {
                UIUtil.HideTitle(title);
            }
            if (memberInfo.HonorId > 0)
            {
                HotfixUIUtil.AddHonor(honor, memberInfo.HonorId, false, 2);
            }
            else
            {
                HotfixUIUtil.HideHonor(honor);
            }
            nameLabel.text = memberInfo.Nickname;
            levelLabel.text = memberInfo.Level.ToString();
        }

        void RefreshBtn()
        {
            // The local player's own row gets only the formation button; other rows get transfer
            // and kick only while managed is true.
            if (memberInfo.isSelf)
            {
                formationBtn.SetActive(true);
                transferBtn.SetActive(false);
                kickBtn.SetActive(false);
            }
            else
            {
                formationBtn.SetActive(false);
                transferBtn.SetActive(managed);
                kickBtn.SetActive(managed);
            }
        }

        void RefreshFormation(ArenaDefenceInfo info)
        {
            fightPowerLabel.text = info.fightPower.ToString();
            formationGroup.Init(info.heros, 100, -1);
            PetNewInfo petInfo = null;
            object petListObj;
            // The pet is the first entry of a PetList stored in the info's extra object
            // dictionary; if the dictionary, key, list or entries are missing, the pet slot is
            // initialized with null.
            if (info.emptyHotObject != null && info.emptyHotObject.TryGetValue("PetList", out petListObj))
            {
                var petList = petListObj as System.Collections.Generic.List<PetNewInfo>;
                if (petList != null && petList.Count > 0)
                {
                    petInfo = petList[0];
                }
            }
            pet.Init(petInfo);
        }

        void RefreshSelfFormation(FightSettingInfo info)
        {
            int fightPower = 0;
            PetNewInfo petInfo = null;
            uint uid = 0;
            // Only the first pet in the saved formation is used, both for display and for its uid.
            if (info.petList != null && info.petList.Count > 0)
            {
                petInfo = PetNewManager.GetPetInfoByUid(info.petList[0].uid);
                uid = info.petList[0].uid;
            }
            System.Collections.Generic.List<HeroInfo> heroInfos = new System.Collections.Generic.List<HeroInfo>();
            // Heroes whose uid is not found are skipped, left out of both the row and the power
            // total. Each found hero takes its cell index from the formation entry.
            for (int i = 0; i < info.list.Count; i++)
            {
                HeroInfo heroInfo = HeroManager.GetInfoByUid(info.list[i].uid);
                if (heroInfo != null)
                {
                    heroInfo.cellIndex = info.list[i].cellIndex;
                    heroInfos.Add(heroInfo);
                    // The pet uid is written into the hero's Pet entry only while its fightPower
                    // is read, and the entry is then set to "0". Example: two found heroes with
                    // 1200 and 800 give a label of 2000.
                    heroInfo.passHotData["Pet"] = uid.ToString();
                    fightPower += heroInfo.fightPower;
                    heroInfo.passHotData["Pet"] = "0";
                }
            }
            fightPowerLabel.text = fightPower.ToString();
            formationGroup.Init(heroInfos, 100, -1);
            pet.Init(petInfo);
        }

        void ClearForamtion()
        {
            // Empties the power text, hero group and pet slot, so a reused row shows no stale
            // formation.
            fightPowerLabel.text = string.Empty;
            formationGroup.Clear();
            pet.Init(null);
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            FightManager.formationHandler.OnDefenceInfoBack -= FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;
            UIEventListener.Get(transferBtn).onClick -= OnClickTransferBtn;
            UIEventListener.Get(formationBtn).onClick -= OnClickFormationBtn;
            UIEventListener.Get(kickBtn).onClick -= OnClickKickBtn;
        }

        public override void OnEnable()
        {
            FightManager.formationHandler.OnDefenceInfoBack += FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnFormationSave += FormationHandler_OnFormationSave;
            UIEventListener.Get(transferBtn).onClick += OnClickTransferBtn;
            UIEventListener.Get(formationBtn).onClick += OnClickFormationBtn;
            UIEventListener.Get(kickBtn).onClick += OnClickKickBtn;
        }
        /// <summary>
        /// A saved formation updates only the local player's row.
        /// </summary>
        private void FormationHandler_OnFormationSave(FightSettingInfo obj)
        {
            if (memberInfo.userId == UserManager.roleId)
            {
                RefreshSelfFormation(obj);
            }
        }
        /// <summary>
        /// Matches by user id, so when several rows are listening, each one takes only its own
        /// member's reply.
        /// </summary>
        private void FormationHandler_OnDefenceInfoBack(ArenaDefenceInfo info)
        {
            if (info.userId == memberInfo.userId)
            {
                RefreshFormation(info);
            }
        }
        public override void Start()
        {

        }

        void OnClickTransferBtn(UnityEngine.GameObject go)
        {
            AlertInfo info = new AlertInfo();
            // The member's nickname is placed into colour-tagged confirmation text; confirming
            // asks the manager to transfer leadership to this member's user id.
            info.message = string.Format(LangDefined.GetText("确定将队长转让给[00d219]{0}[-]?"), memberInfo.Nickname);
            info.OnConfirm = obj =>
            {
                FriendTeamManager.ReqLeaderOperation(FriendTeamOp.Transfer, memberInfo.userId);
            };
            UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
        }
        void OnClickFormationBtn(UnityEngine.GameObject go)
        {
            FriendTeamManager.OpenFormationSettingPanel();
        }
        void OnClickKickBtn(UnityEngine.GameObject go)
        {
            AlertInfo info = new AlertInfo();
            // As with quitting, a different warning is used when the team arena handler reports a
            // sign-up during sign-up time; both versions lead to the same kick request on confirm.
            if (HotfixArenaManager.newTeamArenaHandler.IsSigned(false) && HotfixArenaManager.newTeamArenaHandler.IsSignTime())
            {
                info.message = string.Format(LangDefined.GetText("当前在武道大会报名期，如果此时踢出队员将会取消报名，是否确认将[00d219]{0}[-]踢出小队?"), memberInfo.Nickname);
            }
            else
            {
                info.message = string.Format(LangDefined.GetText("确定将[00d219]{0}[-]踢出小队?"), memberInfo.Nickname);
            }
            
            info.OnConfirm = obj =>
            {
                FriendTeamManager.ReqLeaderOperation(FriendTeamOp.Kick, memberInfo.userId);
            };
            UIManager.ShowAlert("DefaultConfirmAlertPanel", info);

        }
    }
}
