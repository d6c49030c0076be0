/*
 * Drives a two-tab level-climbing panel: tab 0 shows solo levels from section 10005 and tab 1
 * shows team levels from section 10018. Awake finds the child widgets and builds hotfix
 * sub-panels: a rotating level list, a door group and a team group. OnEnable and OnDisable attach
 * and detach every UI and manager event. A tab change runs RefreshUI, which swaps the active level
 * list and calls ResetInfo to place both views on the player's current level. Dragging or clicking
 * moves one shared float, _dragValue, which UpdateDrag eases each frame toward the chosen index
 * plus 0.5. The fight button opens a settings or formation panel for the current level, and fight
 * results feed back into ResetInfo.
 */
using Qingame;

using System.Collections.Generic;

using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Rank;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.Duplicate;
using System;
using Qingame.Utils;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Qingame.Sproto;

namespace Dalnoro.Module
{
    class VirtualDreamlandPanelNewGroup : IGameHotFixItemInterface
    {
        GameObject _helpBtn;

        GameObject _closeButton;

        GameObject _resourceContainer;

        GameObject _dragArea;
        GameObject _upNo1Item;
        GameObject _first;
        GameObject _rankBtn;
        UILabel _firstLabel;
        UILabel _firstNameLabel;
        PlayerHeadIcon _firstHead;
        Transform _titleShow;
        UILabel _levelName;
        VirtualDreamLandDoorGroup _doorGroup;

        VirtualDreamRotateShow _levelItemSv;

        GameObject _fightBtn;

        /// <summary>
        /// Active list for the selected tab; it points at _levelDefList0 or _levelDefList1, and
        /// each of those is fetched once on first use and then reused.
        /// </summary>
        List<LevelDefinition> _levelDefList;
        List<LevelDefinition> _levelDefList0;
        List<LevelDefinition> _levelDefList1;

        /// <summary>
        /// Level the player is actually on, taken from the solo or team manager; OnFightClick
        /// compares it by reference with the browsed level below to decide whether to scroll back
        /// first.
        /// </summary>
        LevelDefinition _curlevelDefinition;
        LevelDefinition _curShowLevelDefinition;


        /// <summary>
        /// Built in AddBar from the dream award; stays null when that award has no reward entry,
        /// and then the resource bar's add button does nothing.
        /// </summary>
        AwardExchangeInfo _exchangeInfo;

        GameObject _reward;
        UIGrid _gridReward;

        UIPanel _beforeDoorGroup;
        ToggleButton _ArrowToggle;

        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        /// <summary>
        /// Converts horizontal drag pixels into list positions: a 200-pixel drag to the left
        /// (delta.x = -200) raises _dragValue by 200 * 0.005 = 1, one level forward.
        /// </summary>
        float dragPower = 0.005f;
        /// <summary>
        /// Continuous scroll position in list-index units, shared by the door group and the
        /// rotating list; at rest it sits at _curShowIndex + 0.5.
        /// </summary>
        float _dragValue;
        /// <summary>
        /// Zero-based index into _levelDefList of the browsed level; it is derived as level id - 1,
        /// so level ids are treated as 1-based list positions.
        /// </summary>
        int _curShowIndex;
        GameObject _moppingBtn;
        UILabel _moppingLabel;
        GameObject _redPoint;
        TabBar _tabBar;
        VirtualDreamlandTeamGroup _teamGroup;
        TextureMount _textureMount;
        UIDynamicLoader _loader;
        UIPanel _panelParent;
        public override void Awake()
        {
            // The enclosing UIPanel is handed to the dynamic loader in RefreshUI as the parent of
            // the background it loads.
            _panelParent = transform.GetComponentInParent<UIPanel>();
            _loader = transform.AddComponent<UIDynamicLoader>();
            _textureMount = this.transform.GetComponentInParent<TextureMount>();
            var titleGroup = transform.Find("BeforeDoor/Title");
            _closeButton = titleGroup.Find("CloseButton").gameObject;
            _helpBtn = titleGroup.Find("HelpBtn").gameObject;
            _resourceContainer = titleGroup.Find("ResourceContainer").gameObject;

            _upNo1Item = transform.Find("BeforeDoor/Grid/UpNo1Item").gameObject;
            _rankBtn = transform.Find("BeforeDoor/Grid/UpNo1Item/PlayersNo1/RankBtn").gameObject;
            _firstHead = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("BeforeDoor/Grid/UpNo1Item/PlayersNo1/Icon"));
            _titleShow = transform.Find("BeforeDoor/Grid/UpNo1Item/PlayersNo1/TitleShowExtend");
            _firstLabel = transform.Find("BeforeDoor/Grid/UpNo1Item/NumberLabel").GetComponent<UILabel>();
            _firstNameLabel = transform.Find("BeforeDoor/Grid/UpNo1Item/PlayersNo1/NameLabel").GetComponent<UILabel>();
            // Placeholder text shown until RefreshRank fills in the top player.
            _firstNameLabel.text = "???????";
            _firstLabel.text = string.Empty;
            _first = transform.Find("BeforeDoor/Grid/UpNo1Item/PlayersNo1").gameObject;
			
			// The parent's PrefabMount supplies the item prefabs for both the rotating level list
			// and the team group.
			var prefabMount = transform.parent.GetComponent<PrefabMount>();
			
			GameObject showPrefabGo = prefabMount.GetGameObject("VirtualDreamlandChooseLevelItem");
            // Each sub-panel is hosted by a HotfixItem that is initialised with the sub-panel
            // type's name; the created panel is then read back from item.panel.
            var item = transform.Find("Right").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(VirtualDreamRotateShow).Name);
            _levelItemSv = item.panel as VirtualDreamRotateShow;
            _levelItemSv.ItemPrefab = showPrefabGo;
            // Clicking an entry in the rotating list goes through OnClickItem, which clamps the
            // index and uses the same easing as a drag release.
            _levelItemSv.OnClickItem = OnClickItem;

            _dragArea = transform.Find("dragArea").gameObject;

            item = transform.Find("DoorGroup").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(VirtualDreamLandDoorGroup).Name);
            _doorGroup = item.panel as VirtualDreamLandDoorGroup;
            _doorGroup.textureMount = _textureMount;
            var centerItem = transform.Find("BeforeDoor/Grid/CenterItem");
            _reward = centerItem.Find("Reward").gameObject;
            _gridReward = _reward.transform.Find("Grid").GetComponent<UIGrid>();
            _fightBtn = transform.Find("FightUpBtn").gameObject;
            _levelName = transform.Find("BeforeDoor/Checkpoint/LevelLabel").GetComponent<UILabel>();
            _moppingBtn = transform.Find("Right/moppingBtn").gameObject;
            _moppingLabel = transform.Find("BeforeDoor/moppingLabel").GetComponent<UILabel>();
            _redPoint = _moppingBtn.transform.Find("redPoint").gameObject;
            _beforeDoorGroup = transform.Find("BeforeDoor").GetComponent<UIPanel>();
            // BeforeDoor gets order 12 and the team group below gets 14, which fixes their
            // stacking relative to each other.
            _beforeDoorGroup.UpdatePanelOrder(12);
            _ArrowToggle = transform.Find("BeforeDoor/Jiantou").GetComponent<ToggleButton>();

            _tabBar = transform.Find("TabBar").AddComponent<TabBar>();
            _tabBar.Initialize();
            item = transform.Find("Team").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(VirtualDreamlandTeamGroup).Name);
            _teamGroup = item.panel as VirtualDreamlandTeamGroup;
            _teamGroup.VirtualDreamlandTeamItem = prefabMount.GetGameObject("VirtualDreamlandTeamItem");
            _teamGroup.transform.GetComponent<UIPanel>().UpdatePanelOrder(14);
            // Must run after _resourceContainer is found, because the toolbar is parented to it.
            AddBar();
        }
        /// <summary>
        /// The argument is used only when it is a boxed int, and it is clamped to the last tab. For
        /// example, 5 with two tabs gives 1. A negative value is not clamped. When the friend team
        /// is not full, tab 0 is forced whatever was asked.
        /// </summary>
        public void Init(System.Object obj = null, bool isResume = false)
        {
            var index = 0;
            if (obj != null && obj is int)
            {
                index = (int)obj;
                if (index >= _tabBar.items.Count)
                {
                    index = _tabBar.items.Count - 1;
                }
            }
            if (!FriendTeamManager.IsFull())
            {
                _tabBar.SelectIndex = 0;
                return;
            }
            _tabBar.SelectIndex = index;
        }

        /// <summary>
        /// Rebuilds the panel for the selected tab. Each branch loads its own background, picks its
        /// level list, re-initialises the rotating list and door group with it, and then places
        /// both on the current level through ResetInfo.
        /// </summary>
        void RefreshUI()
        {
            if (_tabBar.SelectIndex == 0)
            {
                _loader.Init(this.gameObject, _panelParent, "Dynamic/Bg", HotfixDynamicBgFixedId.VirtualDreamland, false);
                if (_levelDefList0 == null)
                {
                    // Cached after the first call, so later tab switches reuse the same list.
                    _levelDefList0 = DuplicateDefined.GetInstance().GetLevelDefinitionList(10005, 1);
                }
                _levelDefList = _levelDefList0;
                _teamGroup.gameObject.SetActive(false);
                _levelItemSv.Init(_levelDefList);
                _doorGroup.SetTex("1");
                _doorGroup.Init(_levelDefList);
                var info = VirtualDreamlandManager.info;
                // A null level (no solo info yet) goes down ResetInfo's all-cleared path, which
                // parks the view on the last level.
                ResetInfo(info != null ? info.levelDefinition : null);
                // Cached rank data is shown at once; otherwise a request is sent, and the reply
                // reaches RefreshRank through OnRankListBack.
                if (RankManager.HasRankListData(RankType.VIRTUAL_DREAMLAND))
                {
                    RefreshRank();
                }
                else
                {
                    RankManager.RequestRankList(RankType.VIRTUAL_DREAMLAND);
                }
            }
            else
            {
                _loader.Init(this.gameObject, _panelParent, "Dynamic/Bg", HotfixDynamicBgFixedId.VirtualDreamlandTeam, false);
                _teamGroup.gameObject.SetActive(true);
                _teamGroup.Init();
                if (_levelDefList1 == null)
                {
                    _levelDefList1 = DuplicateDefined.GetInstance().GetLevelDefinitionList(10018, 1);
                }
                _levelDefList = _levelDefList1;
                _levelItemSv.Init(_levelDefList);
                _doorGroup.SetTex("2");
                _doorGroup.Init(_levelDefList);
                ResetInfo(VirtualDreamlandTeamManager.levelDefinition);
                // On the team tab RefreshRank only hides the top-player block.
                RefreshRank();
            }
        }

        /// <summary>
        /// Builds a resource toolbar holding at most one item: the first reward of the dream award.
        /// It also keeps that award's exchange info for the add button. With no award or no reward
        /// the toolbar is shown with an empty list. The widget is named after this GameObject plus
        /// "ResourcesToolBar".
        /// </summary>
        void AddBar()
        {
            List<ResourcesBarItemInfo> barItems = new List<ResourcesBarItemInfo>();
            AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(ProjectDefined.GetInstance().dreamlandAwardId);
            if (awardDef != null)
            {
                if (awardDef.reward.Count > 0)
                {
                    var barItem = new ResourcesBarItemInfo(awardDef.reward[0].id);
                    barItem.addButtonBack = OnAddButtonBack;
                    _exchangeInfo = AwardExchangeInfo.GetAwardExchangeInfo(awardDef);
                    barItems.Add(barItem);
                }
            }
            ResourcesToolBarInfo barInfo = new ResourcesToolBarInfo();
            barInfo.parent = _resourceContainer;
            barInfo.infoList = barItems;
            UIManager.ShowWidget("ResourcesToolBar", this.gameObject.name + "ResourcesToolBar", barInfo);
        }

        /// <summary>
        /// Sets the actual and the browsed level to the same definition and then snaps both views
        /// to it. For example, level id 7 gives index 6, and _dragValue is set to 6.
        /// OnDragEnd(null) then starts UpdateDrag, which eases the value to 6.5. The sub-views
        /// receive curDef before ShowDoors and SetAngle run. A null level means every level is
        /// cleared.
        /// </summary>
        public void ResetInfo(LevelDefinition levelDefinition)
        {
            RefreshMoppingUpBtnState();
            CheckShowMoppingOpenAlert();
            if (levelDefinition != null)
            {
                _curlevelDefinition = levelDefinition;
                _curShowLevelDefinition = _curlevelDefinition;
                _curShowIndex = (int)_curlevelDefinition.id - 1;
                _doorGroup.curDef = _curlevelDefinition;
                _levelItemSv.curDef = _curlevelDefinition;
                _dragValue = _curShowIndex;
                _doorGroup.ShowDoors((int)_dragValue);
                _levelItemSv.SetAngle((int)_dragValue);
                SetAwardUI(_curlevelDefinition);
                RefreshDragShow(_curlevelDefinition);
                OnDragEnd(null);
            }
            else
            {
                RefresAllPass();
            }
            // Both sub-views are refreshed on both paths, after their curDef and angle have been
            // set.
            _doorGroup.UpdateAll();
            _levelItemSv.UpdateAll();
        }
        ///没有关卡，默认全部关卡通过
        void RefresAllPass()
        {
            // Treats the last entry of the active list as the current level, so the list must be
            // non-empty here. The steps match ResetInfo's except that the sub-views' curDef is
            // left unchanged.
            _curlevelDefinition = _levelDefList[_levelDefList.Count - 1];
            _curShowLevelDefinition = _curlevelDefinition;
            _curShowIndex = (int)_curlevelDefinition.id - 1;
            _dragValue = _curShowIndex;
            _doorGroup.ShowDoors((int)_dragValue);
            _levelItemSv.SetAngle((int)_dragValue);
            SetAwardUI(null);
            RefreshDragShow(_curShowLevelDefinition);
            OnDragEnd(null);
        }

        /// <summary>
        /// Wipe mode counts as unlocked only when solo levelId is above dreamLandWipeLevel. Below
        /// that, the button is greyed and the label and red point are hidden. Without solo info the
        /// button is greyed as well. On the team tab the button itself is hidden.
        /// </summary>
        public void RefreshMoppingUpBtnState()
        {
            if (_tabBar.SelectIndex == 0)
            {
                _moppingBtn.SetActive(true);
                VirtualDreamlandInfo info = VirtualDreamlandManager.info;
                if (info != null)
                {
                    _moppingBtn.GetComponent<UIWidget>().SetGray(info.levelId <= HotProjectDefined.dreamLandWipeLevel);
                    _moppingLabel.gameObject.SetActive(info.levelId > HotProjectDefined.dreamLandWipeLevel);
                    if (info.levelId > HotProjectDefined.dreamLandWipeLevel)
                    {
                        bool isLimit;
                        int limitNum = AwardManager.GetAwardIsLimit(HotProjectDefined.dreamLandWipeAward, out isLimit);
                        int haveTimes = AwardManager.GetTimes(HotProjectDefined.dreamLandWipeAward);
                        // The text shows remaining and total daily wipes; for example, a limit of
                        // 3 with 1 used reads 2/3, and the red point stays on while any remain.
                        _moppingLabel.text = string.Format(LangDefined.GetText("今日剩余扫荡次数:{0}/{1}"), limitNum - haveTimes, limitNum);
                        _redPoint.gameObject.SetActive(limitNum > haveTimes);
                    }
                    else
                    {
                        _redPoint.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _redPoint.gameObject.SetActive(false);
                    _moppingLabel.gameObject.SetActive(false);
                    _moppingBtn.GetComponent<UIWidget>().SetGray(true);
                }
            }
            else
            {
                _redPoint.gameObject.SetActive(false);
                _moppingLabel.gameObject.SetActive(false);
                _moppingBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the wipe-unlock alert once on the solo tab, as soon as levelId passes the wipe
        /// level. A player-prefs flag records that it was shown, so it does not repeat. It is
        /// checked in ResetInfo and again whenever AdventureResultPanel opens.
        /// </summary>
        public void CheckShowMoppingOpenAlert()
        {
            if (_tabBar.SelectIndex == 0)
            {
                VirtualDreamlandInfo info = VirtualDreamlandManager.info;
                if (!HotfixPlayerPrefsUtil.GetDreamLandMoppingUpTipShow() && info != null && info.levelId > HotProjectDefined.dreamLandWipeLevel)
                {
                    LevelDefinition def = DuplicateDefined.GetInstance().GetLevelDefinition(10005, HotProjectDefined.dreamLandWipeLevel);
                    // The alert names the wipe-level entry of section 10005; that entry must
                    // exist, because def.name is read without a check.
                    UIManager.ShowAlert("DefaultAlertPanel", string.Format(LangDefined.GetText("已经通关{0}，解锁扫荡模式"), def.name));
                    HotfixPlayerPrefsUtil.SetDreamLandMoppingUpTipShow(true);
                }
            }
        }

        public void OnModuleOpen(string name, int layer)
        {
            if (name == "AdventureResultPanel")
            {
                CheckShowMoppingOpenAlert();
            }
        }

        /// <summary>
        /// Fills the top-player block on the solo tab from the first rank entry. That entry's score
        /// is matched against level ids in the active list. A match shows the level name. For
        /// example, score 12 with no level id 12 shows the localised floor text for 12. An empty or
        /// missing list hides the player and shows "???".
        /// </summary>
        public void RefreshRank()
        {
            if (_tabBar.SelectIndex == 0)
            {
                _upNo1Item.SetActive(true);
                RankInfoList<RankInfo> rankList;
                rankList = RankManager.GetRankList<RankInfo>(RankType.VIRTUAL_DREAMLAND);

                if (rankList != null && rankList.list.Count > 0)
                {
                    _first.gameObject.SetActive(true);
                    RankInfo info = rankList.list[0];
                    _firstNameLabel.text = info.name;
                    _firstHead.Init(info.headImgId, info.headBorder, info.headPath, 1);

                    LevelDefinition levelDefinition = null;
                    if (_levelDefList != null)
                    {
                        levelDefinition = _levelDefList.Find(p => p.id == info.score);
                    }
                    if (levelDefinition != null)
                    {
                        _firstLabel.text = levelDefinition.name;
                    }
                    else
                    {
                        _firstLabel.text = string.Format(LangDefined.GetText("第{0}层"), info.score);
                    }
                }
                else
                {
                    _first.gameObject.SetActive(false);
                    _firstLabel.text = "???";
                }
            }
            else
            {
                _upNo1Item.SetActive(false);
            }
        }

        public override void OnDestory()
        {

        }
        /// <summary>
        /// Undoes every subscription made in OnEnable, including the close button. It also cancels
        /// a pending delayed fight reopen and the per-frame easing, so no callback runs while the
        /// panel is disabled. It sets the tab to -1, leaving no tab selected, so a later Init
        /// assigns a value that differs from the stored one.
        /// </summary>
        public override void OnDisable()
        {
            _curlevelDefinition = null;
            _curShowLevelDefinition = null;

            RankManager.OnRankListBack -= OnRankListBack;
            UIEventListener.Get(_closeButton).onClick -= OnClickClose;
            UIEventListener.Get(_dragArea).onDrag -= OnDrag;
            UIEventListener.Get(_dragArea).onDragEnd -= OnDragEnd;
            UIEventListener.Get(_dragArea).onDragStart -= OnDragStart;
            UIEventListener.Get(_rankBtn).onClick -= OnRankClick;
            UIEventListener.Get(_fightBtn).onClick -= OnFightClick;
            UIEventListener.Get(_helpBtn).onClick -= OnHelpClick;
            UIEventListener.Get(_moppingBtn).onClick -= OnClickMopping;
            _tabBar.OnSelectChanged -= OnSelectChanged;
            _tabBar.OnSelectChanging -= OnSelectChanging;
            VirtualDreamlandManager.OnGetInfoEvent -= OnGetInfoEvent;
            HotfixVirtualDreamlandManager.OnMoppingUp -= OnMoppingUp;
            DuplicateManager.virtualDreamlandHandler.OnFinish -= skipFightFinish;
            VirtualDreamlandTeamManager.OnFightFinish -= OnTeamFightFinish;
            Tick.RemoveTimeoutInvoke(DelayOpenFightSettingPanel2);
            Tick.RemoveFrameInvoke(UpdateDrag);
            _iconList.OnDisable();
            _tabBar.SelectIndex = -1;
            FriendTeamManager.OnTeamMsgChangePush -= OnTeamMsgChangePush;
        }


        /// <summary>
        /// Solo info updates, such as the reply to ReqGetInfo after a won fight, only reposition
        /// the view while the solo tab is shown.
        /// </summary>
        void OnGetInfoEvent()
        {
            if (_tabBar.SelectIndex == 0)
            {
                var info = VirtualDreamlandManager.info;
                ResetInfo(info != null ? info.levelDefinition : null);
            }
        }
        /// <summary>
        /// Most handlers attach to events on manager classes rather than to this instance, so every
        /// line here needs a matching removal in OnDisable. Otherwise the disabled panel would keep
        /// receiving calls.
        /// </summary>
        public override void OnEnable()
        {
            RankManager.OnRankListBack += OnRankListBack;
            UIEventListener.Get(_dragArea).onDrag += OnDrag;
            UIEventListener.Get(_dragArea).onDragEnd += OnDragEnd;
            UIEventListener.Get(_dragArea).onDragStart += OnDragStart;
            UIEventListener.Get(_rankBtn).onClick += OnRankClick;
            UIEventListener.Get(_fightBtn).onClick += OnFightClick;
            UIEventListener.Get(_helpBtn).onClick += OnHelpClick;
            UIEventListener.Get(_closeButton).onClick += OnClickClose;
            UIEventListener.Get(_moppingBtn).onClick += OnClickMopping;
            _tabBar.OnSelectChanged += OnSelectChanged;
            _tabBar.OnSelectChanging += OnSelectChanging;
            VirtualDreamlandManager.OnGetInfoEvent += OnGetInfoEvent;
            HotfixVirtualDreamlandManager.OnMoppingUp += OnMoppingUp;
            DuplicateManager.virtualDreamlandHandler.OnFinish += skipFightFinish;
            VirtualDreamlandTeamManager.OnFightFinish += OnTeamFightFinish;


            FriendTeamManager.OnTeamMsgChangePush += OnTeamMsgChangePush;
        }

        /// <summary>
        /// Whenever a team update arrives and the team is not full, the panel drops back to the
        /// solo tab.
        /// </summary>
        void OnTeamMsgChangePush(FriendTeamMsgInfo obj)
        {
            if (!FriendTeamManager.IsFull())
            {


                _tabBar.SelectIndex = 0;

            }
        }

        /// <summary>
        /// Vetoes tab changes by returning false; only a change to tab 1 is checked. Entry needs
        /// solo levelId above virtualDreamlandTeamLevel, the team arena handler open, and a full
        /// team. When the handler is open but the team is short, a confirm prompt offers the team
        /// panel. The change is still refused.
        /// </summary>
        private bool OnSelectChanging(int index)
        {
            if (index == 1)
            {
                var info = VirtualDreamlandManager.info;
                if (info == null || info.levelId <= HotProjectDefined.virtualDreamlandTeamLevel)
                {
                    // The tip includes virtualDreamlandTeamLevel.
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("通关虚空之境普通模式关卡{0}后开启"), HotProjectDefined.virtualDreamlandTeamLevel));
                    return false;
                }
                else if (HotfixArenaManager.newTeamArenaHandler.IsOpen())
                {
                    if (FriendTeamManager.IsFull())
                    {
                        return true;
                    }
                    else if (!FriendTeamManager.HasTeam())
                    {
                        HotfixOpenTeamPanel(LangDefined.GetText("未加入小队,是否前往创建/加入小队"));
                    }
                    else
                    {
                        HotfixOpenTeamPanel(LangDefined.GetText("小队成员未满,是否前往招募成员"));
                    }
                }
                // Also reached when the team arena handler is closed; in that case the tab is
                // refused without any message.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Confirming the alert opens the friend team panel; the tab change itself has already been
        /// refused.
        /// </summary>
        static void HotfixOpenTeamPanel(string str)
        {
            UIManager.ShowAlert("DefaultConfirmAlertPanel", str, (q) =>
           {
               UIManager.ShowModule(HotfixUIModuleName.FriendTeamPanel);
           });
        }

        void OnSelectChanged(int index)
        {
            RefreshUI();
        }



        /// <summary>
        /// Refreshes the remaining-wipe count and shows the items collected since
        /// PropertyManager.OpenGet was called in OnClickMopping.
        /// </summary>
        void OnMoppingUp()
        {
            RefreshMoppingUpBtnState();
            PropertyManager.ShowItemList("");
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Timed re-entry into OnFightClick. Its 1.3-second delay is longer than the 1.2-second
        /// click guard, so the second call gets past it.
        /// </summary>
        public void DelayOpenFightSettingPanel2()
        {
            OnFightClick(null);
        }

        float _lastClickFightTime;
        /// <summary>
        /// Clicks within 1.2 seconds of the last accepted one are dropped. If the player is
        /// browsing another level, the view first scrolls back to the actual level and the click is
        /// retried 1.3 seconds later. Otherwise tab 0 opens the fight settings panel and tab 1
        /// opens the team formation panel. In both cases EnterFight is the go callback.
        /// </summary>
        private void OnFightClick(GameObject go)
        {
            if (UnityEngine.Time.time - _lastClickFightTime <= 1.2f)
            {
                return;
            }
            _lastClickFightTime = UnityEngine.Time.time;

            LevelDefinition levelDefinition = null;
            if (_tabBar.SelectIndex == 0)
            {
                levelDefinition = VirtualDreamlandManager.info != null ? VirtualDreamlandManager.info.levelDefinition : null;
            }
            else
            {
                levelDefinition = VirtualDreamlandTeamManager.levelDefinition;
            }
            if (levelDefinition != null)
            {
                // Reference comparison: the two are the same object after ResetInfo and differ
                // once a drag or click has moved to another list entry.
                if (_curlevelDefinition != _curShowLevelDefinition)
                {
                    OnClickItem((int)_curlevelDefinition.id - 1);
                    Tick.AddTimeoutInvoke(DelayOpenFightSettingPanel2, 1.3f);
                }
                else
                {
                    if (_tabBar.SelectIndex == 0)
                    {
                        FightParam info = new FightParam();
                        info.fightWayType = FightWayType.DREAMLAND;
                        info.showEnemy = true;
                        info.goLabelDes = LangDefined.GetText("战斗");
                        info.goCallBack = EnterFight;
                        info.isSaveMode = false;
                        info.levelDefinition = levelDefinition;
                        var section = DuplicateDefined.GetInstance().GetSectionDefinition(10005);
                        // The fight scene is taken from the bgPreview of section 10005, the solo
                        // section.
                        info.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(section.bgPreview);
                        UIManager.ShowModule("FightSettingPanel2", info);
                    }
                    else
                    {
                        FightParam info = new FightParam();
                        info.fightWayType = FightWayType.VIRTUALDREAMLANDTEAM;
                        info.goCallBack = EnterFight;
                        info.levelDefinition = VirtualDreamlandTeamManager.levelDefinition;
                        UIManager.ShowModule(HotfixUIModuleName.VirtualDreamlandTeamFormationPanel, info);
                    }
                }
            }
        }

        /// <summary>
        /// Called back from the settings or formation panel. Both tabs first pass
        /// VirtualDreamlandManager.ShowRemind; tab 0 then sends the solo levelId and tab 1 sends
        /// the team level. isSkipFight is read from the panel's parameter.
        /// </summary>
        void EnterFight(FightParam info)
        {
            if (_tabBar.SelectIndex == 0)
            {
                if (VirtualDreamlandManager.ShowRemind())
                {
                    DuplicateManager.virtualDreamlandHandler.ReqFight(VirtualDreamlandManager.info.levelId, info.isSkipFight);
                }
            }
            else
            {
                if (VirtualDreamlandManager.ShowRemind())
                {
                    VirtualDreamlandTeamManager.ReqFight(false, VirtualDreamlandTeamManager.levelDefinition, info.isSkipFight);
                }
            }
        }

        /// <summary>
        /// Closes both fight panels. Only a win while the team tab is shown moves the view to the
        /// team manager's new level.
        /// </summary>
        void OnTeamFightFinish(BattleResultInfo obj)
        {
            UIManager.HideModule("FightSettingPanel2", true);
            UIManager.HideModule(HotfixUIModuleName.VirtualDreamlandTeamFormationPanel, true);
            if (_tabBar.SelectIndex != 0 && obj != null && obj.isWin)
            {
                ResetInfo(VirtualDreamlandTeamManager.levelDefinition);
            }
        }

        /// <summary>
        /// After a solo win it requests fresh info; the reply comes back through OnGetInfoEvent,
        /// which runs ResetInfo.
        /// </summary>
        void skipFightFinish(BattleResultInfo obj)
        {
            UIManager.HideModule("FightSettingPanel2", true);
            if (obj != null && obj.isWin)
            {
                VirtualDreamlandManager.ReqGetInfo();
            }
        }


        private void OnRankClick(GameObject go)
        {
            UIManager.ShowModule("VirtualDreamlandRankPanel");
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("VirtualDreamlandHelp"));
        }

        /// <summary>
        /// The id argument is not used. When the award is limited, the remaining count is stored in
        /// the exchange info, and reaching zero shows a tip. The exchange panel opens in every case
        /// where exchange info exists.
        /// </summary>
        void OnAddButtonBack(uint id)
        {
            if (_exchangeInfo != null)
            {
                bool bo = false;
                var times = AwardManager.GetAwardIsLimit(_exchangeInfo.def, ref bo);
                if (bo)
                {
                    _exchangeInfo.limit = times;
                    if (times <= 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                    }
                }
                UIManager.ShowModule("AwardExchangePanel", _exchangeInfo);
            }
        }

        #region **********************************  拖动相关 
        /// <summary>
        /// Limits browsing to a window around the current level id: indices from id - 11 to id + 9,
        /// and within the list. For example, id 20 (index 19) allows indices 9 to 29. The list-end
        /// bound is applied last and wins: with 5 levels and id 20, the index becomes 4. Tips
        /// appear before clamping when the window is exceeded.
        /// </summary>
        void LimitShowIndex()
        {
            if (_curlevelDefinition != null)
            {
                if (_curShowIndex > (int)_curlevelDefinition.id + 9)
                {
                    UIManager.ShowFloatTips("前路凶险，无法向前");
                }
                if (_curShowIndex < (int)_curlevelDefinition.id - 11)
                {
                    UIManager.ShowFloatTips("无法继续回头");
                }
                _curShowIndex = Mathf.Max((int)_curlevelDefinition.id - 11, _curShowIndex);
                _curShowIndex = Mathf.Max(0, _curShowIndex);
                _curShowIndex = Mathf.Min((int)_curlevelDefinition.id + 9, _curShowIndex);
                _curShowIndex = Mathf.Min(_levelDefList.Count - 1, _curShowIndex);
            }
            else
            {
                _curShowIndex = Mathf.Max(0, _curShowIndex);
                _curShowIndex = Mathf.Min(_levelDefList.Count - 1, _curShowIndex);
            }
        }
        /// <summary>
        /// Accumulates drag into _dragValue and floors it to pick the browsed level. For example,
        /// 6.7 gives index 6. Only the index is clamped, not _dragValue, so while dragging the
        /// doors can move past the window. UpdateDrag pulls them back after release.
        /// </summary>
        void OnDrag(GameObject go, Vector2 delta)
        {
            _dragValue += -delta.x * dragPower;
            _curShowIndex = Mathf.FloorToInt(_dragValue);

            LimitShowIndex();
            _curShowLevelDefinition = _levelDefList[_curShowIndex];
            RefreshDragShow(_levelDefList[_curShowIndex]);

            _doorGroup.ShowDoors(_dragValue);
            _levelItemSv.SetAngle(_dragValue);
            _ArrowToggle.selected = false;
        }
        /// <summary>
        /// Stops any easing still running so that the finger alone moves _dragValue.
        /// </summary>
        void OnDragStart(GameObject go)
        {
            _dragDelta = 0;
            Tick.RemoveFrameInvoke(UpdateDrag);
        }
        /// <summary>
        /// Removing before adding keeps UpdateDrag registered only once per frame. ResetInfo also
        /// calls this with null to start easing.
        /// </summary>
        void OnDragEnd(GameObject go)
        {
            _ArrowToggle.selected = false;
            Tick.RemoveFrameInvoke(UpdateDrag);
            Tick.AddFrameInvoke(UpdateDrag);
            _dragDelta = 0;
        }
        float _dragDelta;
        /// <summary>
        /// Eases _dragValue toward _curShowIndex + 0.5 each frame. The step is the error times dt *
        /// 3, plus sign(error) * dt * 0.03 so that it still finishes when the error is small. For
        /// example, index 6, value 6.0 and dt 0.016 give an error of 0.5 and a step of 0.024 +
        /// 0.00048. Within 0.001 it snaps, stops itself and selects the arrow toggle.
        /// </summary>
        private void UpdateDrag()
        {
            // Capping dt at 0.1 keeps one frame's proportional step at no more than 0.3 of the
            // error, so a long frame cannot overshoot.
            var delta = Mathf.Min(UnityEngine.Time.deltaTime, 0.1f);//deltaTime计算偶尔出现猛增的现象
            if (Mathf.Abs(((_dragValue - 0.5f) - _curShowIndex)) > 0.001f)
            {
                _dragValue += Mathf.Sign(_curShowIndex - (_dragValue - 0.5f)) * delta * 0.03f + (_curShowIndex - (_dragValue - 0.5f)) * delta * 3;
            }
            else
            {
                _dragValue = _curShowIndex + 0.5f;
                Tick.RemoveFrameInvoke(UpdateDrag);
                _ArrowToggle.selected = true;
            }
            _doorGroup.ShowDoors(_dragValue);
            _levelItemSv.SetAngle(_dragValue);
        }
        /// <summary>
        /// Updates the level name shown for the browsed level; the level must not be null here.
        /// </summary>
        void RefreshDragShow(LevelDefinition curShowLevel)
        {
            SetAwardUI(curShowLevel);
            _levelName.text = curShowLevel.name;
        }
        /// <summary>
        /// Jumps the browsed index to a clicked entry and clamps it like a drag. _dragValue is left
        /// alone, so UpdateDrag animates from the old position to the new index + 0.5.
        /// </summary>
        void OnClickItem(int index)
        {
            _curShowIndex = index;
            LimitShowIndex();
            _curShowLevelDefinition = _levelDefList[_curShowIndex];
            RefreshDragShow(_curShowLevelDefinition);


            _ArrowToggle.selected = false;
            Tick.RemoveFrameInvoke(UpdateDrag);
            Tick.AddFrameInvoke(UpdateDrag);
        }
        #endregion


        /// <summary>
        /// Closes the module by its name "VirtualDreamlandPanel" instead of through this component.
        /// </summary>
        private void OnClickClose(GameObject gameObject)
        {

            UIManager.HideModule("VirtualDreamlandPanel", true);

        }

        /// <summary>
        /// The rank type is ignored, so a reply for any rank list refreshes this block.
        /// </summary>
        private void OnRankListBack(RankType obj)
        {
            RefreshRank();
        }

        /// <summary>
        /// Requests a wipe up to info.levelId - 1 once HotfixVirtualDreamlandManager.CanFight
        /// allows it. OpenGet is called before the request, and OnMoppingUp later shows the
        /// collected items with ShowItemList.
        /// </summary>
        void OnClickMopping(GameObject btn)
        {
            if (!HotfixVirtualDreamlandManager.CanFight())
            {
                return;
            }
            VirtualDreamlandInfo info = VirtualDreamlandManager.info;
            PropertyManager.OpenGet();
            HotfixVirtualDreamlandManager.ReqMoppingUp(info.levelId - 1);
        }
        #region ********************* 场景渲染

        void SetAwardUI(LevelDefinition def)
        {
        }

        #endregion

    }
}
