/*
 * Shows another player's profile (head, id, level, name, team name, title, honor) and, optionally,
 * their defense formation for one fight mode. Init reads a four-element argument array. It fills
 * the view from cached user and formation data when present; otherwise it clears the view and
 * requests the data from UserManager or the top arena handler. OnEnable subscribes to the reply
 * events, and both handlers drop replies that do not match the current user (and, for formations,
 * the fight mode) before refreshing.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class NewTeamArenaUserInfoPanel : IGameHotFixPanelInterface
    {
        private UILabel _idLabel;
        private UILabel _nameLabel;
        private UILabel fightPowerLabel;
        private UILabel friendTeamNameLabel;

        /// <summary>
        /// Lock overlays gathered in Awake: one for each hero slot child that has a "Lock" child,
        /// plus the pet lock if present. They are hidden when a formation is shown.
        /// </summary>
        private List<GameObject> hideIconList = new List<GameObject>();
        private UIWidget _top;
        private PlayerHeadIcon _head;
        private UserInfo _userInfo;

        private Transform title;
        private Transform _honorShow;
        //阵容界面
        private FriendInfoFormationGroup formationGroup;
        private TopArenaChampFormationPetItem pet;
        private uint _userId;
        /// <summary>
        /// Fight mode used for both the cache lookup and the request; Init resets it to 60 unless
        /// arguments supply one.
        /// </summary>
        private int fightWayType;
        /// <summary>
        /// False means the formation is deliberately hidden, which shows "???" and the lock
        /// overlays instead of clearing them.
        /// </summary>
        private bool showFormation;
        /// <summary>
        /// Fallback team name from the arguments, shown when FriendTeamManager finds no member for
        /// this user.
        /// </summary>
        private string teamName;

        public override void Awake()
        { 
            maskClickClose = true;
     
            _top = transform.Find("Top").GetComponent<UIWidget>();
            _idLabel = _top.transform.Find("IDLabel/Label").GetComponent<UILabel>();
            _nameLabel = _top.transform.Find("NameLabel").GetComponent<UILabel>();
            friendTeamNameLabel = _top.transform.Find("FriendTeamNameLabel").GetComponent<UILabel>();
            title = _top.transform.Find("TitleShowExtend");
            _honorShow = _top.transform.Find("HonorShowExtend");
            _head = AssetManager.AddUIComponent<PlayerHeadIcon>(_top.transform.Find("Icon").gameObject);

            pet = transform.Find("Bottom/Formation/Pet/PetChampFormationItem").AddComponent<HotfixItem>().InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name).panel as TopArenaChampFormationPetItem;
            formationGroup = transform.Find("Bottom/Formation/Heros").AddComponent<FriendInfoFormationGroup>();
            fightPowerLabel = transform.Find("Bottom/Formation/FightPower").GetComponent<UILabel>();
            var heroLock = transform.Find("Bottom/Formation/Heros");
            // Slots without a "Lock" child are skipped, so the list can be shorter than the slot
            // count.
            for (int i = 0; i < heroLock.childCount; i++)
            {
                var icon = heroLock.GetChild(i).Find("Lock");
                if (icon != null)
                {
                    hideIconList.Add(icon.gameObject);
                }
            }

            var petLock = transform.Find("Bottom/Formation/Pet/Lock");
            if (petLock != null)
            {
                hideIconList.Add(petLock.gameObject);
            }
        }

        public override void Init(object obj, bool isResume)
        {
            // Defaults are reset on every Init so a reused panel does not keep the previous
            // caller's values. They apply when obj is not a four-element array ordered user id,
            // show-formation flag, fight mode, team name. Convert throws if an element cannot be
            // converted.
            fightWayType = 60;
            _userId = 0;
            showFormation = true;
            teamName = string.Empty;
            Array args = obj as Array;
            if (args != null && args.Length == 4)
            {
                _userId = Convert.ToUInt32(args.GetValue(0));
                showFormation = Convert.ToBoolean(args.GetValue(1));
                fightWayType = Convert.ToInt32(args.GetValue(2));
                teamName = Convert.ToString(args.GetValue(3));
            }
            // With user id 0, only the formation area is cleared (without locks); the user labels
            // are left as they were.
            if (_userId != 0)
            {
                _userInfo = UserManager.GetUserInfo(_userId);

                if (_userInfo != null)
                {
                    RefreshUserInfo();
                }
                else
                {
                    // Clearing before the request keeps the previous player's data off screen
                    // while waiting; OnUserInfoResult fills the labels when the reply arrives.
                    ClearInfo();
                    UserManager.RequestUserInfo(_userId);
                }
                if (showFormation)
                {
                    ArenaDefenceInfo defenceInfo;
                    // On a cache miss the formation area is blanked and a request goes out;
                    // OnDefenceInfoBack refreshes it when matching info arrives.
                    if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(this._userId, out defenceInfo, false, fightWayType))
                    {
                        RefreshFormation(defenceInfo);
                    }
                    else
                    {
                        ClearForamtion(false);
                        HotfixArenaManager.topArenaHandler.ReqFormation(_userId, new int[] { fightWayType});
                    }
                }
                else
                {
                    ClearForamtion(true);
                }
            }
            else
            {
                ClearForamtion(false);
            }
        }

        private void RefreshUserInfo()
        {
            if (_userInfo == null)
            {
                return;
            }
            // SetSize right after Init fixes the head at 80 by 80 regardless of its default size.
            _head.Init(_userInfo.headId, _userInfo.headBorderId, _userInfo.headPath, (Byte)1);
            this._head.SetSize(80, 80);
            _idLabel.text = _userInfo.userId.ToString();
            _head.levelLabel = _userInfo.level.ToString();
            // Team name comes from FriendTeamManager.GetName() when the viewed user is a member
            // found by GetMember, and otherwise from the name passed to Init.
            FriendTeamMemberInfo member = FriendTeamManager.GetMember(this._userId);
            friendTeamNameLabel.text = member == null ? teamName : FriendTeamManager.GetName();
            _nameLabel.text = _userInfo.nickName;
            string titleId;
            // If the key is missing, titleId stays null, so ToUInt32 must accept null here.
            _userInfo.passHotData.TryGetValue("TitleId", out titleId);
            UIUtil.AddTitle(title, titleId.ToUInt32(), false);
            string honorId;
            _userInfo.passHotData.TryGetValue("HonorId", out honorId);
            HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32(), false);
        }

        public override void OnEnable()
        {
            // Replies are only handled while the panel is enabled; OnDisable removes the same two
            // handlers.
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
            UIManager.HideModule(HotfixUIModuleName.NewTeamArenaUserInfoPanel);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnDefenceInfoBack(ArenaDefenceInfo info)
        {
            // The event can carry other users or fight modes, so both must match before the view
            // changes.
            if (info.userId == this._userId && info.fightWayType == fightWayType)
            {
                RefreshFormation(info);
            }
        }

        /// <summary>
        /// 刷新阵型
        /// </summary>
        /// <param name="defenseInfo"></param>
        private void RefreshFormation(ArenaDefenceInfo defenseInfo)
        {
            // Only the first entry of the "PetList" value in emptyHotObject is shown. A missing
            // key, a value of another type or an empty list passes null to the pet slot.
            fightPowerLabel.text = defenseInfo.fightPower.ToString();
            formationGroup.Init(defenseInfo.heros, 100);
            App.PetNewInfo petInfo = null;
            object petObj;
            if (defenseInfo.emptyHotObject != null && defenseInfo.emptyHotObject.TryGetValue("PetList", out petObj))
            {
                List<App.PetNewInfo> petInfoList = petObj as List<App.PetNewInfo>;
                if (petInfoList != null && petInfoList.Count > 0)
                {
                    petInfo = petInfoList[0];
                }
            }

            pet.Init(petInfo);

            // A loaded formation always hides every lock overlay.
            for (int i = 0; i < hideIconList.Count; i++)
            {
                hideIconList[i].SetActive(false);
            }
        }


        /// <summary>
        /// 清除阵型
        /// </summary>
        private void ClearForamtion(bool showLock)
        {
            // showLock true gives "???" with locks visible; false gives an empty label with locks
            // hidden.
            fightPowerLabel.text = showLock ? "???" : string.Empty;
            formationGroup.Clear();
            pet.Init(null);

            for (int i = 0; i < hideIconList.Count; i++)
            {
                hideIconList[i].SetActive(showLock);
            }
        }

        /// <summary>
        /// 清除个人信息
        /// </summary>
        private void ClearInfo()
        {
            _head.Clear();
            _idLabel.text = string.Empty;
            _head.levelLabel = String.Empty;
            _nameLabel.text = string.Empty;
            UIUtil.HideTitle(title);
            HotfixUIUtil.HideHonor(_honorShow);
        }

        /// <summary>
        /// Replies for other players share this event and are ignored.
        /// </summary>
        private void OnUserInfoResult(UserInfo userInfo)
        {
            // A null reply passes this filter and sets _userInfo to null, after which
            // RefreshUserInfo returns without changing any label.
            if (userInfo != null && userInfo.userId != this._userId)
            {
                return;
            }
            this._userInfo = userInfo;
            RefreshUserInfo();
        }


    }
}
