/*
 * Runs the top arena main screen. It holds two hotfix sub-groups, one for the score stage and one
 * for the championship stage, plus a shared header with player, cost and free-time info, and it
 * shows whichever group matches the handler's current step. Awake caches every widget once and
 * attaches hotfix components to the prefabs the groups clone. Init stores the fight group, loads
 * the background, requests rank data if none is cached and calls Refresh, which hides the header.
 * The personal-data and champion-info callbacks later call RefreshAllInfo to fill it. OnEnable and
 * OnDisable pair every subscription, and two per-second ticks keep both timers live.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Dalnoro;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Arena;
using Dalnoro.App.User;
using Dalnoro.App.Rank;
using Dalnoro.App.Property;
using Dalnoro.App.Award;
using Dalnoro.App.Utils;
using Dalnoro.App.Util;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.Enums;
using Qingame.Utils;
using Dalnoro.Defined;
using Qingame.Sproto;
using Dalnoro.App.Fight;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
    public class TopArenaPanel : IGameHotFixPanelInterface
    {
        private TopScoreGroup _topScoreGroup;
        private TopArenaChampionshipGroup _championshipGroup;
        private UIDynamicLoader _bgLoader;
        private GameObject helpBtn;
        private GameObject serverButton;
        /// <summary>
        /// Group index passed to the championship group's Init. Init resets it to 0 unless the open
        /// argument is an int.
        /// </summary>
        private int fightGroup;
        private GameObject commonInfosRoot;
        private GameObject noMachesLabel;
        private UILabel curStepLabel;
        private UILabel curStepLeftTimeLabel;
        private UILabel _titleLabel;
        private UILabel _titleUsenameLabel;
        private UILabel _titleLabel2;
        private UILabel _dateTime;
        private GameObject _rankBtn;
        private GameObject _matchesProcessBtn;
        private GameObject _fightRecordBtn;
        private GameObject _rankRewardBtn;
        private GameObject _curStepBtn;
        private UILabel _costItemNumLabel;
        private CommonIcon _costItemIcon;
        private GameObject _costAddbtn;
        private GameObject _fightFreeTime;
        private UILabel _fightFreeTimeLabel;
        private UILabel _fightFreeTimeResetLabel;
        private IconLoad _gradeIcon;
        private PlayerHeadIcon _playerHeadIcon;
        private GameObject _setDefendBtn;
        private UILabel _rankLabel;
        private UILabel _scoreLabel;
        private Transform title;
        private Transform _honorShow;
        /// <summary>
        /// Built on the first add-ticket click and reused afterwards. Only its limit is rewritten
        /// on later clicks.
        /// </summary>
        private AwardExchangeInfo _exchangeInfo;
        private GameObject _topAllRankButton;
        /// <summary>
        /// Looks up every widget by child path once. Later methods use these cached references
        /// without searching again, so renaming a child in the prefab means changing the matching
        /// path here.
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            helpBtn = transform.Find("Title/HelpButton").gameObject;
            serverButton = transform.Find("Title/ServerButton").gameObject;
            PrefabMount prefabMount = gameObject.GetComponent<PrefabMount>();
            // Added here but only initialised in Init, where it gets the top arena background id.
            _bgLoader = transform.AddComponent<UIDynamicLoader>();
   
      // Groups/TopScoreGroup
      var topScoreTf = transform.Find("Groups/TopScoreGroup");
            // The score stage's logic lives in a hotfix class. The HotfixItem is initialised by
            // that class's name, and its panel is cast back so this panel can call Init on it
            // directly.
            var topScoreItem = topScoreTf.AddComponent<HotfixItem>();
      topScoreItem.InitWithHotfixName(typeof(TopScoreGroup).Name);
      _topScoreGroup = topScoreItem.panel as TopScoreGroup;
      var TopArenaFightListItemPrefab = prefabMount.GetGameObject("TopArenaFightListItem");
      // The score group receives the fight-list row prefab so it can build its own rows from it.
      _topScoreGroup.FightListItemPerfab = TopArenaFightListItemPrefab;

     


      // Groups/ChampionshipGroup
      var championshipTf = transform.Find("Groups/ChampionshipGroup");
      var championshipItem = championshipTf.AddComponent<HotfixItem>();
      championshipItem.InitWithHotfixName(typeof(TopArenaChampionshipGroup).Name);
      _championshipGroup = championshipItem.panel as TopArenaChampionshipGroup;
      var TopArenaCompetitionItemPrefab = prefabMount.GetGameObject(typeof(TopArenaCompetitionItem).Name);
      // The competition row prefab gets a loop-item component carrying the hotfix class name, so
      // rows cloned from it run that class's logic.
      TopArenaCompetitionItemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(TopArenaCompetitionItem).Name;
      
      var LikeItemObj = prefabMount.GetGameObject("LikeItem");
      // The like-row prefab is tagged with its hotfix class name in the same way.
      HotfixItem LikeItemHotfixItem = LikeItemObj.AddComponent<HotfixItem>();
      LikeItemHotfixItem.hotfixName = typeof(TopArenaLikeItem).Name;
            noMachesLabel = transform.Find("NoMachesLabel").gameObject;
      var commonInfosTf = transform.Find("CommonInfos");
      commonInfosRoot = commonInfosTf.gameObject;
            curStepLabel = commonInfosTf.Find("CurStepLabel").GetComponent<UILabel>();
            curStepLeftTimeLabel = commonInfosTf.Find("CurStepLeftTimeLabel").GetComponent<UILabel>();
            _titleLabel = commonInfosTf.Find("Title/Title").GetComponent<UILabel>();
            _titleLabel2 = commonInfosTf.Find("Title/Title2").GetComponent<UILabel>();
            _titleUsenameLabel  = commonInfosTf.Find("Title/NameLabel").GetComponent<UILabel>();
            _dateTime = commonInfosTf.Find("Title/Time").GetComponent<UILabel>();
            _rankLabel  = commonInfosTf.Find("MyInfo/Rank").GetComponent<UILabel>();
            _scoreLabel = commonInfosTf.Find("MyInfo/Score").GetComponent<UILabel>();
            _gradeIcon = commonInfosTf.Find("MyInfo/Grade/Icon").AddComponent<IconLoad>();
            // The head icon is created through the asset manager and sized and filled later in
            // ShowUserInfo.
            _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(commonInfosTf.Find("MyInfo/PlayerHeadIcon"));
            title = commonInfosTf.Find("MyInfo/TitleShowExtend");
            _honorShow = commonInfosTf.Find("MyInfo/HonorShowExtend");
            _costItemNumLabel = commonInfosTf.Find("Resources/Num").GetComponent<UILabel>();
            _costAddbtn = commonInfosTf.Find("Resources/AddBtn").gameObject;
            _rankBtn = commonInfosTf.Find("ShowRankBtn").gameObject;
            _matchesProcessBtn = commonInfosTf.Find("MatchesProcessBtn").gameObject;
            _curStepBtn = commonInfosTf.Find("CurStepBtn").gameObject;
            _rankRewardBtn = commonInfosTf.Find("RankRewardBtn").gameObject;
            _fightRecordBtn = commonInfosTf.Find("FightRecordBtn").gameObject;
            _setDefendBtn = commonInfosTf.Find("DefendFormationBtn").gameObject;
            _fightFreeTime = commonInfosTf.Find("FreeTimes").gameObject;
            _fightFreeTimeLabel = commonInfosTf.Find("FreeTimes/TimesLabel").GetComponent<UILabel>();
            _fightFreeTimeResetLabel = commonInfosTf.Find("FreeTimes/TimesCD/Num").GetComponent<UILabel>();
            _topAllRankButton = transform.Find("Title/TopAllRankButton").gameObject;
    }
        /// <summary>
        /// The optional argument is the fight group. Init(2) gives fightGroup 2, while null or a
        /// non-int argument such as a string leaves it at 0.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            fightGroup = 0;
            if (obj != null && obj is int)
            {
                fightGroup = (int)obj;
            }
            _bgLoader.Init("Dynamic/Bg", HotfixDynamicBgFixedId.TopArena);
            // Requests the TopArena rank list only when nothing is cached, so reopening the panel
            // does not fetch it again.
            if(!RankManager.HasRankListData(Enums.RankType.TopArena))
            {
                RankManager.RequestRankList(Enums.RankType.TopArena);
            }
            HotfixPlayerPrefsUtil.SetTopArenaLastEnterTime();
            Refresh();
        }

        /// <summary>
        /// Starts with the header hidden and the no-matches label shown. The header only reappears
        /// when OnPersonInfoBack or OnChampInfoBack calls RefreshAllInfo, and personal data is
        /// requested only while the handler reports the arena open.
        /// </summary>
        private void Refresh()
        {
            SetDefault(false);
            if (HotfixArenaManager.topArenaHandler.IsOpen())
            {
                HotfixArenaManager.topArenaHandler.ReqPersonalData();
            }
           
            // A step exactly equal to ContestScore shows the score group. ChampionsLeague or any
            // later step shows the championship group with the stored fight group. Any step below
            // both values leaves the two groups' active state untouched.
            int tempStep = HotfixArenaManager.topArenaHandler.GetCurStep();
            if (tempStep == (int)TopArenaStepDefine.ContestScore)
            {
                _topScoreGroup.gameObject.SetActive(true);
                _championshipGroup.gameObject.SetActive(false);
                _topScoreGroup.Init();
            }
            else if (tempStep >= (int)TopArenaStepDefine.ChampionsLeague)
            {
                _championshipGroup.gameObject.SetActive(true);
                _topScoreGroup.gameObject.SetActive(false);                
                _championshipGroup.Init(fightGroup);
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so a hidden panel receives
        /// no handler, item or tick callbacks; when adding one, add its removal too.
        /// </summary>
        public override void  OnEnable()
        {
            TimeManager.AddTimeResetListener(OnTimeReset);
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            UIEventListener.Get(serverButton).onClick += OnClickServerBtn;
            UIEventListener.Get(_setDefendBtn).onClick += OnClickDefinedSeting;
            UIEventListener.Get(_rankBtn).onClick += OnClickRank;
            UIEventListener.Get(_matchesProcessBtn).onClick += OnClickMatchesProcessBtn;
            UIEventListener.Get(_curStepBtn).onClick += OnClickCurStepBtn;            
            UIEventListener.Get(_rankRewardBtn).onClick += OnClickRankReward;
            UIEventListener.Get(_fightRecordBtn).onClick += OnClickRecord;
            UIEventListener.Get(_costAddbtn).onClick += OnClickAddTicket;
            UIEventListener.Get(_topAllRankButton).onClick += OnTopAllClick;
            HotfixArenaManager.topArenaHandler.OnRefreshFreeTimes += OnRefreshFreeTime;
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack += OnPersonInfoBack;
            HotfixArenaManager.topArenaHandler.OnChampInfoBack += OnChampInfoBack;
            ItemManager.OnCountChange += OnCountChange;
            // Two per-second callbacks: one redraws the free-time reset timer and one redraws the
            // step countdown.
            Tick.AddSecondsInvoke(RefreshFreeTimes);
            Tick.AddSecondsInvoke(SecondsUpdate);
            HotfixArenaManager.topArenaHandler.OnTime += TopArenaOnTime;
        }

        public override void OnDisable()
        {
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(serverButton).onClick -= OnClickServerBtn;
            UIEventListener.Get(_setDefendBtn).onClick -= OnClickDefinedSeting;
            UIEventListener.Get(_rankBtn).onClick -= OnClickRank;
            UIEventListener.Get(_matchesProcessBtn).onClick -= OnClickMatchesProcessBtn;
            UIEventListener.Get(_curStepBtn).onClick -= OnClickCurStepBtn;
            UIEventListener.Get(_rankRewardBtn).onClick -= OnClickRankReward;
            UIEventListener.Get(_fightRecordBtn).onClick -= OnClickRecord;
            UIEventListener.Get(_costAddbtn).onClick -= OnClickAddTicket;
            UIEventListener.Get(_topAllRankButton).onClick -= OnTopAllClick;
            HotfixArenaManager.topArenaHandler.OnRefreshFreeTimes -= OnRefreshFreeTime;
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnPersonInfoBack;
            HotfixArenaManager.topArenaHandler.OnChampInfoBack -= OnChampInfoBack;
            ItemManager.OnCountChange -= OnCountChange;
            Tick.RemoveSecondsInvoke(RefreshFreeTimes);
            HotfixArenaManager.topArenaHandler.OnTime -= TopArenaOnTime;
            Tick.RemoveSecondsInvoke(SecondsUpdate);
        }

      /// <summary>
      /// Scans the rank system entries for the first one whose rankTypes contain TopArena. The
      /// method returns after that first match whether or not CheckRankType passes, so later
      /// entries are never looked at.
      /// </summary>
      private void OnTopAllClick(GameObject go)
        {

            var ranksDataList = RankSystemManager.ranksDataList;
            if (ranksDataList != null)
            {
                for (int i = 0; i < ranksDataList.Count; i++)
                {
                    RSRanksData data = ranksDataList[i];
                    if (data.rankTypes != null && Array.IndexOf(data.rankTypes, (uint)(Enums.RankType.TopArena)) != -1)
                    {
                        if (RankSystemHelper.CheckRankType((uint)Enums.RankType.TopArena, true, data.type))
                        {
                            // A new object is built rather than passing the list entry, so
                            // narrowing rankTypes to the single TopArena type leaves the shared
                            // entry unchanged.
                            RSRanksData newData = new RSRanksData();
                            newData.index = data.index;
                            newData.name = data.name;
                            newData.type = data.type;
                            newData.rankTypes = new uint[1] { (uint)(Enums.RankType.TopArena) };
                            // The sub panel receives an object array holding the rank type
                            // followed by the narrowed entry.
                            UIManager.ShowModule("RankSystemRankSubPanel", (object)new object[] { (uint)Enums.RankType.TopArena, newData });
                        }
                        return;
                    }
                }
            }
        }



        public override void OnClose(GameObject button = null)
        {

        }
        private void OnClickHelp(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("TopArenaHelp"));
        }

        private void OnClickServerBtn(GameObject go)
        {
            
            UIManager.ShowModule(HotfixUIModuleName.TopArenaServerListPanel);
            
        }

        /// <summary>
        /// Only the Zero reset type is handled. If the season is no longer open, an alert is shown
        /// whose callback clears all panels. Otherwise Refresh hides the header and requests fresh
        /// personal data.
        /// </summary>
        private void OnTimeReset(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                if (!HotfixArenaManager.topArenaHandler.IsOpen())
                {
                    UIManager.ShowAlert("DefaultAlertPanel", String.Format(LangDefined.GetText("当前赛季已结束!")), (r) => 
                    {
                        // ClearAllPanel is a static method on PanelGoToUtil, invoked by name
                        // through ClassPrivateTool.
                        ClassPrivateTool.CallStaticMethod(typeof(PanelGoToUtil), "ClearAllPanel", null);
                    });
                }
                else
                {
                    Refresh();
                }
            }
        }


        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// The cost icon component is created on the first call and reused afterwards. The
        /// challenge cost id resolves to an item id, and only that item's icon is shown; the
        /// returned count is not used here.
        /// </summary>
        public void InfoInit()
        {
            if(_costItemIcon == null)
            {
                _costItemIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("CommonInfos/Resources/Icon").gameObject);
            }

            uint itemCost;
            int costCount;
            HotfixAwardManager.GetAwardCost(HotProjectDefined.topArena_challengeCostId, out costCount, out itemCost);
            UIUtil.UpdateIconShow(_costItemIcon, itemCost, ICON_TYPE.ITEM, 0, false, null, TipsTriggerType.CLICK, 2);
            _costItemIcon.isShowBorder = false;
        }

        /// <summary>
        /// Shows the header first, then fills it. Each step reads the handler's current state, so
        /// calling this again simply redraws everything.
        /// </summary>
        public void RefreshAllInfo()
        {
            SetDefault(true);
            InfoInit();
            RefreshStep();
            ShowTitleInfo();
            ShowUserInfo();
            RefreshFightResouce();
            RefreshFreeTimes();
        }

        private void SetDefault(bool show)
        {
            commonInfosRoot.SetActive(show);
            noMachesLabel.SetActive(!show);
        }

        /// <summary>
        /// The server group is looked up by the current server id. When it is missing, both the
        /// group name and the sponsor name become empty strings, while the NGUI colour-tagged
        /// sentence around the sponsor is still shown.
        /// </summary>
        public void ShowTitleInfo()
        {
            _titleLabel2.text = String.Format(LangDefined.GetText("第{0}赛季"), (HotfixArenaManager.topArenaHandler.GetMatchSeason().ToString()));
            _dateTime.text = HotfixArenaManager.topArenaHandler.GetCurMathcesTimeStr();
            TopArenaServerGroupDefinition serverGroup = TopArenaDefined.GetInstance().GetServerGroupDefByServer(UserManager.serverId);           
            _titleLabel.text = serverGroup == null ? string.Empty : serverGroup.name;
            _titleUsenameLabel.text = string.Format("[FFFFFF]本赛季\n由[-][22ff22]{0}[-][FFFFFF]冠名[-]", serverGroup == null ? string.Empty : serverGroup.Users);
        }
        
        /// <summary>
        /// The grade icon comes from the score definition the handler returns for the player's own
        /// score. The score label falls back to "0" when personalInfo is null.
        /// </summary>
        public void ShowUserInfo()
        {
            _playerHeadIcon.SetSize(100, 100);
            _playerHeadIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, 1);
            _gradeIcon.Init(Enums.HotfixAssetChildPath.IconTopArena,HotfixArenaManager.topArenaHandler.GetSelfScoreDef().iconId);
            _scoreLabel.text = HotfixArenaManager.topArenaHandler.personalInfo.Score.ToString();
            TopArenaPersonalInfo personalInfo = HotfixArenaManager.topArenaHandler.personalInfo;
            if(personalInfo != null)
            {               
                _scoreLabel.text = personalInfo.Score.ToString();
            }
            else
            {
                _scoreLabel.text = "0";
            }
            uint softRank = (uint)HotfixArenaManager.topArenaHandler.personalInfo.Rank;
            // A rank of 0 means the player is unranked and shows localized text, while for example
            // rank 5 shows "5".
            _rankLabel.text = softRank == 0 ? LangDefined.GetText("未上榜") : softRank.ToString();
            UIUtil.AddTitle(title,HotfixUserManager.titleId, false, 2);
            HotfixUIUtil.AddHonor(_honorShow, HotfixUserManager.honorId, false, 2);
        }

        /// <summary>
        /// The label shows how many of the cost item the player owns, not the cost of a challenge.
        /// The free-times row is hidden only when the step is exactly ChampionsLeague; every other
        /// step shows it, for example "3/5" with 3 free times and a cap of 5.
        /// </summary>
        void RefreshFightResouce()
        {
            //显示挑战券的格责 
            uint itemCost;
            int costCount;

            HotfixAwardManager.GetAwardCost(HotProjectDefined.topArena_challengeCostId, out costCount, out itemCost);
            _costItemNumLabel.text = ItemManager.GetItemCount(itemCost).ToString();
            int freeTimes = (int)HotfixArenaManager.topArenaHandler.personalInfo.FreeTimes;
            int curStep = HotfixArenaManager.topArenaHandler.GetCurStep();
            if (curStep == (int)TopArenaStepDefine.ChampionsLeague)
            {
                _fightFreeTime.SetActive(false);
            }
            else
            {
                _fightFreeTime.SetActive(true);
                _fightFreeTimeLabel.text = string.Format("{0}/{1}", freeTimes, HotProjectDefined.topArena_challengeTimes);
            }
        }
        
        /// <summary>
        /// Runs every second. The reset timer is shown only while free times are below the cap;
        /// with a cap of 5, for example, 5 free times hide it.
        /// </summary>
        private void RefreshFreeTimes()
        {
            TopArenaPersonalInfo personalinfo = HotfixArenaManager.topArenaHandler.personalInfo;
            if(personalinfo != null)
            {
                double timeCold = HotfixArenaManager.topArenaHandler.GetShowColdingTime();
                if (personalinfo.FreeTimes < HotProjectDefined.topArena_challengeTimes)
                {
                    long freetime = HotfixArenaManager.topArenaHandler.GetLeftFreeTime();                    
                    // A negative remaining time is clamped to 0 and hides the timer's parent. Zero
                    // or more keeps the timer visible.
                    if (freetime < 0)
                    {
                        freetime = 0;
                        _fightFreeTimeResetLabel.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        _fightFreeTimeResetLabel.transform.parent.gameObject.SetActive(true);
                    }
                    
                    // After the clamp the value is non-negative before it is cast to uint for
                    // formatting.
                    _fightFreeTimeResetLabel.text = TimeUtil.Format((uint)freetime, false, true);
                }
                else
                {
                    _fightFreeTimeResetLabel.transform.parent.gameObject.SetActive(false);
                }
            }
            
        }

        /// <summary>
        /// The detail step is a 1-based index into the configured step names. Detail 1 gives
        /// stepName[0], while detail 0, a value past the end or a null table leaves the label
        /// empty.
        /// </summary>
        void RefreshStep()
        {
            string _curStepName = string.Empty;
            TopArenaDetailStep detail = HotfixArenaManager.topArenaHandler.GetDetailStep();

            string[] detail_name = HotProjectDefined.topArena_stepName;
            if(detail_name != null && ((int)detail - 1) >= 0 && ((int)detail - 1) < detail_name.Length)
            {
                _curStepName = detail_name[(int)detail - 1];
            }          
            curStepLabel.text = _curStepName.ToString();
        }

        /// <summary>
        /// Updates only the counter text. Whether the row is visible is decided in
        /// RefreshFightResouce.
        /// </summary>
        private void OnRefreshFreeTime()
        {
            int freeTimes = (int)HotfixArenaManager.topArenaHandler.personalInfo.FreeTimes;
            _fightFreeTimeLabel.text = string.Format("{0}/{1}", freeTimes, HotProjectDefined.topArena_challengeTimes);
        }

        /// <summary>
        /// Called every second, so the countdown text follows the handler's remaining time for the
        /// current detail step.
        /// </summary>
        private void SecondsUpdate()
        {
            curStepLeftTimeLabel.text = HotfixArenaManager.topArenaHandler.GetLeftTimeOfDetailStep();
        }

        /// <summary>
        /// The rank panel opens only during the score stage. Any other step shows a localized float
        /// tip instead.
        /// </summary>
        public void OnClickRank(GameObject btn)
        {
            if(HotfixArenaManager.topArenaHandler.GetCurStep() == (int)TopArenaStepDefine.ContestScore)
            {
                UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaRankPanel);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("积分赛已结束"));
            }
        }

        private void OnClickMatchesProcessBtn(GameObject go)
        {
           UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaMathcesProcessPanel);
        }

        private void OnClickCurStepBtn(GameObject go)
        {
            UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaMatchesDesPanel);
        }


        /// <summary>
        /// Checks in order: already claimed, then eligible, then not eligible, so a claimed reward
        /// always shows the claimed tip.
        /// </summary>
        public void OnClickGetDayReward(GameObject btn)
        {
            if (HotfixArenaManager.topArenaHandler.HasGotedReward())
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
            else if (HotfixArenaManager.topArenaHandler.CanGetReward())
            {
                HotfixArenaManager.topArenaHandler.ReqGetReward();
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励不可领"));
            }
        }

        public void OnClickRankReward(GameObject btn)
        {
            UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaRankRewardPanel);
        }

        public void OnClickRecord(GameObject btn)
        {
            UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaFightRecordPanel);
        }
                
        /// <summary>
        /// The ratio definition is chosen by the player's current score. A team count of 1 opens
        /// the single-team setting panel in TOPARENA mode. Any other count opens the multi-team
        /// formation panel in ARENA mode. Both open in save mode.
        /// </summary>
        public void OnClickDefinedSeting(GameObject btn)
        {
            //打开设置 设置的是初次挑战时的 布阵人数限制
            int AdvanceScore = HotfixArenaManager.topArenaHandler.personalInfo.Score;
            TopArenaScoreRatioDefinition rankRatio = TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank((uint)AdvanceScore);
            if (rankRatio.teamNum == 1)
            {
                FightParam param = new FightParam();
                param.isSaveMode = true;//只保存自己的布阵数据，不进行战斗
                param.fightWayType = (int)Battle.HotfixBattleMode.TOPARENA;
                UIManager.ShowModule("FightSettingPanel2", param);
                return;
            }
            UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaFormationPanel, new FightParam() { isSaveMode = true, fightWayType = (int)Battle.HotfixBattleMode.ARENA });
        }

        /// <summary>
        /// Refreshes only when the returned personal info reports data. Otherwise the no-matches
        /// label set by Refresh stays visible.
        /// </summary>
        public void OnPersonInfoBack()
        {
            if (HotfixArenaManager.topArenaHandler.personalInfo.HasData())
            {
                RefreshAllInfo();
            }
        }

        /// <summary>
        /// The exchange info is built once from the arena award id. Each click recomputes the
        /// purchase limit: a limited award with 0 or fewer purchases left shows a tip naming the
        /// Vip function and stops, and an unlimited award has its limit set to null. If the award
        /// definition is null, nothing happens.
        /// </summary>
        public void OnClickAddTicket(GameObject btn)
        {
            if (_exchangeInfo == null)
            {
                AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(ProjectDefined.GetInstance().arenaAwardId);
                _exchangeInfo = AwardExchangeInfo.GetAwardExchangeInfo(def);
            }
            if (_exchangeInfo.def != null)
            {
                bool isLimit = false;
                int limitNum = AwardManager.GetAwardIsLimit(_exchangeInfo.def, ref isLimit);
                if (isLimit)
                {
                    _exchangeInfo.limit = limitNum;
                    if (limitNum <= 0)
                    {
                        UIManager.ShowFloatTips(String.Format(LangDefined.GetText("当天可购买次数已用完，可提升{0}增加购买次数"), FuncFixedName.Vip));
                        return;
                    }
                }
                else
                {
                    _exchangeInfo.limit = null;
                }
                UIManager.ShowModule(ModuleName.AwardExchangePanel, _exchangeInfo);
            }
        }

        /// <summary>
        /// Fires for every item id, not only the challenge cost item, and redraws the owned count
        /// and free times each time.
        /// </summary>
        private void OnCountChange(uint itemId, long count)
        {
            RefreshFightResouce();
        }

        /// <summary>
        /// Redraws the step name whenever the handler's OnTime event fires, while SecondsUpdate
        /// moves the countdown each second.
        /// </summary>
        void TopArenaOnTime(int time)
        {
            RefreshStep();
        }

        /// <summary>
        /// Refreshes only for a non-empty champion list. A null or empty list leaves the header as
        /// it is.
        /// </summary>
        void OnChampInfoBack(List<TopArenaChampionInfo> list)
        {
            if(list != null && list.Count > 0)
            {
                RefreshAllInfo();
            }
        }

        
    }
}
