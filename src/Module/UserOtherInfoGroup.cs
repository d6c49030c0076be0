/*
 * Fills a profile panel for a player, which may be the local player. Awake caches the child
 * widgets and sets up the medal scroll view and the model view, so it must run before Init. Init
 * then stores the UserInfo and the open options, and RefreshUI fills the labels, the friend and
 * shield buttons, the hero model, the medals and the guild research slots. OnEnable and OnDisable
 * add and remove the button and manager handlers. The compare button asks for the opponent's
 * defence info; when it arrives, OnDefenceInfoBack opens the fight settings panel, and that
 * panel's go callback, StartCompare, starts the friendly match.
 */
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Chat;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Friends;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Login;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    public class UserOtherInfoGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Lower-right container for the buttons, medals and likes label; its starting local
        /// position is kept so HideFowerRight can restore it.
        /// </summary>
        private Transform _fowerRight;
        private Vector3 _fowerRightPos;
        private PlayerHeadIcon _head;
        private Transform _titleShowExtend;
        private Transform _honorShowExtend;
        private UILabel _noHonorLabel;
        private UILabel _serverLabel;
        private UILabel _timeLabel;
        private UILabel _nameLabel;
        private UILabel _idLabel;
        private UILabel _guildeNameLabel;
        private UILabel _friendTeamNameLabel;
        private UILabel _likedLabel;
        private UIGrid _buttonGrid;
        private GameObject _shieldButton;
        private UILabel _shieldLabel;
        private GameObject _addButton;
        private GameObject _deleteButton;
        private GameObject _reportButton;
        private GameObject _chatButton;
        private GameObject _compareButton;
        private UILabel _duplicateLabel;
        private UILabel _arenaLabel;
        private UILabel _heroLabel;
        private UILabel _signLabel;
        private HotfixCurrencyLoopScrollView _medalSv;
        private GameObject _closeButton;
        /// <summary>
        /// Compared with _openType, so the compare button appears only when the panel was opened
        /// with this value.
        /// </summary>
        public static byte Friends = 1;
        /// <summary>
        /// Last defence info received for the shown player; cleared by Init and OnDisable so it is
        /// never reused for another player.
        /// </summary>
        private ArenaDefenceInfo _defenceInfo;
        private UIModelView _unitRes;
        private UserInfo _info;
        private bool _isHideButton;
        //打开类型（0 默认类型，1代表 好友）
        private byte _openType;

        /// <summary>
        /// Set just before a compare request and cleared by the first reply that OnDefenceInfoBack
        /// sees, so replies this panel did not ask for are ignored.
        /// </summary>
        private bool _isOnCompareClick = false;//是否需要立即开始战斗

        private System.Random _random;//随机场景号
        private Mount.PrefabMount _mount;
        private UIGrid _researchgrid;
        /// <summary>
        /// Parallel lists: entry i of each belongs to child i of the research grid, and the
        /// research display methods index both with the same i.
        /// </summary>
        private List<UILabel> _researchShow = new List<UILabel>();
        private List<Transform> _reseachShowSprite = new List<Transform>();


        public override void Awake()
        {
            // The mount holds the medal item prefab that is fetched later in Awake.
            _mount = transform.GetComponent<PrefabMount>();
            _random = new System.Random();
            _head = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            _titleShowExtend = gameObject.transform.Find("TitleShowExtend");
            _honorShowExtend = gameObject.transform.Find("HonorShowExtend");
            _noHonorLabel = gameObject.transform.Find("NoHonorLabel").GetComponent<UILabel>();
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _serverLabel = gameObject.transform.Find("ServerLabel").GetComponent<UILabel>();
            _timeLabel = gameObject.transform.Find("TimeLabel").GetComponent<UILabel>();
            _idLabel = gameObject.transform.Find("IdLabel").GetComponent<UILabel>();
            _guildeNameLabel = gameObject.transform.Find("GuildNameLabel").GetComponent<UILabel>();
            _friendTeamNameLabel = gameObject.transform.Find("FriendTeamNameLabel").GetComponent<UILabel>();
            _likedLabel = transform.Find("LikedLabel").GetComponent<UILabel>();
            _fowerRight = gameObject.transform.Find("LowerRight");
            // Captured before HideFowerRight can move the container, so it holds the layout
            // position.
            _fowerRightPos = _fowerRight.localPosition;
            _buttonGrid = _fowerRight.Find("Grid").GetComponent<UIGrid>();
            _shieldButton = _buttonGrid.transform.Find("ShieldButton").gameObject;
            _shieldLabel = _shieldButton.transform.Find("ShieldLabel").GetComponent<UILabel>();
            _addButton = _buttonGrid.transform.Find("AddButton").gameObject;
            _deleteButton = _buttonGrid.transform.Find("DeleteButton").gameObject;
            _reportButton = _buttonGrid.transform.Find("ReportButton").gameObject;
            _chatButton = _buttonGrid.transform.Find("ChatButton").gameObject;
            _compareButton = _buttonGrid.transform.Find("CompareButton").gameObject;
            _duplicateLabel = gameObject.transform.Find("DuplicateLabel").GetComponent<UILabel>();
            _arenaLabel = gameObject.transform.Find("ArenaLabel").GetComponent<UILabel>();
            _heroLabel = gameObject.transform.Find("HeroLabel").GetComponent<UILabel>();
            _signLabel = gameObject.transform.Find("SignLabel").GetComponent<UILabel>();

            // The medal scroll view is configured here once and filled again by RefreshMedal on
            // every refresh.
            _medalSv = _fowerRight.Find("MedalScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _medalSv.isImmediately = true;
            _medalSv.immediatelyNum = 20;

            // The prefab gets a loop item component, added only if missing, whose hotfixName
            // selects UserOtherInfoGroupItem as the script that drives each medal cell.
            GameObject baseItem = _mount.GetGameObject("UserOtherInfoGroupItem");
            HotfixCurrencyLoopBaseItem item = baseItem.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item == null)
            {
                item = baseItem.AddComponent<HotfixCurrencyLoopBaseItem>();
            }
            item.hotfixName = typeof(UserOtherInfoGroupItem).Name;
            // Cell size and items per line come from the scroll view's own grid when there is one;
            // otherwise 100 by 100 cells with 3 per line are used.
            var itemContainer_aa = _medalSv.transform.Find("Grid").GetComponent<UIGrid>();
            if (itemContainer_aa != null)
            {
                _medalSv.ConfigScrollView(baseItem, ArrangeDirection.RIGHT_TO_LEFT, itemContainer_aa.cellWidth, itemContainer_aa.cellHeight, 0, itemContainer_aa.maxPerLine);
            }
            else
            {
                _medalSv.ConfigScrollView(baseItem, ArrangeDirection.RIGHT_TO_LEFT, 100, 100, 0, 3);
            }
            _unitRes = transform.Find("Model").AddComponent<UIModelView>();
            _closeButton = transform.Find("CloseButton").gameObject;
            _researchgrid = transform.Find("Grid").GetComponent<UIGrid>();
            // Every child of the research grid must have a numberLabel child, or GetComponent is
            // called on a null Find result.
            for (int i = 0; i < _researchgrid.transform.childCount; i++)
            {
                UILabel label = _researchgrid.transform.GetChild(i).Find("numberLabel").GetComponent<UILabel>();
                _reseachShowSprite.Add(_researchgrid.transform.GetChild(i));
                _researchShow.Add(label);
            }
            // Moved under the lower-right container so the likes label moves off screen and back
            // together with it in HideFowerRight.
            _likedLabel.transform.parent = _fowerRight;
        }
        /// <summary>
        /// Resets the compare state first so a pending or cached defence reply for the previous
        /// player is not used, then redraws everything.
        /// </summary>
        public void Init(UserInfo userInfo, bool isHideButton = false, byte openType = 0)
        {
            _isOnCompareClick = false;
            _defenceInfo = null;
            _info = userInfo;
            _isHideButton = isHideButton;
            _openType = openType;
            RefreshUI();
        }
        public void HideFowerRight(bool hide)
        {
            if (hide)
            {
                // Moves the container far out of view instead of deactivating it; passing false
                // puts it back at the position saved in Awake.
                _fowerRight.localPosition = new Vector3(10000, 10000, 10000);
            }
            else
            {
                _fowerRight.localPosition = _fowerRightPos;
            }
        }
        private void RefreshUI()
        {
            // With no info the widgets keep whatever they showed before.
            if (_info == null) return;
            _head.Init(_info.headId, _info.headBorderId, _info.headPath);
            _head.SetSize(90, 90);
            _nameLabel.text = _info.nickName;
            _idLabel.text = _info.userId.ToString();
            _head.levelLabel = _info.level.ToString();
            _signLabel.text = _info.signature;
            string serverName = String.Empty;
            // The server name is shown only when ServerId exists and parses as an unsigned number,
            // for example "12" gives server 12; otherwise the label is emptied.
            if (_info.passHotData.TryGetValue("ServerId", out string reviceServer) && uint.TryParse(reviceServer, out uint serverId))
            {
                serverName = LoginManager.GetServerName(serverId);
            }
            _serverLabel.text = serverName;
            if (string.IsNullOrEmpty(_info.guildName))
            {
                _guildeNameLabel.text = LangDefined.GetText("无");
            }
            else
            {
                _guildeNameLabel.text = _info.guildName;
            }
            // The shield button text toggles between unshield and shield according to the current
            // chat shield state.
            if (ChatManager.IsShield(_info.userId))
            {
                _shieldLabel.text = LangDefined.GetText("取消屏蔽");
            }
            else
            {
                _shieldLabel.text = LangDefined.GetText("屏蔽");
            }

            // A missing key leaves the out string null before it reaches ToUInt32.
            _info.passHotData.TryGetValue("TitleId", out string titleId_st);
            UIUtil.AddTitle(_titleShowExtend, titleId_st.ToUInt32(), true, 2, 1);


            _info.passHotData.TryGetValue("HonorId", out string honorId_st);
            uint honorId = honorId_st.ToUInt32();
            // The no-honor label is visible only when the parsed honor id is 0.
            _noHonorLabel.gameObject.SetActive(honorId == 0 ? true : false);
            HotfixUIUtil.AddHonor(_honorShowExtend, honorId, false, 2, 1);

            _info.passHotData.TryGetValue("Likes", out string likeCount);
            // The likes count is shown as the raw stored string.
            _likedLabel.text = likeCount;

            // Own profile: no online time, no delete, chat or compare, and the team name comes
            // from FriendTeamManager; the whole button grid is hidden further down anyway.
            if (_info.userId == UserManager.roleId)
            {
                _timeLabel.gameObject.SetActive(false);
                _deleteButton.gameObject.SetActive(false);
                _addButton.gameObject.SetActive(true);
                _chatButton.SetActive(false);
                _compareButton.SetActive(false);
                var teamName = FriendTeamManager.GetName();
                _friendTeamNameLabel.gameObject.SetActive(true);
                if (string.IsNullOrEmpty(teamName))
                {
                    _friendTeamNameLabel.text = LangDefined.GetText("无");
                }
                else
                {
                    _friendTeamNameLabel.text = teamName;
                }
            }
            else
            {
                // Friends get the delete button instead of add; compare shows only when opened
                // with the Friends type, and the team name comes from the friend's own data.
                MyFriendInfo myfriendInfo = FriendsManager.GetMyFriendInfo(_info.userId);
                if (myfriendInfo != null)//该玩家已经是好友
                {
                    _deleteButton.SetActive(true);
                    _addButton.SetActive(false);
                    if (HotfixUserManager.isOpinionLimit)
                    {
                        _chatButton.SetActive(false);
                    }
                    else
                    {
                        _chatButton.SetActive(false);
                    }

                    _timeLabel.gameObject.SetActive(true);
                    _compareButton.SetActive(_openType == Friends);
                    // An online value of 0 shows the offline text; any other value shows the
                    // colored online text.
                    if (myfriendInfo.online == 0)//不在线
                    {
                        _timeLabel.text = LangDefined.GetText("离线");
                    }
                    else
                    {
                        _timeLabel.text = LangDefined.GetText("[C][00890d](在线)[-][/C]");
                    }
                    myfriendInfo.passHotData.TryGetValue("TeamName", out string teamName);
                    _friendTeamNameLabel.gameObject.SetActive(true);
                    if (string.IsNullOrEmpty(teamName))
                    {
                        _friendTeamNameLabel.text = LangDefined.GetText("无");
                    }
                    else
                    {
                        _friendTeamNameLabel.text = teamName;
                    }
                }
                else
                {
                    // Not a friend: only the add button remains and the team name label is hidden.
                    _timeLabel.gameObject.SetActive(false);
                    _deleteButton.gameObject.SetActive(false);
                    _addButton.gameObject.SetActive(true);
                    _chatButton.SetActive(false);
                    _compareButton.SetActive(false);
                    _friendTeamNameLabel.gameObject.SetActive(false);
                }
            }

            // Shown as finished count over the total number of stages in all adventure sections,
            // e.g. "12/40".
            int adventureCount = GetAdventureCount();
            _duplicateLabel.text = _info.duplicateFinishCount.ToString() + "/" + adventureCount.ToString();
            int allHeroCount = GetHeroCount();
            // Collection percentage with at most one decimal: 37 of 120 heroes gives 30.83, shown
            // as "30.8%", and 50 of 100 gives "50%".
            _heroLabel.text = (100f * _info.heroCollectCount / allHeroCount).ToString("0.#") + "%";
            // Grade 0, or a grade without a prize definition, shows the none text.
            if (_info.arenaGrade != 0)
            {
                ArenaSeasonPrizeDefinition def = ArenaSeasonPrizeDefined.GetInstance().GetArenaDefByGrade((ArenaGrade)_info.arenaGrade);
                if (def != null)
                {
                    _arenaLabel.text = def.discribe;
                }
                else
                {
                    _arenaLabel.text = LangDefined.GetText("无");
                }
            }
            else
            {
                _arenaLabel.text = LangDefined.GetText("无");
            }
            // The model appears only when ShowSkinId is nonzero, the skin definition exists and
            // the built hero resolves a definition; every other path clears the model view.
            _info.passHotData.TryGetValue("ShowSkinId", out string showSkinStr);
            uint showSkinId = showSkinStr.ToUInt32();
            if (showSkinId != 0)
            {
                SkinDefinition skinDef = SkinDefined.GetInstance().GetDefinition(showSkinId);
                if (skinDef != null)
                {
                    // A temporary HeroInfo is built from the skin's character and skin id; it is
                    // only used for display.
                    HeroInfo heroInfo = new HeroInfo
                    {
                        unitId = skinDef.chara,
                        skinId = skinDef.id
                    };
                    _unitRes.sortingOrderOffset = 2;
                    HotHeroInfo.SetHeroShowClothes(heroInfo, skinDef.id);
                    if (heroInfo != null && heroInfo.definition != null)
                    {
                        // The rank is copied from the definition before the model is built; the
                        // faeries id defaults to 0 when the key is missing.
                        heroInfo.rank = heroInfo.definition.rank;
                        uint faeriesId = 0;
                        if (_info.passHotData.TryGetValue("FaeriesId", out string faeriesId_st))
                        {
                            faeriesId = faeriesId_st.ToUInt32();
                        }
                        HotUIModelView.SetFaeriesId(_unitRes, faeriesId);
                        _unitRes.InitNew(heroInfo, 70, "idle");
                    }
                    else
                    {
                        _unitRes.Clear();
                    }
                }
                else
                {
                    _unitRes.Clear();
                }
            }
            else
            {
                _unitRes.Clear();
            }
            RefreshMedal();


            // The button grid is hidden when the caller asked for it or when the profile is the
            // player's own, then repositioned after the buttons were toggled above.
            if (_isHideButton || _info.userId == UserManager.roleId)
            {
                _buttonGrid.gameObject.SetActive(false);
            }
            else
            {
                _buttonGrid.gameObject.SetActive(true);
            }
            _buttonGrid.Reposition();
            RefreshGuildResearch();
        }

        /// <summary>
        /// Own profile: the extended research list while that feature is open, otherwise the guild
        /// research list. Other players: their extended data when present, else their basic data.
        /// </summary>
        private void RefreshGuildResearch()
        {
            if (_info != null)
            {
                if (_info.userId == UserManager.roleId)//自己的公会研究详细信息
                {
                    if (ResearchExtendManager.IsOpen())
                    {
                        var researchinfo = ResearchExtendManager.infoList;
                        ShowResarchInfoExtend(researchinfo);
                    }
                    else
                    {
                        var researchinfo = GuildManager.researchHandler.list;
                        ShowResarchInfo(researchinfo);
                    }
                }
                else
                {
                    var researchinfo = _info.GetGuildResearchInfoExtend();
                    if (researchinfo != null)
                    {
                        ShowResarchInfoExtend(researchinfo);
                    }
                    else
                    {
                        researchinfo = _info.GetGuildResearchInfo();
                        ShowResarchInfo(researchinfo);
                    }
                }
            }
            // Runs even when _info is null.
            _researchgrid.Reposition();
        }

        /// <summary>
        /// Slot 0 sums research ids up to 3 in category 1; slot i above 0 sums research ids above 3
        /// in category i, so slots 0 and 1 split category 1 between them.
        /// </summary>
        private void ShowResarchInfo(List<GuildResearchInfo> researchInfo)
        {
            for (int i = 0; i < _researchShow.Count; i++)
            {
                int allLevelSum;
                int nowLevelSum;
                if (i == 0)
                {
                    // Slot 0 is turned back on here because the extended display hides it.
                    _reseachShowSprite[i].gameObject.SetActive(true);
                    GuildResearchInfo info = researchInfo.Find(p => p.pro == 1);
                    allLevelSum = 0;
                    nowLevelSum = 0;
                    for (int j = 0; j < info.levelList.Count; j++)
                    {
                        if (info.levelList[j].researchId <= 3)
                        {
                            nowLevelSum += (int)info.levelList[j].level;
                            allLevelSum += (int)info.levelList[j].def.maxLevel;
                        }
                    }
                }
                else
                {
                    GuildResearchInfo info = researchInfo.Find(p => p.pro == i);
                    allLevelSum = 0;
                    nowLevelSum = 0;
                    for (int j = 0; j < info.levelList.Count; j++)
                    {
                        if (info.levelList[j].researchId > 3)
                        {
                            nowLevelSum += (int)info.levelList[j].level;
                            allLevelSum += (int)info.levelList[j].def.maxLevel;
                        }
                    }
                }
                // Current over maximum levels, e.g. levels 2 and 3 with maximum 5 each give
                // "5/10".
                _researchShow[i].text = string.Format("{0}/{1}", nowLevelSum, allLevelSum);
            }
            _researchgrid.Reposition();
        }


        /// <summary>
        /// Slot 0 is hidden; every other slot shows the lowest current level in category i, e.g.
        /// levels 4, 2 and 6 show 2.
        /// </summary>
        private void ShowResarchInfoExtend(List<GuildResearchInfo> researchInfo)
        {
            for (int i = 0; i < _researchShow.Count; i++)
            {
                if (i == 0)
                {
                    _reseachShowSprite[i].gameObject.SetActive(false);
                }
                else
                {
                    GuildResearchInfo info = researchInfo.Find(p => p.pro == i);
                    int minLevel = Int32.MaxValue;
                    for (int j = 0; j < info.levelList.Count; j++)
                    {
                        if ((int)info.levelList[j].level < minLevel) minLevel = (int)info.levelList[j].level;
                    }
                    _researchShow[i].text = String.Format(LangDefined.GetText(LangDefined.GetText("灵阶{0}")), minLevel);
                }
            }
        }

        /// <summary>
        /// Medal ids are read only when the "Medal" entry is a List&lt;uint&gt;. Exactly
        /// HotProjectDefined.medalNum cells are built: ids past that count are not shown, and cells
        /// past the list length get no "def" entry and stay empty.
        /// </summary>
        private void RefreshMedal()
        {
            List<uint> medalList = new List<uint>();
            if (_info.emptyHotObject != null && _info.emptyHotObject.TryGetValue("Medal", out object value))
            {
                var medalIds = value as List<uint>;
                if (medalIds != null && medalIds.Count > 0)
                {
                    medalList.AddRange(medalIds);
                }
            }
            List<HotfixCurrencyLoopBaseInfo> baseInfoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < HotProjectDefined.medalNum; i++)
            {
                HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                if (i < medalList.Count)
                {
                    var reDef = ItemDefined.GetInstance().GetItemDefinition(medalList[i]);
                    baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    baseInfo.hotfixExtendedDict["def"] = reDef;
                }
                baseInfoList.Add(baseInfo);
            }
            _medalSv.Init(baseInfoList, -1, false);
        }

        /// <summary>
        /// Counts every entry in each difficulty of each adventure section; this is the total in
        /// the duplicate label.
        /// </summary>
        private int GetAdventureCount()
        {
            int sum = 0;
            var sectionDefinitionList = DuplicateDefined.GetInstance().adventureList;
            for (int i = 0; i < sectionDefinitionList.Count; i++)
            {
                foreach (var item in sectionDefinitionList[i].difficultyMap)
                {
                    sum += item.Value.Count;
                }
            }
            return sum;
        }

        /// <summary>
        /// The number of hero state entries, used as the denominator of the collection percentage.
        /// </summary>
        private int GetHeroCount()
        {
            return HeroManager.heroStateList.Count;
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes OnEnable and also removes the defence reply handler added by a compare click, so
        /// no reply reaches a hidden panel; the compare flag and cached reply are cleared as well.
        /// </summary>
        public override void OnDisable()
        {
            _isOnCompareClick = false;
            _defenceInfo = null;
            UIEventListener.Get(_chatButton).onClick -= OnChatClick;
            UIEventListener.Get(_deleteButton).onClick -= OnDeleteClick;
            UIEventListener.Get(_shieldButton).onClick -= OnShieldClick;
            UIEventListener.Get(_addButton).onClick -= OnAddClick;
            UIEventListener.Get(_reportButton).onClick -= OnReportClick;
            UIEventListener.Get(_compareButton).onClick -= OnCompareClick;
            UIEventListener.Get(_closeButton).onClick -= OnCloseClick;
            ChatManager.OnShieldChanged -= OnShieldChanged;
            FriendsManager.OnDelFriendsEvent -= OnDelFriendsEvent;
            // Takes 1702 off the socket's ignored error list while the panel is hidden.
            SocketConnection.RemoveIgnoreError(1702);
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
        }

        /// <summary>
        /// The defence reply handler is not added here; only a compare click adds it.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_chatButton).onClick += OnChatClick;
            UIEventListener.Get(_deleteButton).onClick += OnDeleteClick;
            UIEventListener.Get(_shieldButton).onClick += OnShieldClick;
            UIEventListener.Get(_addButton).onClick += OnAddClick;
            UIEventListener.Get(_reportButton).onClick += OnReportClick;
            UIEventListener.Get(_compareButton).onClick += OnCompareClick;
            UIEventListener.Get(_closeButton).onClick += OnCloseClick;
            ChatManager.OnShieldChanged += OnShieldChanged;
            FriendsManager.OnDelFriendsEvent += OnDelFriendsEvent;
        }

        private void OnCloseClick(GameObject go)
        {
            ClosePanel();
        }

        private void OnCompareClick(GameObject go)
        {
            // A cached reply of type 14 for the same player is reused without a new request; the
            // handler is removed first so a late event cannot open the settings panel a second
            // time.
            if (_defenceInfo != null && _defenceInfo.fightWayType == 14 && _defenceInfo.userId == _info.userId)//已经请求过且对方是这个玩家
            {
                _isOnCompareClick = true;
                FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
                OnDefenceInfoBack(_defenceInfo);
            }
            else
            {
                // Removing before adding keeps a single subscription across repeated clicks; the
                // flag is set before the request so the reply is accepted.
                FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
                FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
                _isOnCompareClick = true;
                DuplicateManager.friendCompareHandler.arenaPlayerInfo.defenceInfo = null;
                FightManager.formationHandler.RequestOpponentDefenseInfo(_info.userId, _info.nickName, 14);
            }

        }

        /// <summary>
        /// Go callback of the fight settings panel; it enters the match against the shown player
        /// and passes on the skip flag chosen there.
        /// </summary>
        private void StartCompare(FightParam info)
        {
            DuplicateManager.friendCompareHandler.Enter(_info.userId, info.isSkipFight);
        }

        /// <summary>
        /// 随机获取一个场景号（友谊赛用）
        /// </summary>
        /// <returns></returns>
        private int GetRandomSecne()
        {
            // The upper bound of Next is exclusive, so with three scenes the index is 0, 1 or 2.
            int random = _random.Next(0, ProjectDefined.GetInstance().friendFightScene.Length);
            return ProjectDefined.GetInstance().friendFightScene[random];
        }

        private void OnDefenceInfoBack(ArenaDefenceInfo info)
        {
            // The flag is cleared on the first reply even when it does not match, so a mismatched
            // reply cancels the pending compare instead of waiting for another.
            if (_isOnCompareClick)//是友谊赛切磋的时候
            {
                _isOnCompareClick = false;
                if (info.fightWayType == 14 && info.userId == _info.userId)//是玩家且id一致
                {
                    // On a match the reply is cached for reuse, and the opponent data is stored in
                    // the compare handler before the fight settings panel opens with a random
                    // friendly scene.
                    _defenceInfo = info;
                    DuplicateManager.friendCompareHandler.arenaPlayerInfo.userId = _info.userId;
                    DuplicateManager.friendCompareHandler.arenaPlayerInfo.name = _info.nickName;
                    DuplicateManager.friendCompareHandler.arenaPlayerInfo.level = _info.level;
                    DuplicateManager.friendCompareHandler.arenaPlayerInfo.headImgId = _info.headId;
                    DuplicateManager.friendCompareHandler.arenaPlayerInfo.headBorder = _info.headBorderId;
                    DuplicateManager.friendCompareHandler.arenaPlayerInfo.defenceInfo = info;
                    FightParam fightInfo = new FightParam();
                    fightInfo.fightWayType = 101;
                    fightInfo.loadSourceFightType = 1;
                    fightInfo.saveSourceFightType = 1;
                    fightInfo.goLabelDes = LangDefined.GetText("战斗");
                    fightInfo.goCallBack = StartCompare;
                    fightInfo.isSaveMode = false;
                    fightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition((uint)GetRandomSecne());
                    UIManager.ShowModule("FightSettingPanel2", fightInfo);
                }
            }
        }
        /// <summary>
        /// Any friend deletion event closes the panel; the deleted friend is not compared with the
        /// shown player.
        /// </summary>
        private void OnDelFriendsEvent(MyFriendInfo obj)
        {
            ClosePanel();
        }

        /// <summary>
        /// Redraws only when the shield change concerns the shown player, which updates the shield
        /// button text.
        /// </summary>
        private void OnShieldChanged(bool isAdd, BaseUserInfo info)
        {
            if (_info.userId == info.userId)
            {
                RefreshUI();
            }
        }

        private void OnReportClick(GameObject go)
        {
            if (_info != null)
            {
                UIManager.ShowModule("ReportPanel", _info.userId);
            }
        }
        private void OnAddClick(GameObject go)
        {
            if (_info != null)
            {
                FriendsManager.ReqAddFriends(_info.userId, true);
            }
        }
        /// <summary>
        /// Unshielding is requested at once; shielding needs confirmation and then closes the
        /// panel.
        /// </summary>
        private void OnShieldClick(GameObject go)
        {
            if (ChatManager.IsShield(_info.userId))
            {
                ChatManager.ReqShieldUser(_info, false);
            }
            else
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("有些人,一旦错过就再也无法遇见,是否需要屏蔽该玩家?"),
                        (_) =>
                        {
                            ChatManager.ReqShieldUser(_info, true);
                            ClosePanel();
                        });
            }
        }
        /// <summary>
        /// The delete request is sent only after the player confirms the alert.
        /// </summary>
        private void OnDeleteClick(GameObject go)
        {
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("您是否需要删除该好友?删除后您将从对方好友列表中消失，并且双方好友度将会清空！"),
                   (_) =>
                   {
                       FriendsManager.ReqDelFriends(_info.userId, true);
                   });

        }
        /// <summary>
        /// The mail panel opens and this panel closes only when AddChat returns true.
        /// </summary>
        private void OnChatClick(GameObject go)
        {
            bool chat = FriendsManager.AddChat(_info.userId, _info.level, _info.nickName, _info.headId, _info.headBorderId, _info.offlineTime);
            if (chat)
            {
                UIManager.ShowModule("MailSendPanel", 0, _info.userId);
                ClosePanel();
            }
        }

        /// <summary>
        /// Every close path in this class goes through here, hiding the panel module by name.
        /// </summary>
        private void ClosePanel()
        {
            UIManager.HideModule("UserOtherInfoPanel", true);
        }

        /// <summary>
        /// Does nothing; all setup happens in Awake and Init.
        /// </summary>
        public override void Start()
        {

        }
    }
}
