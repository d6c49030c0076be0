/*
 * Runs the match screen for one throne position, given as a boxed uint to Init, and drives it from
 * the shared state of ThroneNewManager.curHandler: the throne the player is matching on
 * (_matchPos), the player's rank, the matched opponents (matchTemp) and the match timestamps.
 * Awake caches the widgets once. Init asks for rank and match data and selects the match tab, and
 * the tab handler then picks which group is shown. OnEnable and OnDisable hook up button clicks,
 * manager events and a once-per-second TimeTick. TimeTick redraws the countdowns and starts an
 * automatic re-match when the timer runs out. Clicking an opponent stores its user id in target
 * and opens a formation or fight-setting screen, and the callbacks from that screen send the fight
 * request for target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.App.Award;

namespace Dalnoro.Module {
    public class ThroneNewMatchPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface {

        public UILabel _rankLabel;
        /// <summary>
        /// Rank display under the rank text: filled with Init(rank) when the player is ranked on
        /// this throne, otherwise with InitStr and a not-ranked text.
        /// </summary>
        RankGroup _rankLabel2;


        public PlayerHeadIcon _playerHead;
        //自己的信息
        public UILabel _nickLabel;
        public UILabel _levelLabel;
        public Transform _titleEx;
        public Transform _honorEx;

        public UILabel _scoreLabel;
        public UILabel _scoreSpeed;
        public UILabel _leftTime;
        public UILabel _cdTime;
        public UILabel _RefreshLabel;
        public UILabel _RefreshDesLabel;
        //右边的3个按钮
        public Transform _emptyLabel;
        public GameObject _scoreDetailBtn;
        public GameObject _fightLogBtn;
        public GameObject _refreshMatchBtn;
        public GameObject _rankBtn;
        public GameObject _refreshCdBtn;
        public Transform matchGroup;
        public Transform matchTargetGroup;

        public ThroneNewMatchFirstShowGroup _firstShow;
        public Transform firstGroup;
        public Transform _swtichGruop;
        public UILabel _swtichDes;
        public GameObject _swtichBtn;
        public UIUnitResView _switchModel;
        public UILabel _swtichBtnDes;

        //3个分组
        public ThroneNewSingleRankGroup _rankGroup;
        public ThroneNewFightRecordGroup _recordGroup;
        public ThroneNewSingleRankDetailGroup rankDetailGroup;
       
        /// <summary>
        /// Filled in Awake from the children of the match grid, so the prefab fixes how many
        /// opponents can be shown; RefreshMatchItems leaves out any extra entries in matchTemp.
        /// </summary>
        public List<ThroneNewMatchItem> throneNewItems=new List<ThroneNewMatchItem>();

        /// <summary>
        /// Throne position this panel shows, set from Init's argument. It is compared with
        /// curHandler._matchPos to decide which view to show, passed as an int to rank and score
        /// queries, used as the hero camp filter, and used as a 1-based index into the six-throne
        /// fight types.
        /// </summary>
        public uint _pos;

        /// <summary>
        /// Tab indices; they match the tab bar's SelectIndex values.
        /// </summary>
        public static int FLAG_MATCH = 0;
        public static int FLAG_RANK = 1;
        public static int FLAG_RANKDETAIL = 2;
        public Dalnoro.App.UI.TabBar tabBar;
        /// <summary>
        /// Last seen match position, so OnMacthInfoCallback shows the switched-throne tip only once
        /// for each change.
        /// </summary>
        uint beforePos;
        /// <summary>
        /// User id of the opponent last clicked, 0 until the first click. Fight callbacks read it
        /// when they run, and OnMacthInfoCallback closes the setup screens when it drops out of
        /// matchTemp.
        /// </summary>
        public uint target;
        /// <summary>
        /// Refreshes bought through BatchRefreshCd minus those reported back through OnRefreshCd;
        /// cleared on enable and disable.
        /// </summary>
        int _refreshCdTemp;

        /// <summary>
        /// Caches every widget and adds the hotfix item components. The tab bar starts at -1, so
        /// the assignment of FLAG_MATCH in Init is a change rather than a repeat of the same index.
        /// </summary>
        public override void Awake() {
            maskClickClose = false;
            PrefabMount mount = transform.GetComponent<PrefabMount>();
            tabBar = transform.Find("Center/_TabBarGo").AddComponent<TabBar>();
            tabBar.Initialize(0);
            tabBar.SelectIndex = -1;

            _playerHead = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Center/SelfInfo/Head"));
            _rankLabel = transform.Find("Center/SelfInfo/rankNumText").GetComponent<UILabel>();
            _nickLabel = transform.Find("Center/SelfInfo/nickNameLabel").GetComponent<UILabel>();
            _titleEx = transform.Find("Center/SelfInfo/title");
            _honorEx = transform.Find("Center/SelfInfo/honor");
            _levelLabel = transform.Find("Center/SelfInfo/levelLabel").GetComponent<UILabel>();
            _scoreSpeed = transform.Find("Center/SelfInfo/scoreVericity/scoreLabel").GetComponent<UILabel>();
            _scoreLabel = transform.Find("Center/SelfInfo/scoreValue/scoreLabel").GetComponent<UILabel>();
            _leftTime = transform.Find("Center/SelfInfo/costText/cdLabel").GetComponent<UILabel>();
            _cdTime = transform.Find("Center/SelfInfo/cdText/cdLabel").GetComponent<UILabel>();
            _RefreshLabel = transform.Find("Center/MatachGroup/Match/refreshTime/timeLabel").GetComponent<UILabel>();
            _RefreshDesLabel = transform.Find("Center/MatachGroup/Match/refreshTime").GetComponent<UILabel>();
            _rankLabel2 = transform.Find("Center/SelfInfo/rankNumText/RankGroup").AddComponent<RankGroup>();
            _emptyLabel = transform.Find("Center/MatachGroup/Match/ScrollView/_emptyLabel").transform;
            _scoreDetailBtn = transform.Find("Center/SelfInfo/scoreDetailBtn").gameObject;
            _fightLogBtn = transform.Find("Center/SelfInfo/fightLogBtn").gameObject;
            _refreshCdBtn = transform.Find("Center/SelfInfo/cdText/refreshBtn").gameObject;
            _rankBtn = transform.Find("Center/SelfInfo/rankDetailBtn").gameObject;
            _refreshMatchBtn = transform.Find("Center/MatachGroup/Match/refreshBtn").gameObject;
            firstGroup = transform.Find("Center/MatachGroup/MatchFirst");
            _firstShow = firstGroup.AddHotfixItemComponent<ThroneNewMatchFirstShowGroup>();
            matchGroup = transform.Find("Center/MatachGroup");
            matchTargetGroup = transform.Find("Center/MatachGroup/Match");
            _swtichGruop = transform.Find("Center/MatachGroup/MatchAlert");
            _swtichBtn = transform.Find("Center/MatachGroup/MatchAlert/fightBtn").gameObject;
            _swtichDes = transform.Find("Center/MatachGroup/MatchAlert/desLabel").GetComponent<UILabel>();
            _swtichBtnDes = transform.Find("Center/MatachGroup/MatchAlert/fightBtn/label").GetComponent<UILabel>();
            Transform grid = transform.Find("Center/MatachGroup/Match/ScrollView/Grid");
            // Each grid child becomes a match item whose fight button reports its opponent's user
            // id to OnClickItemFightBtn.
            for (int i = 0; i < grid.childCount; i++) {
                var item = grid.GetChild(i).AddHotfixItemComponent<ThroneNewMatchItem>();
                throneNewItems.Add(item);
                item.OnClickFightCallBack = OnClickItemFightBtn;
            }

            _switchModel = transform.Find("Center/MatachGroup/MatchAlert/ThroneShowGroup").AddComponent<UIUnitResView>();

            _recordGroup = transform.Find("Center/FightRecord").AddHotfixItemComponent<ThroneNewFightRecordGroup>();
            // Each list group gets its row prefab from the PrefabMount by type name before InitSv
            // is called.
            _recordGroup.itemPrefab = mount.GetGameObject(typeof(ThroneFightRecordItem).Name);
            _recordGroup.InitSv();
            _rankGroup = transform.Find("Center/RankGroup").AddHotfixItemComponent<ThroneNewSingleRankGroup>();
            _rankGroup.perfabItem = mount.GetGameObject(typeof(ThroneSingleRankItem).Name);
            _rankGroup.InitSv();
            rankDetailGroup = transform.Find("Center/RankDetailGroup").AddHotfixItemComponent<ThroneNewSingleRankDetailGroup>();
            rankDetailGroup.perfabItem = mount.GetGameObject(typeof(ThroneSingleRankDetailItem).Name);
            rankDetailGroup.InitSv();
        }

        /// <summary>
        /// The unboxing cast needs a boxed uint: a null obj, or a boxed value of any other type
        /// such as int, throws.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false) {
        

            uint param = (uint)obj;
            _pos = param;
            // Captured before any match request is sent, so that OnMacthInfoCallback can detect a
            // throne switch caused by the reply.
            beforePos = ThroneNewManager.curHandler._matchPos;
            //请求排行榜
            System.DateTime time = TimeManager.GetServerLocalDateTime();
            // The rank list is requested only when there is no cached list for this rank type and
            // position.
            if (!HotfixRankManager.HasRankListData((RankType)ThroneNewManager.curHandler.matchRankType,(int)_pos,0)) {
                HotfixRankManager.RequestRankList((RankType)ThroneNewManager.curHandler.matchRankType, (int)_pos, true, true, null);
            }
            //匹配列表
            if (ThroneNewManager.curHandler._matchPos == _pos) {
                if(ThroneNewManager.curHandler.matchTemp.Count==0|| ThroneNewManager.curHandler.targetDrity) {
                    if (ThroneNewManager.curHandler._rank != 1) {
                        ThroneNewManager.curHandler.ReqMatchThrone(_pos);
                    }
                }else if ((time - ThroneNewManager.curHandler.lastMatchTime).TotalSeconds > ThroneNewManager.curHandler.autoRefresh) {
                    if (ThroneNewManager.curHandler._rank != 1) {
                        ThroneNewManager.curHandler.ReqMatchThrone(_pos, 2);
                    }
                }
            }
            //战报
            _recordGroup.Init(0);
            // Selecting the match tab runs OnSelectedTab through the tab bar event, which decides
            // the view and fills the items.
            tabBar.SelectIndex = FLAG_MATCH;
            RefreshSelfInfo();
            TimeTick();
        }
        #region
        /// <summary>
        /// Fills the name, level, title, honor and head, then the rank and the hourly score rate.
        /// The rate is shown only when the player is ranked on this throne.
        /// </summary>
        public void RefreshSelfInfo() {
            _nickLabel.text = UserManager.nickname;
            _levelLabel.text = string.Format("lv.{0}", UserManager.level);
            UIUtil.AddTitle(_titleEx, HotfixUserManager.titleId, false, 2, 1);
            UIUtil.AddHonor(_honorEx, HotfixUserManager.honorId, false, 2, 1);

            _playerHead.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath,1);

            if (ThroneNewManager.curHandler._matchPos != _pos) {
                _rankLabel2.InitStr(LangDefined.GetText("未上榜"));
                _scoreSpeed.text = string.Format("{0}/小时", 0);
                return;
            }
            uint pos = ThroneNewManager.curHandler._rank;
            if (pos == 0) {
                _rankLabel2.InitStr(LangDefined.GetText("未上榜"));
                 _scoreSpeed.text = string.Format("{0}/小时", 0);
                return;
            }
            _rankLabel2.Init(pos);
            // Picks the first score tier whose inclusive range holds the rank; rank 5 matches a
            // tier with minRank 4 and maxRank 10. If no tier matches, the rate text keeps its
            // previous value.
            var group= ThroneNewManager.curHandler.GetScoreSpeedDefine(_pos).Find(p => { return p.minRank <= pos && p.maxRank >= pos; });
            if (group == null) {
                return;
            }
            // Whole days from the fight start to the init time, used as an index into the day
            // rates; 2.7 days gives 2, so the third rate is used.
            int days = (int)Math.Floor((ThroneNewManager.curHandler._initTime - ThroneNewManager.curHandler._fightStartTime).TotalDays) +1 -1;
            float rate = 1;
            // Past the end of the day rates, the last rate is reused: with 3 rates and days 5,
            // index 2 is used.
            if (group.scoreDayRate.Length > days)
            {
                rate = group.scoreDayRate[days];
            }
            else
            {
                rate = group.scoreDayRate[group.scoreDayRate.Length - 1];
            }
            if (group != null)
            {
                // The per-minute speed is scaled by the day rate and by 60 and rounded to a whole
                // number; a speed of 2 with a rate of 1.5 shows 180 per hour.
                _scoreSpeed.text = string.Format("{0}/小时", (group.scoreSpeed * rate* 60).ToString("#0"));
            }
        }

        /// <summary>
        /// Shows exactly one of three views: the first-place group (rank 1 on this throne), the
        /// switch alert (matching elsewhere or nowhere), or the opponent list.
        /// </summary>
        public void ShowIsCurPos() {
            if (ThroneNewManager.curHandler._matchPos == _pos) {
                if (ThroneNewManager.curHandler._rank == 1) {
                    firstGroup.gameObject.SetActive(true);
                    _firstShow.Init();
                    _swtichGruop.gameObject.SetActive(false);
                    matchTargetGroup.gameObject.SetActive(false);
                    return;
                }
            }
            // _matchPos 0 means no throne has been chosen, so the alert offers to choose one
            // instead of offering to switch away from the current throne.
            if (ThroneNewManager.curHandler._matchPos != _pos || ThroneNewManager.curHandler._matchPos == 0) {
                _swtichGruop.gameObject.SetActive(true);
                firstGroup.gameObject.SetActive(false);
                matchTargetGroup.gameObject.SetActive(false);
                _switchModel.Init(2, 100);
                if (ThroneNewManager.curHandler._matchPos != 0) {
                    string des = LangDefined.GetText("当前您正征战于{0}王座中，是否逆转道途至{1}王座");
                    _swtichDes.text = string.Format(des, ThroneNewManager.curHandler.GetThroneName(ThroneNewManager.curHandler._matchPos), ThroneNewManager.curHandler.GetThroneName(_pos));
                    _swtichBtnDes.text = LangDefined.GetText("逆转");
                } else {
                    string des = LangDefined.GetText("玩家同时只能在一个王座上匹配,是否选择{0}匹配");
                    _swtichDes.text = string.Format(des, ThroneNewManager.curHandler.GetThroneName(_pos));
                    _swtichBtnDes.text = LangDefined.GetText("选择");
                }
            } else {
                _swtichGruop.gameObject.SetActive(false);
                firstGroup.gameObject.SetActive(false);
                matchTargetGroup.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Does nothing unless the match tab is selected and the opponent list is visible, so event
        /// callbacks can call it at any time.
        /// </summary>
        public void RefreshMatchItems() {
            
            if (tabBar.SelectIndex != FLAG_MATCH) {
                return;
            }
            if (!matchTargetGroup.gameObject.activeSelf) {
                return;
            }
            // Items are filled in the order of matchTemp. Items left over are hidden, and the
            // empty label is shown only when there are no matches at all.
            for (int i = 0; i<ThroneNewManager.curHandler.matchTemp.Count; i++) {
                if (i < throneNewItems.Count) {
                    throneNewItems[i].gameObject.SetActive(true);

                    throneNewItems[i].Init(ThroneNewManager.curHandler.matchTemp[i],(int)_pos);

                }
            }
            for (int k=ThroneNewManager.curHandler.matchTemp.Count;k< throneNewItems.Count;k++) {
                throneNewItems[k].gameObject.SetActive(false);
            }
            if (ThroneNewManager.curHandler.matchTemp.Count == 0) {
                _emptyLabel.gameObject.SetActive(true);
            } else {
                _emptyLabel.gameObject.SetActive(false);
            }
        }

        public override void Start() {
        }

        public override void OnClose(GameObject button = null) {
        }

        public override void OnDestory() {
        }

        /// <summary>
        /// Every subscription here is removed one-for-one in OnDisable; a handler added here
        /// without its removal there would fire again each time the panel is shown.
        /// </summary>
        public override void OnEnable() {
            _refreshCdTemp = 0;
            tabBar.OnSelectChanged += OnSelectedTab;
            UIEventListener.Get(_scoreDetailBtn).onClick += OnClickScoreDetail;
            UIEventListener.Get(_fightLogBtn).onClick += OnClickfightLogBtn;
            UIEventListener.Get(_refreshMatchBtn).onClick += OnClickMatchBtn;
            UIEventListener.Get(_rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(_refreshCdBtn).onClick += OnClickRefreshCd;
            UIEventListener.Get(_swtichBtn).onClick += OnClickSwtich;
            ThroneNewManager.CurMatchBack += OnMacthInfoCallback;
            ThroneNewManager.CurRankChangePush += OnRankChangeCallback;
            ThroneNewManager.CurRankChange += OnRankValueChange;
            HotfixRankManager.OnRankListBack += OnRankListBack;
            ThroneNewManager.OnRefreshCd += OnRefreshCd;
            ThroneNewManager.OnEnterFightBack += OnEnterFight;
            ThroneNewManager.OnCurInitBack += OnInitBack;
            // Registers TimeTick to run once per second while the panel is enabled.
            Tick.AddSecondsInvoke(TimeTick);
        }

        public override void OnDisable() {
            _refreshCdTemp = 0;
            tabBar.OnSelectChanged -= OnSelectedTab;
            // Sets the tab back to -1 so that the next Init's selection of the match tab counts as
            // a change.
            tabBar.SelectIndex = -1;
            UIEventListener.Get(_scoreDetailBtn).onClick -= OnClickScoreDetail;
            UIEventListener.Get(_fightLogBtn).onClick -= OnClickfightLogBtn;
            UIEventListener.Get(_refreshMatchBtn).onClick -= OnClickMatchBtn;
            UIEventListener.Get(_rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(_refreshCdBtn).onClick -= OnClickRefreshCd;
            UIEventListener.Get(_swtichBtn).onClick -= OnClickSwtich;
            ThroneNewManager.CurMatchBack -= OnMacthInfoCallback;
            ThroneNewManager.CurRankChangePush -= OnRankChangeCallback;
            ThroneNewManager.CurRankChange -= OnRankValueChange;
            HotfixRankManager.OnRankListBack -= OnRankListBack;
            ThroneNewManager.OnRefreshCd -= OnRefreshCd;
            ThroneNewManager.OnEnterFightBack -= OnEnterFight;
            ThroneNewManager.OnCurInitBack -= OnInitBack;
            Tick.RemoveSecondsInvoke(TimeTick);
        }

        /// <summary>
        /// Shows only the group for the chosen tab. The match tab rebuilds its view, timers and
        /// items; the two rank tabs reload for this position.
        /// </summary>
        void OnSelectedTab(int index) {
            _rankGroup.gameObject.SetActive(index == FLAG_RANK);
            matchGroup.gameObject.SetActive(index == FLAG_MATCH);
            rankDetailGroup.gameObject.SetActive(index == FLAG_RANKDETAIL);
            if (index == FLAG_MATCH) {
                ShowIsCurPos();
                TimeTick();
                RefreshMatchItems();
            }
            if (index == FLAG_RANK) {
                _rankGroup.Init(ThroneNewManager.curHandler.matchRankType, (int)_pos);
            }
            if (index == FLAG_RANKDETAIL) {
                rankDetailGroup.Init((int)_pos);
            }
        }

        private void OnInitBack() {
            RefreshMatchItems();
        }

        /// <summary>
        /// After a lost fight, the opponents are matched again with the default argument.
        /// </summary>
        private void OnEnterFight(int arg1, bool isWin) {
            if (!isWin) {
                //挑战失败，刷新匹配数据
                ThroneNewManager.curHandler.ReqMatchThrone(_pos);
            }
        }

        private void OnRankValueChange() {
            RefreshSelfInfo();
            _recordGroup.Init(0);
        }

        /// <summary>
        /// A pushed rank change redraws everything, then re-matches on the throne the player is
        /// matching on (which may not be _pos), unless the player now holds rank 1.
        /// </summary>
        void OnRankChangeCallback() {
            RefreshSelfInfo();
            ShowIsCurPos();
            RefreshMatchItems();
            if (ThroneNewManager.curHandler._rank !=1 ) {
                ThroneNewManager.curHandler.ReqMatchThrone(ThroneNewManager.curHandler._matchPos);
            }
        }

        private void OnRefreshCd(int times) {
            CheckRefreshCd(times);
            TimeTick();
        }

        private void OnRankListBack(HotfixRankList obj) {
            RefreshSelfInfo();
        }

        
        /// <summary>
        /// Blocked with a tip when the power limit for this position applies. When the player
        /// already holds a throne, a confirm dialog warns that its ranking will be lost before the
        /// switch request (argument 0) is sent; otherwise the request is sent at once.
        /// </summary>
        void OnClickSwtich(GameObject go) {
            if (ThroneNewManager.curHandler.GetPowerLimit((int)_pos)){
                UIManager.ShowFloatTips(ThroneNewManager.curHandler.GetFightDes((int)_pos), 1f);
                return;
            }
            AlertInfo alertInfo = new AlertInfo();
            if (ThroneNewManager.curHandler._matchPos != 0) {
                alertInfo.title = LangDefined.GetText("切换王座");
                string des = LangDefined.GetText("当前处在{0}王座排名中，挑战其他王座需要切换王座，并且当前王座排名将会作废，是否确认？");
                alertInfo.message = string.Format(des, ThroneNewManager.curHandler.GetThroneName(ThroneNewManager.curHandler._matchPos));
                alertInfo.OnConfirm = delegate (object o) { ThroneNewManager.curHandler.ReqMatchThrone(_pos, 0); };
                UIManager.ShowAlert("DefaultConfirmAlertPanel", alertInfo);
            } else {
                ThroneNewManager.curHandler.ReqMatchThrone(_pos, 0);
            }
        }

        /// <summary>
        /// Seconds left on the manual refresh cooldown, negative once it has run out: with
        /// manuelRefreshCd 60, 45 seconds since the last manual match gives 15, and 70 seconds
        /// gives -10.
        /// </summary>
        static long GetHandleRefreshCd() {
            double count = (TimeManager.GetServerLocalDateTime() - ThroneNewManager.curHandler.lastHandleMatchTime).TotalSeconds;
            return ThroneNewManager.curHandler.manuelRefreshCd-(long)count;
        }

        /// <summary>
        /// Runs every second and after match and tab events: it updates the score, the refresh
        /// countdown, the remaining fights and the fight cooldown.
        /// </summary>
        void TimeTick() {
            _scoreLabel.text = ThroneNewManager.curHandler.GetScore((int)_pos).ToString();
            var time = TimeManager.GetServerLocalDateTime();
            if (ThroneNewManager.curHandler.IsRestTime()) {
                _RefreshDesLabel.text = LangDefined.GetText("休赛期:");
                _RefreshLabel.text = ThroneNewManager.curHandler.GetRestTimeShow2();
            } else {
                // Time left until the automatic refresh: with autoRefresh 600 and 590 seconds
                // elapsed, 10 remains.
                double count = (time - ThroneNewManager.curHandler.lastMatchTime).TotalSeconds;
                long left = ThroneNewManager.curHandler.autoRefresh - (long)count;
                if (left < 0) {
                    left = 0;
                    // lastMatchTime is reset before the request, so the next ticks count from now
                    // and do not send a new request every second while the reply is pending. Rank
                    // 1 and other thrones only show zero.
                    if (ThroneNewManager.curHandler._matchPos == _pos && ThroneNewManager.curHandler._rank != 1) {
                        ThroneNewManager.curHandler.lastMatchTime = TimeManager.GetServerLocalDateTime();
                        ThroneNewManager.curHandler.ReqMatchThrone(_pos, 2);
                    }
                }
                // The manual cooldown decides the label: while it runs, the refresh button is
                // grayed and shows the cooldown in red; once it is negative, the auto-refresh
                // countdown is shown in green.
                long manualCd = GetHandleRefreshCd();
                if (manualCd < 0) {
                    _RefreshDesLabel.text = LangDefined.GetText("自动刷新:");
                    foreach (UIWidget sp in _refreshMatchBtn.GetComponentsInChildren<UIWidget>()) {
                        sp.SetGray(false);
                    }
                    // left was clamped to at least 0 above, so the uint cast keeps its value.
                    _RefreshLabel.text = TimeUtil.Format((uint)left, false, false);
                    _RefreshLabel.color = Color.green;
                }
                else {
                    _RefreshDesLabel.text = LangDefined.GetText("刷新冷却:");
                    foreach (UIWidget sp in _refreshMatchBtn.GetComponentsInChildren<UIWidget>()) {
                        sp.SetGray(true);
                    }
                    // This branch is only taken when manualCd >= 0, so the cast keeps its value.
                    _RefreshLabel.text = TimeUtil.Format((uint)manualCd, false, false);
                    _RefreshLabel.color = Color.red;
                }
        }
                // Remaining fights over the maximum number of fights.
                _leftTime.text=string.Format("{0}/{1}",ThroneNewManager.curHandler.GetLeftFightTime(),ThroneNewManager.curHandler.maxFightTime);
            _cdTime.text = TimeUtil.Format((uint)ThroneNewManager.curHandler.GetCdShow(), false, false);
            _refreshCdBtn.SetActive(ThroneNewManager.curHandler.GetLeftFightTime() <= ThroneNewManager.curHandler.maxFightTime);
        }
        /// <summary>
        /// Needs the fight-start state, no rest period and at least one fight left, each failure
        /// showing its own tip. The all-server and split-server handlers then go through the
        /// three-formation screen; every other handler uses the six-throne fight settings.
        /// </summary>
        public void OnClickItemFightBtn(uint userId) {
            
            if (ThroneNewManager.curHandler.GetState() != (int)ThroneState.FIGHT_START_STATE) {
                UIManager.ShowFloatTips(LangDefined.GetText("现在是非战斗期"), 1f);
                return;
            }
            if (ThroneNewManager.curHandler.IsRestTime()) {
                UIManager.ShowFloatTips(LangDefined.GetText("现在是休赛期"), 1f);
                return;
            }
            if (ThroneNewManager.curHandler.GetLeftFightTime() <= 0) {
                UIManager.ShowFloatTips(LangDefined.GetText("无剩余挑战次数"), 1f);
                return;
            }
            ThreeArenaFormationSetting threeArenaFormationSetting = new ThreeArenaFormationSetting();
            FightParam param = new FightParam();
            param.goLabelDes = LangDefined.GetText("挑战");
            param.showEnemy = false;
            param.isSaveMode = false;
            //存储攻击对象
            if (ThroneNewManager.curHandler == ThroneNewManager.AllServerManager || ThroneNewManager.curHandler == ThroneNewManager.SplitServerManager) {
                this.target = userId;
            // The formation settings take the three-formation data, the heroes that can fight
            // sorted for fighting, and the pet fight list.
            threeArenaFormationSetting.fightParam = param;
            threeArenaFormationSetting.dataSource = ThroneNewManager.curThreeHandler.dataTemp;
            threeArenaFormationSetting.heroList = HotfixHeroManager.GetCanFightHeroList();
            threeArenaFormationSetting.heroSort = UnitSortUtil.HeroSort_Fight_Rank_Lv_Camp_Id_Uid;
            threeArenaFormationSetting.petList = PetNewManager.GetFightList();
            OnClickThreeThroneFight(threeArenaFormationSetting,param);
                return;
            }

            this.target = userId;
            OnClickSixThroneFight(param);
        }

        /// <summary>
        /// Branches on _pos. YuQing and ShangQing open the formation panel with save callbacks that
        /// save the formation and then fight or reopen the panel. TaiQing opens the fight settings.
        /// Any other position does nothing.
        /// </summary>
        private void OnClickThreeThroneFight(ThreeArenaFormationSetting threeArenaFormationSetting,FightParam fightParam) {
            if(_pos== ThroneNewManager.YuQing) {
                fightParam.fightWayType = ThroneNewManager.curThreeHandler.FightWayType_A_YuQin[0];
                // Runs after the formation save and sends the fight for the current target, which
                // is read at that moment rather than when the callback was built.
                Action onSaveFormationBack = () => { ThroneNewManager.curThreeHandler.ReqEnterFight(target, fightParam.isSkipFight); };
                // After a pet formation save, the pet panel is hidden and the formation panel is
                // reopened with the same settings object.
                Action onSavePetFormationBack = () => {
                    UIManager.HideModule(HotfixUIModuleName.ThronePetFightSettingPanel, true);
                    UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                };
                // The fight parameters are stored on FightManager before the save request, whose
                // reply runs onSaveFormationBack.
                Action OnClickYuQinSave = () => { FightManager.tempFightParam = fightParam; ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_A_YuQin, onSaveFormationBack); };
                Action OnClickYuQinPetSave = () => { ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_A_YuQin, onSavePetFormationBack); };
                threeArenaFormationSetting.onClickSave = OnClickYuQinSave;
                threeArenaFormationSetting.onClickPetSave = OnClickYuQinPetSave;
                UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                return;
            }
            if (_pos == ThroneNewManager.ShangQing) {
                fightParam.fightWayType = ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin[0];
                Action onSaveFormationBack = () => { ThroneNewManager.curHandler.ReqEnterFight(target, fightParam.isSkipFight); };
                Action onSavePetFormationBack = () => {
                    UIManager.HideModule(HotfixUIModuleName.ThronePetFightSettingPanel, true);
                    UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                };
                Action OnClickShangQinSave = () => { FightManager.tempFightParam = fightParam; ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin, onSaveFormationBack); };
                Action OnClickShangQinPetSave = () => { ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin, onSavePetFormationBack); };
                threeArenaFormationSetting.onClickSave = OnClickShangQinSave;
                threeArenaFormationSetting.onClickPetSave = OnClickShangQinPetSave;
                UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                return;
            }
            if (_pos == ThroneNewManager.TaiQing) {
                // TaiQing uses a single fight-way value rather than the first element of a list,
                // and enters through EnterTaiQinFight.
                fightParam.fightWayType =ThroneNewManager.curThreeHandler.FightWayType_C_TaiQin;
                fightParam.goCallBack = EnterTaiQinFight;
                UIManager.ShowModule("FightSettingPanel2", fightParam);
                return;
             }

        }
        /// <summary>
        /// The fight type comes from position minus one: _pos 3 uses index 2. Only heroes whose
        /// camp equals _pos can be picked.
        /// </summary>
        void OnClickSixThroneFight(FightParam fightParam) {
            fightParam.fightWayType = ThroneNewManager.curSixThroneHandler.fightWayTypes[(int)_pos - 1];
            fightParam.OnFilterHeroList = this.OnFilterHeroList;
            fightParam.goCallBack = EnterTaiQinFight;
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        /// <summary>
        /// The go callback for both TaiQing and the six-throne path; it sends the fight for the
        /// stored target.
        /// </summary>
        public void EnterTaiQinFight(FightParam parm) {
            ThroneNewManager.curHandler.ReqEnterFight(target,parm.isSkipFight);
        }

        bool OnFilterHeroList(HeroInfo info) {
            if (info.definition.camp == (int)_pos) {
                return true;
            };
            return false;
        }

        /// <summary>
        /// Does nothing during the rest period, when fights are already full, or when no refresh
        /// award is configured. The exchange panel's limit is the number of missing fights: with a
        /// maximum of 5 and 2 left, the limit is 3.
        /// </summary>
        void OnClickRefreshCd(GameObject go) {

            if (ThroneNewManager.curHandler.IsRestTime()) {
                UIManager.ShowFloatTips(LangDefined.GetText("现在是休赛期"), 1f);
                return;
            }
            if (ThroneNewManager.curHandler.GetLeftFightTime() >= ThroneNewManager.curHandler.maxFightTime) {
                return;
            }
            if (ThroneNewManager.curHandler.Throne_RefreshCdAward != 0) {
                AwardManager.GetAwardDiamondCost(ThroneNewManager.curHandler.Throne_RefreshCdAward);
                AwardDefinition definition = AwardDefined.GetInstance().GetAwardDefinition(ThroneNewManager.curHandler.Throne_RefreshCdAward);
                if (definition != null) {
                    AwardExchangeInfo awardExchangeInfo = AwardExchangeInfo.GetAwardExchangeInfo(definition);
                    awardExchangeInfo.limit = (int)(ThroneNewManager.curHandler.maxFightTime - ThroneNewManager.curHandler.GetLeftFightTime());
                    awardExchangeInfo.onCallBack = BatchRefreshCd;
                    awardExchangeInfo.title = ("挑战次数兑换");
                    UIManager.ShowModule("AwardExchangePanel", awardExchangeInfo);
                }
            }
        }

        /// <summary>
        /// Counts down the bought refreshes as the server reports them and shows the restored tip
        /// once none are outstanding; buying 3 and then receiving 3 gives 0, which shows the tip.
        /// </summary>
        private void CheckRefreshCd(int count) {
            _refreshCdTemp -= count;
            if (_refreshCdTemp <= 0) {
                UIManager.ShowFloatTips(LangDefined.GetText("挑战次数已恢复"), 1f);
            }
        }

        /// <summary>
        /// Records how many refreshes were bought before asking the server, so CheckRefreshCd can
        /// tell when they have all arrived.
        /// </summary>
        private void BatchRefreshCd(int count, AwardExchangeInfo arg2, object arg3) {
            _refreshCdTemp += count;
            ThroneNewManager.curHandler.ReqRefreshCd(count);
        }

        void OnClickRankBtn(GameObject go) {
            UIManager.ShowModule(HotfixUIModuleName.ThroneNewSingleRankPanel, new object[] { ThroneNewManager.curHandler.matchRankType, LangDefined.GetText("王座排名"), (int)_pos });
        }

        void OnClickfightLogBtn(GameObject go) {
            UIManager.ShowModule(HotfixUIModuleName.ThroneFightRecordPanel);
        }

        /// <summary>
        /// Refused while the manual cooldown runs or when the player holds rank 1. On another
        /// throne the switch view is shown instead of sending a request; on this throne the request
        /// is sent with argument 1.
        /// </summary>
        void OnClickMatchBtn(GameObject go) {
            if (GetHandleRefreshCd() >= 0) {
                UIManager.ShowFloatTips("刷新冷却中", 1);
                return;
            }
            if (ThroneNewManager.curHandler._rank == 1) {
                UIManager.ShowFloatTips("刷新冷却中", 1);
                return;
            }
            if (ThroneNewManager.curHandler._matchPos == _pos) {
                ThroneNewManager.curHandler.ReqMatchThrone(_pos, 1);
            }
            else {
                ShowIsCurPos();
            }
        }

        /// <summary>
        /// Passes this position's score speed tiers to the rank detail panel.
        /// </summary>
        void OnClickScoreDetail(GameObject go) {
            List<ThroneScoreSpeedDefintion> scoreSpeedDefines=ThroneNewManager.curHandler.GetScoreSpeedDefine(_pos);
            
            UIManager.ShowModule(HotfixUIModuleName.ThroneNewSingleRankDetailPanel,scoreSpeedDefines);
        }
        /// <summary>
        /// Handles a match reply. It reports a throne switch, redraws the views and timers, closes
        /// the fight setup screens if the chosen target is no longer matched, starts a re-init when
        /// needed, and then fills the items.
        /// </summary>
        void OnMacthInfoCallback() {
            if (beforePos != ThroneNewManager.curHandler._matchPos) {
                beforePos = ThroneNewManager.curHandler._matchPos;
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("已切换至{0}王座"), ThroneNewManager.curHandler.GetThroneName(beforePos)), 1f);
            }
            ShowIsCurPos();
            TimeTick();
            //匹配正在攻打的目标丢失，重新匹配
            if (target != 0) {
                if (!ThroneNewManager.curHandler.isReqFighting) {
                    if (ThroneNewManager.curHandler.matchTemp.Find(p => { return p.roleId == target; }) == null) {
                        UIModuleProxy arenaFormationPanel = UIManager.GetModule(HotfixUIModuleName.ThroneArenaFormationPanel);
                        if (arenaFormationPanel != null && arenaFormationPanel.isView) {
                            UIManager.ShowFloatTips(LangDefined.GetText("排名发生变化或自动刷新时间已到,重新匹配对手"),1);
                            UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                        }
                        UIModuleProxy fightSettingPana2 = UIManager.GetModule("FightSettingPanel2");
                        if (fightSettingPana2 != null && fightSettingPana2.isView) {
                            UIManager.ShowFloatTips(LangDefined.GetText("排名发生变化或自动刷新时间已到,重新匹配对手"), 1);
                            UIManager.HideModule("FightSettingPanel2", true);
                        }
                    }
                }
            }
            // For each matched opponent at rank 1 whose user id differs from this position's data
            // role id, a re-init is requested.
            for (int i = 0; i < ThroneNewManager.curHandler.matchTemp.Count; i++) {
                ArenaPlayerInfo playerInfo = ThroneNewManager.curHandler.matchTemp[i].arenaPlayerInfo;
                if (ThroneNewManager.curHandler.GetData((int)_pos).roleId != playerInfo.userId && playerInfo.rank == 1) {
                    ThroneNewManager.curHandler.ReqInit();
                }
            }
            RefreshMatchItems();
        }
        #endregion
    }
}
