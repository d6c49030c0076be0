/*
 * Shows a popup with one player's profile (head, ID, name, title, honor) and, if asked, that
 * player's defence formation for a given fight way. Init fills in whatever is already cached and
 * sends requests for the rest. OnUserInfoResult and OnDefenceInfoBack then apply only the replies
 * that match the stored _userId and fightWayType. Robot ids make no requests: a UserInfo and an
 * ArenaDefenceInfo are built from the robot definition table instead. Awake must run before Init,
 * because it looks up the labels, head icon, pet item and lock icons that the refresh and clear
 * methods write to.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using System;

namespace Dalnoro.Module
{
    public class TaixuMineUserInfoPanel: IGameHotFixPanelInterface
    {
        /// <summary>
        /// Lock overlays found in Awake under each hero slot and under the pet slot. They are shown
        /// while the formation is withheld and hidden once a real formation is drawn.
        /// </summary>
        List<GameObject> hideIconList = new List<GameObject>();

        UILabel _idLabel;
        UILabel _nameLabel;
        UILabel fightPowerLabel;
        UIWidget _top;
        PlayerHeadIcon _head;
        UserInfo _userInfo;

        Transform title;
        Transform _honorShow;

        FriendInfoFormationGroup formationGroup;
        TopArenaChampFormationPetItem pet;
        /// <summary>
        /// User shown by the current Init. Replies for any other user are ignored, and 0 means no
        /// user was given.
        /// </summary>
        uint _userId;
        /// <summary>
        /// Fight way whose formation is shown and matched against defence replies. It defaults to
        /// TaixuMirageMineRelieveAttack.
        /// </summary>
        int fightWayType;
        bool showFormation;

        public override void Awake()
        {
            maskClickClose = true;
            _top = transform.Find("Top").GetComponent<UIWidget>();
            _idLabel = _top.transform.Find("IDLabel/Label").GetComponent<UILabel>();
            _nameLabel = _top.transform.Find("NameLabel").GetComponent<UILabel>();
            title = _top.transform.Find("TitleShowExtend");
            _honorShow = _top.transform.Find("HonorShowExtend");
            // The head icon is added as a component onto the existing Icon object under Top.
            _head = AssetManager.AddUIComponent<PlayerHeadIcon>(_top.transform.Find("Icon").gameObject);
            // The pet slot is a hotfix item created by type name, whose panel is cast with as. The
            // field is therefore null if that panel is not a TopArenaChampFormationPetItem.
            pet = transform.Find("Bottom/Formation/Pet/PetChampFormationItem").AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name)
                .panel as TopArenaChampFormationPetItem;
            formationGroup = transform.Find("Bottom/Formation/Heros").AddComponent<FriendInfoFormationGroup>();
            fightPowerLabel = transform.Find("Bottom/Formation/FightPower").GetComponent<UILabel>();
            Transform heroGroup = transform.Find("Bottom/Formation/Heros");
            // Only hero slots that have a Lock child add an entry; slots without one are skipped.
            for (int i = 0; i < heroGroup.childCount; i++)
            {
                Transform t = heroGroup.GetChild(i).Find("Lock");
                if (t != null)
                {
                    hideIconList.Add(t.gameObject);
                }
            }
            Transform petGroup = transform.Find("Bottom/Formation/Pet/Lock");
            if (petGroup != null)
            {
                hideIconList.Add(petGroup.gameObject);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Defaults used when obj is not a three-element array: user 0, formation shown,
            // relieve-attack fight way.
            fightWayType = (int)FightWayType.TaixuMirageMineRelieveAttack;
            _userId = 0;
            showFormation = true;
            Array args = obj as Array;
            // Any other argument keeps the defaults, so _userId stays 0. Init then only clears the
            // formation and leaves the header labels as they were.
            if (args != null && args.Length == 3)
            {
                // Convert is used so boxed values of any convertible numeric or bool type are
                // accepted.
                _userId = Convert.ToUInt32(args.GetValue(0));
                showFormation = Convert.ToBoolean(args.GetValue(1));
                fightWayType = Convert.ToInt32(args.GetValue(2));
            }
            if (_userId != 0)
            {
                if (!ProjectSetting.IsRobot(_userId))
                {
                    // Cached info is drawn at once. Otherwise the header is blanked and a request
                    // is sent, and OnUserInfoResult draws the reply for this id.
                    _userInfo = UserManager.GetUserInfo(_userId);
                    if (_userInfo != null)
                    {
                        RefreshUserInfo();
                    }
                    else
                    {
                        ClearInfo();
                        UserManager.RequestUserInfo(_userId);
                    }

                    if (showFormation)
                    {
                        ArenaDefenceInfo info;
                        // Looks for a known defence for this user and fight way. On a miss, the
                        // formation is blanked without locks and ReqFormation is sent, and
                        // OnDefenceInfoBack completes the display.
                        if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(_userId, out info, false, fightWayType))
                        {
                            RefreshFormation(info);
                        }
                        else
                        {
                            ClearForamtion(false);
                            HotfixArenaManager.topArenaHandler.ReqFormation(_userId, new int[] { fightWayType });
                        }
                    }
                    else
                    {
                        // A withheld formation shows "???" as the power and turns the lock icons
                        // on.
                        ClearForamtion(true);
                    }
                }
                else
                {
                    // Robot players are built from their definition rather than fetched. If no
                    // definition exists, the panel is not updated.
                    MineRobotDefinition def = MineRobotDefined.GetInstance().GetDef(_userId);
                    if (def != null)
                    {
                        _userInfo = new UserInfo();
                        _userInfo.userId = _userId;
                        _userInfo.level = def.level;
                        _userInfo.nickName = def.name;
                        _userInfo.headId = def.headImg;
                        _userInfo.headBorderId = def.headBorder;
                        // Robots use the project's default title id. It is stored as a string
                        // because RefreshUserInfo reads titles from passHotData.
                        _userInfo.passHotData["TitleId"] = ProjectDefined.GetInstance().titleId.ToString();
                        var info = new ArenaDefenceInfo();
                        info.heros = new List<HeroInfo>();
                        // Heroes are built only when all four per-slot arrays exist. The loop runs
                        // over unitList and skips any index past the end of a shorter array, so 5
                        // units with 4 levels yields 4 heroes.
                        if (def.unitList != null && def.rankList != null && def.advancedlList != null && def.levelList != null)
                        {
                            for (int i = 0; i < def.unitList.Length; i++)
                            {
                                if (i < def.rankList.Length && i < def.advancedlList.Length && i < def.levelList.Length)
                                {
                                    HeroInfo heroInfo = new HeroInfo();
                                    heroInfo.unitId = def.unitList[i];
                                    heroInfo.rank = def.rankList[i];
                                    heroInfo.level = def.levelList[i];
                                    heroInfo.advanced = def.advancedlList[i];
                                    // The array position is a UI slot index, and it is mapped to
                                    // the fight grid's cell index.
                                    heroInfo.cellIndex = UnitFightPlace.GetCellIndexByUIIndex(i);
                                    info.heros.Add(heroInfo);
                                }
                            }
                        }
                        info.fightPower = def.fight;
                        RefreshUserInfo();
                        RefreshFormation(info);
                    }
                }
            }
            else
            {
                ClearForamtion(false);
            }
        }

        /// <summary>
        /// Writes the held _userInfo into the header, and does nothing when no info is held.
        /// </summary>
        private void RefreshUserInfo()
        {
            if (_userInfo == null)
            {
                return;
            }
            _head.Init(_userInfo.headId, _userInfo.headBorderId,_userInfo.headPath,(byte)1);
            _head.SetSize(80, 80);
            _idLabel.text = _userInfo.userId.ToString();
            _head.levelLabel = _userInfo.level.ToString();
            _nameLabel.text = _userInfo.nickName;
            string titleId, honId;
            // Title and honor ids are kept as strings in passHotData and converted with ToUInt32
            // before drawing.
            _userInfo.passHotData.TryGetValue("TitleId", out titleId);
            UIUtil.AddTitle(title, titleId.ToUInt32(), false, (byte)PanelRange.SP, 1);
            _userInfo.passHotData.TryGetValue("HonorId", out honId);
            HotfixUIUtil.AddHonor(_honorShow, honId.ToUInt32(), false, (int)PanelRange.SP, 1);
        }

        public override void OnEnable()
        {
            // Handlers are attached only while the panel is enabled, so replies that arrive while
            // it is hidden are not applied. OnDisable removes the same pair.
            UserManager.OnUserInfoResult += OnUserInfoResult;
            FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
        }

        public override void OnDisable()
        {
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
        }

        public override void OnClose(GameObject button = null)
        {
            // Closing hides this panel's own module through UIManager.
            UIManager.HideModule(HotfixUIModuleName.TaixuMineUserInfoPanel);
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        private void OnDefenceInfoBack(ArenaDefenceInfo info)
        {
            // Defence replies reach every subscriber, so only the one for this user and fight way
            // is drawn.
            if (info.userId == _userId && info.fightWayType == fightWayType)
            {
                RefreshFormation(info);
            }
        }

        /// <summary>
        /// Draws power, heroes and pet, then hides every lock icon because a real formation is now
        /// visible.
        /// </summary>
        private void RefreshFormation(ArenaDefenceInfo info)
        {
            fightPowerLabel.text = info.fightPower.ToString();
            formationGroup.Init(info.heros);
            PetNewInfo pi = null;
            //Pet Info
            object data;
            // The pet comes from the PetList entry of emptyHotObject and only the first pet is
            // shown. A missing or empty list passes null, which clears the slot.
            if (info.emptyHotObject != null && info.emptyHotObject.TryGetValue("PetList", out data))
            {
                List<PetNewInfo> petList = data as List<PetNewInfo>;
                if (petList != null && petList.Count > 0)
                {
                    pi = petList[0];
                }
            }
            pet.Init(pi);
            for (int i = 0; i < hideIconList.Count; i++)
            {
                hideIconList[i].SetActive(false);
            }
        }

        /// <summary>
        /// When showLock is true the formation is withheld, so power shows "???" and the locks
        /// appear. When it is false the formation is pending or absent, so power is blank and the
        /// locks are hidden.
        /// </summary>
        private void ClearForamtion(bool showLock)
        {
            fightPowerLabel.text = showLock ? "???" : string.Empty;
            formationGroup.Clear();
            pet.Init(null);
            for (int i = 0; i < hideIconList.Count; i++)
            {
                hideIconList[i].SetActive(showLock);
            }
        }

        /// <summary>
        /// Blanks the header while user info is awaited.
        /// </summary>
        private void ClearInfo()
        {
            _head.Clear();
            _idLabel.text = string.Empty;
            _head.levelLabel = string.Empty;
            _nameLabel.text = string.Empty;
            UIUtil.HideTitle(title);
            HotfixUIUtil.HideHonor(_honorShow);
        }

        private void OnUserInfoResult(UserInfo userInfo)
        {
            // Replies for other users, or null replies, leave the header untouched.
            if (userInfo == null || userInfo.userId != _userId)
            {
                return;
            }
            _userInfo = userInfo;
            RefreshUserInfo();
        }
    }
}
