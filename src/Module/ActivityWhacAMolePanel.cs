/*
 * Runs a whack-a-mole activity panel. Init reads the activity's first child definition, builds a
 * WhacAMoleGameHandler from the matching rule and binds one pooled item per game cell. ShowGroup
 * keeps one of four groups visible: pre-start, in-game data, end result or help. Scored runs go
 * through ActivityManager: the Start button sends a join request with step 1, and a join event
 * whose param is 1 starts the game. When the handler ends, ReqEndGame sends step 2 with the final
 * score. Param 2 then shows the rewards, after a box-opening animation if the special animal was
 * hit. Every subscription made in OnEnable is removed in OnDisable.
 */
using Qingame.Utils;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.Sound;
using Dalnoro.App.Unit;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Event = Spine.Event;

namespace Dalnoro.Module
{
    public class ActivityWhacAMolePanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Group ids for ShowGroup. Each id turns on only its own group, and any other value hides
        /// all four.
        /// </summary>
        const int PREID = 0;
        const int STARTID = 1;
        const int ENDID = 2;
        const int MESSAGEID = 3;

        private const string Sound_cuizi = "cuizi";
        private const string Sound_yanshu1 = "yanshu1";
        private const string Sound_yanshu2 = "yanshu2";

        /// <summary>
        /// Per-activity data fetched in Init. Its count, countMax, isStartGame and isSpecialEvent
        /// decide whether a run may start and whether its end is sent to ActivityManager.
        /// </summary>
        private ActivitySmallGameData _gameData;
        /// <summary>
        /// Item pool in which index i matches handler cell i. Items at index cellCount or above are
        /// hidden but kept for a later Init.
        /// </summary>
        private List<ActivityWhacAMoleItem> _items = new List<ActivityWhacAMoleItem>();
        private List<ActivityWhacAMoleIcon> _rewardIconList = new List<ActivityWhacAMoleIcon>();
        private List<ActivityWhacAMoleMessageItem> _messageItemList = new List<ActivityWhacAMoleMessageItem>();

        /// <summary>
        /// Replaced by a new handler on every Init that gets past its checks. It stays null if Init
        /// returns early.
        /// </summary>
        private WhacAMoleGameHandler _gameHandler;
        private UILabel _timeLabel;
        private GameObject _boxPointObj;
        /// <summary>
        /// Box instance created on the first special hit by BoxFly and reused after that. The "_box
        /// != null" checks cover panels where no special animal was hit yet.
        /// </summary>
        private GameObject _box;
        private GameObject _boxBg;
        private GameObject _boxPrefab;
        //活动前
        private GameObject _itemGroup;
        private GameObject _itemPrefab;
        private GameObject _iconPrefab;
        private GameObject _dataGroup;
        private UILabel _scoreLabel;
        private UILabel _countDownTimeLabel;
        private UILabel _comboLabel;
        private UILabel _countDesLabel;
        private GameObject _preGameGroup;
        private UILabel _preTimeLabel;
        private GameObject _startBtn;
        private GameObject _testBtn;
        private GameObject _helpBtn;
        private GameObject _rankBtn;
        private UILabel _remainAwardLabel;
        private UILabel _desLabel;

        private GameObject _endGameGroup;
        private GameObject _endGameBackBtn;
        private UILabel _gradeLabel;
        private UILabel _pointLabel;
        private UIScrollView _rewardScrollView;
        private UIGrid _rewardGrid;
        private UILabel _rewardTitle;
        //消息
        private GameObject _messageGroup;
        private GameObject _messageItemPrefab;
        private GameObject _messageBackBtn;
        private UILabel _messageDesLabel;
        private UIScrollView _messageScollView;
        private UIGrid _messageGrid;

        /// <summary>
        /// Group panels whose sort order is set to 1 in Init. The scroll views inside them are set
        /// to 2 when refreshed.
        /// </summary>
        private UIPanel prePanel;
        private UIPanel endPanel;
        private UIPanel msgPanel;

        /// <summary>
        /// Coroutine that reveals the box effect and then shows the results. BoxReset stops it, and
        /// BoxOpen stops it before starting a new one.
        /// </summary>
        private Coroutine _boxCoroutine;

        /// <summary>
        /// Rebuilds the whole panel from the current activityInfo. It does nothing until
        /// activityInfo has been assigned.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                Init(activityInfo);
            }
        }

        /// <summary>
        /// Caches children by fixed hierarchy paths and prefabs by name from PrefabMount. A renamed
        /// child makes Find return null, and the chained .gameObject or GetComponent then throws.
        /// </summary>
        public override void Awake()
        {
            PrefabMount mount = transform.GetComponent<PrefabMount>();

            _itemGroup = transform.Find("ItemGroup").gameObject;
            _itemPrefab = mount.GetGameObject("ActivityWhacAMoleItem");
            _messageItemPrefab = mount.GetGameObject("ActivityWhacAMoleMessageItem");
            _iconPrefab = mount.GetGameObject("ActivityWhacAMoleIcon");
            _boxPrefab = mount.GetGameObject("Box");

            _timeLabel = gameObject.transform.Find("TimeLabel").GetComponent<UILabel>();
            _boxPointObj = gameObject.transform.Find("BoxPoint").gameObject;
            _boxBg = gameObject.transform.Find("BoxBg").gameObject;
            _dataGroup = transform.Find("DataGroup").gameObject;
            _scoreLabel = _dataGroup.transform.Find("ScoreLabel").GetComponent<UILabel>();
            _countDownTimeLabel = _dataGroup.transform.Find("CountDownLabel").GetComponent<UILabel>();
            _comboLabel = _dataGroup.transform.Find("ComboLabel").GetComponent<UILabel>();
            _preGameGroup = transform.Find("PreStartGroup").gameObject;
            prePanel = _preGameGroup.GetComponent<UIPanel>();

            _startBtn = _preGameGroup.transform.Find("StartButton").gameObject;
            _testBtn = _preGameGroup.transform.Find("TestButton").gameObject;

            _preTimeLabel = _preGameGroup.transform.Find("TimeLabel").GetComponent<UILabel>();
            _helpBtn = _preGameGroup.transform.Find("HelpBtn").gameObject;
            _remainAwardLabel = _preGameGroup.transform.Find("RemainAwardLabel").GetComponent<UILabel>();
            _desLabel = _preGameGroup.transform.Find("Des").GetComponent<UILabel>();

            _rankBtn = _preGameGroup.transform.Find("RankBtn").gameObject;

            _endGameGroup = transform.Find("EndGroup").gameObject;
            endPanel = _endGameGroup.GetComponent<UIPanel>();
            _endGameBackBtn = _endGameGroup.transform.Find("Bg").gameObject;
            _gradeLabel = _endGameGroup.transform.Find("GradeLabel").GetComponent<UILabel>();
            _pointLabel = _endGameGroup.transform.Find("PointLabel").GetComponent<UILabel>();
            _rewardTitle = _endGameGroup.transform.Find("RewardTitle").GetComponent<UILabel>();
            _rewardScrollView = _endGameGroup.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _rewardGrid = _rewardScrollView.transform.Find("Grid").GetComponent<UIGrid>();

            // The path goes through PreStartGroup, so this label is shown and hidden together with
            // the pre-start group.
            _countDesLabel = transform.Find("PreStartGroup/countDesLabel").GetComponent<UILabel>();

            _messageGroup = transform.Find("MessageGroup").gameObject;
            msgPanel = _messageGroup.GetComponent<UIPanel>();
            _messageBackBtn = _messageGroup.transform.Find("CloseButton").gameObject;
            _messageDesLabel = _messageGroup.transform.Find("Des").GetComponent<UILabel>();
            _messageScollView = _messageGroup.transform.Find("Scroll View").GetComponent<UIScrollView>();
            _messageGrid = _messageScollView.transform.Find("Grid").GetComponent<UIGrid>();

        }

        /// <summary>
        /// OnDisable undoes each += here, so enabling the panel again does not stack handlers.
        /// OnTick then runs once a second to update the activity time labels.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_startBtn).onClick += OnClickStartGame;
            UIEventListener.Get(_testBtn).onClick += OnClickTestBtn;
            UIEventListener.Get(_endGameBackBtn).onClick += OnClickEndBack;
            UIEventListener.Get(_messageBackBtn).onClick += OnClickMessageBack;
            UIEventListener.Get(_helpBtn).onClick += OnClickMessageOpen;
            Tick.AddSecondsInvoke(OnTick);
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;

            UIEventListener.Get(_rankBtn).onClick += OnClickRank;
            ActivityManager.OnGetRankInfo += OnGetRankInfo;
        }

        /// <summary>
        /// Stops panel audio, detaches item and handler callbacks and ends any running game before
        /// the UI listeners are removed. CountDown is removed here as well as in OnGameEnd, so
        /// disabling mid-game does not leave it ticking.
        /// </summary>
        public override void OnDisable()
        {
            SoundManager.StopPanelAudio();
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].OnClikEvent -= OnClickHitEvent;
            }
            Tick.RemoveSecondsInvoke(CountDown);
            // _gameHandler is null when Init returned before creating it (no child activity, no
            // rule or no game data).
            if (_gameHandler != null)
            {
                _gameHandler.OnEndAction -= OnGameEnd;
                _gameHandler.OnAppearAction -= OnAppear;
                _gameHandler.OnMissAction -= OnMiss;
                _gameHandler.OnComboStart -= OnComboStart;
                _gameHandler.OnComboEnd -= OnComboEnd;
                _gameHandler.End();
            }
            // Pairs with PropertyManager.OpenGet in ReqEndGame.
            PropertyManager.Clear();

            UIEventListener.Get(_startBtn).onClick -= OnClickStartGame;
            UIEventListener.Get(_testBtn).onClick -= OnClickTestBtn;
            UIEventListener.Get(_endGameBackBtn).onClick -= OnClickEndBack;
            UIEventListener.Get(_messageBackBtn).onClick -= OnClickMessageBack;
            UIEventListener.Get(_helpBtn).onClick -= OnClickMessageOpen;
            Tick.RemoveSecondsInvoke(OnTick);
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;

            UIEventListener.Get(_rankBtn).onClick -= OnClickRank;
            ActivityManager.OnGetRankInfo -= OnGetRankInfo;

            // Hides the box and stops its coroutine, so an interrupted box opening cannot call
            // ShowGroup later.
            BoxReset();

        }

        /// <summary>
        /// Binds the panel to one activity. The steps are: set panel orders, pick the label text
        /// from the child definition, build the handler, bind cells, then open the pre-start group
        /// or resume an unfinished scored run.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            UIUtil.UpdatePanelOrder(prePanel, 1);
            UIUtil.UpdatePanelOrder(endPanel, 1);
            UIUtil.UpdatePanelOrder(msgPanel, 1);

            BoxReset();
            List<BaseChildActivityDefinition> childList = info.definition.childList;
            // Without child activities the error is logged and nothing is rebound, so the panel
            // keeps whatever state it had.
            if (childList == null || childList.Count == 0)
            {
                Debugger.LogError(string.Format("[{0}]活动没有配置子活动", info.id));
                return;
            }
            // Only the first child is read. RefreshEndGroup reads the same entry for its special
            // award list.
            ActivitySmallGameDefinition smallGameDef = info.definition.childList[0] as ActivitySmallGameDefinition;
            // clearType 1 gets the "remaining reward count today" wording. Any other value gets
            // the plain "remaining reward count".
            if (smallGameDef.clearType == 1)
            {
                _countDesLabel.text = LangDefined.GetText("今日剩余奖励次数:");
            }
            else
            {
                _countDesLabel.text = LangDefined.GetText("剩余奖励次数:");
            }
            _rankBtn.SetActive(smallGameDef.rankShow);
            WhacAMoleDefinition def = WhacAMoleDefined.GetInstance().GetRuleDef(smallGameDef.gameId);
            _gameData = HotfixActivityManager.activitySmallGameHandler.GetSmallGameData(info.id);
            // A missing rule or missing game data stops here, after the rank button and label were
            // already set but before any handler exists.
            if (def == null || _gameData == null)
            {
                return;
            }
            _gameHandler = new WhacAMoleGameHandler();
            _gameHandler.Init(def, false);
            _gameHandler.OnEndAction += OnGameEnd;
            _gameHandler.OnAppearAction += OnAppear;
            _gameHandler.OnMissAction += OnMiss;
            _gameHandler.OnComboStart += OnComboStart;
            _gameHandler.OnComboEnd += OnComboEnd;
            // The number of bound cells is the smaller of ItemGroup's child slots and
            // rule.cellCount. For example, 9 slots and cellCount 6 bind items 0 to 5.
            int count = _itemGroup.transform.childCount;
            if (count > _gameHandler.rule.cellCount)
            {
                count = _gameHandler.rule.cellCount;
            }
            for (int i = 0; i < count; i++)
            {
                ActivityWhacAMoleItem item = null;
                // Reuses a pooled item. Otherwise the prefab is instantiated under slot i and
                // wrapped through HotfixItem to get the ActivityWhacAMoleItem.
                if (i < _items.Count)
                {
                    item = _items[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    GameObject itemObj = NGUITools.AddChild(_itemGroup.transform.GetChild(i).gameObject, _itemPrefab);
                    HotfixItem hfi = itemObj.GetComponent<HotfixItem>();
                    if (hfi == null)
                    {
                        hfi = itemObj.AddComponent<HotfixItem>();
                    }
                    hfi.hotfixName = "ActivityWhacAMoleItem";
                    hfi.InitAwake();
                    item = hfi.panel as ActivityWhacAMoleItem;
                    _items.Add(item);
                }
                item.Init(_gameHandler.GetCell(i), _gameHandler);
                // Removing before adding keeps exactly one subscription when Init runs again on a
                // pooled item.
                item.OnClikEvent -= OnClickHitEvent;
                item.OnClikEvent += OnClickHitEvent;

            }
            // Hides leftovers from an earlier rule with more cells. For example, 9 pooled items
            // and cellCount 6 hide items 6 to 8.
            for(int i = _gameHandler.rule.cellCount; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            InitGame();
            // With isStartGame set, Init skips the pre-start group and calls ReqEndGame at once.
            // The score it sends is the new handler's finalScore.
            if (_gameData.isStartGame)
            {
                ReqEndGame();
            }
            else
            {
                ShowGroup(PREID);
                RefreshPreGroup();
            }
            // Fills the time labels now instead of waiting up to a second for the first tick.
            OnTick();
        }

        private void RefreshPreGroup()
        {
            _desLabel.text = activityInfo.definition.des;
            // Shows remaining out of max. For example, count 2 and countMax 5 give "3/5".
            _remainAwardLabel.text = (_gameData.countMax - _gameData.count).ToString() + "/" + _gameData.countMax.ToString();
        }


        /// <summary>
        /// Fills the end group. A null or empty awardList, as after a trial run, hides the reward
        /// title and scroll view and leaves only the grade and points.
        /// </summary>
        private void RefreshEndGroup(List<ItemGetInfo> awardList)
        {
            // Order 2 lifts the reward scroll view above the end group panel, which Init set to 1.
            UIUtil.UpdatePanelOrder(_rewardScrollView.GetComponent<UIPanel>(), 2);
            // The grade is looked up from score, while the point label shows finalScore. A score
            // that matches no stage leaves the previous grade text in place.
            WhacAMoleGradeStageData gradeData = _gameHandler.rule.GetGradeByScore(_gameHandler.score);
            if (gradeData != null)
            {
                _gradeLabel.text = gradeData.des;
            }
            _pointLabel.text = _gameHandler.finalScore.ToString();
            List<AwardInfoDefinition> specialList = (_gameData.info.definition.childList[0] as ActivitySmallGameDefinition).specialAward.list;
            if (awardList != null && awardList.Count > 0)
            {
                _rewardTitle.gameObject.SetActive(true);
                _rewardScrollView.gameObject.SetActive(true);
                for (int i = 0; i < awardList.Count; i++)
                {
                    ActivityWhacAMoleIcon icon = null;
                    // Icons are pooled. Extra icons from a longer earlier list are hidden after
                    // the loop.
                    if (i < _rewardIconList.Count)
                    {
                        icon = _rewardIconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject go = NGUITools.AddChild(_rewardGrid.gameObject, _iconPrefab);
                        HotfixItem hfi = go.GetComponent<HotfixItem>();
                        if (hfi == null)
                        {
                            hfi = go.AddComponent<HotfixItem>();
                        }
                        hfi.hotfixName = "ActivityWhacAMoleIcon";
                        hfi.InitAwake();
                        icon = hfi.panel as ActivityWhacAMoleIcon;
                        _rewardIconList.Add(icon);
                    }
                    ItemGetInfo item = awardList[i];
                    // An icon is flagged special only if this run hit the special animal and the
                    // award's type and id both match an entry in the special award list.
                    icon.Init(item, _gameHandler.isHitSpecial && specialList.Find(x => x.type==item.type && x.id == item.id)!=null);
                }
                for (int i = awardList.Count; i < _rewardIconList.Count; i++)
                {
                    _rewardIconList[i].gameObject.SetActive(false);
                }
                // Left-aligns when the icons fill the view, so scrolling starts at the first one,
                // and centres them otherwise. For example, 5 icons at cellWidth 100 give 500
                // against a 600 view, so they are centred.
                if (awardList.Count * _rewardGrid.cellWidth >= _rewardScrollView.GetComponent<UIPanel>().GetViewSize().x)
                {
                    _rewardGrid.pivot = UIWidget.Pivot.TopLeft;
                    _rewardScrollView.contentPivot = UIWidget.Pivot.TopLeft;
                }
                else
                {
                    _rewardGrid.pivot = UIWidget.Pivot.Top;
                    _rewardScrollView.contentPivot = UIWidget.Pivot.Top;
                }
                // The grid lays itself out on its next update, and ResetPosition then snaps the
                // scroll view to its content pivot.
                _rewardGrid.repositionNow = true;
                _rewardScrollView.ResetPosition();
            }
            else
            {
                _rewardScrollView.gameObject.SetActive(false);
                _rewardTitle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the help group with the rule description and one pooled row per entry in
        /// rule.animals.
        /// </summary>
        private void RefreshMessageGroup()
        {
            UIUtil.UpdatePanelOrder(_messageScollView.GetComponent<UIPanel>(), 2);
            _messageDesLabel.text = _gameHandler.rule.des;
            List<WhacAMoleAnimalData> animals = new List<WhacAMoleAnimalData>();
            WhacAMoleAnimalData specialData = new WhacAMoleAnimalData();
            specialData.id = _gameHandler.rule.specialId;
            specialData.point = _gameHandler.rule.specialPoint;
            animals.AddRange(_gameHandler.rule.animals);

            for (int i = 0; i < animals.Count; i++)
            {
                ActivityWhacAMoleMessageItem item = null;
                if (i < _messageItemList.Count)
                {
                    item = _messageItemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(_messageGrid.gameObject, _messageItemPrefab);
                    HotfixItem hfi = go.GetComponent<HotfixItem>();
                    if (hfi == null)
                    {
                        hfi = go.AddComponent<HotfixItem>();
                    }
                    hfi.hotfixName = "ActivityWhacAMoleMessageItem";
                    hfi.InitAwake();
                    item = hfi.panel as ActivityWhacAMoleMessageItem;
                    _messageItemList.Add(item);
                }
                // The second argument is true only for the first row.
                item.Init(animals[i], i==0);
            }
            _messageGrid.repositionNow = true;
            // Repositioning right away lets ResetPosition work on the new layout instead of the
            // previous one.
            _messageGrid.Reposition();
            _messageScollView.ResetPosition();
        }

        /// <summary>
        /// Trial run: after the player confirms, StartGame(false) runs locally and no join request
        /// is sent. While isStartGame stays false, OnGameEnd shows the end group without rewards.
        /// </summary>
        private void OnClickTestBtn(GameObject go)
        {
            if (!_gameHandler.isPlaying && !_gameData.isStartGame)
            {
                AlertInfo info = new AlertInfo();
                info.message = LangDefined.GetText("本次为试玩,将无法获取奖励,是否进行游戏?");
                info.OnConfirm = (object o) =>
                {
                    StartGame(false);
                };
                UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
            }

        }

        /// <summary>
        /// A scored run needs no game in progress, no pending server run and count below countMax.
        /// The game itself starts later, in OnJoinActivityEvent, when param is 1.
        /// </summary>
        private void OnClickStartGame(GameObject go)
        {
            if (!_gameHandler.isPlaying && !_gameData.isStartGame)
            {
                if (_gameData.count < _gameData.countMax)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, 1);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("次数已耗尽!"), 1);
                }
            }

        }
        private void OnClickEndBack(GameObject go)
        {
            ShowGroup(PREID);
            RefreshPreGroup();
        }
        private void OnClickMessageBack(GameObject go)
        {
            ShowGroup(PREID);
            RefreshPreGroup();
        }
        private void OnClickMessageOpen(GameObject go)
        {
            ShowGroup(MESSAGEID);
            RefreshMessageGroup();
        }
        private void OnClickHitEvent(GameObject go)
        {
            // Taps are ignored outside a running game and whenever more than one finger touches
            // the screen.
            if (!_gameHandler.isPlaying || Input.touchCount > 1)
            {
                return;
            }
            int index = -1;
            // Finds the tapped item's index, looking only at the first cellCount items so hidden
            // pooled items never count.
            for (int i = 0; i < _items.Count; i++)
            {
                if (i >= _gameHandler.rule.cellCount)
                {
                    break;
                }
                if (_items[i].gameObject == go)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                // The handler decides whether the tap hits. On a hit the item gets Miss(true),
                // while moles that escape get Miss(false) from OnMiss.
                if (_gameHandler.OnHit(index))
                {
                    _items[index].Miss(true);
                    _scoreLabel.text = _gameHandler.score.ToString();
                    // Combo text is refreshed only while a combo is running. A count of 3 shows as
                    // "X3".
                    if (_gameHandler.comboStartTime > 0)
                    {
                        _comboLabel.text = "X" + _gameHandler.curComboCount.ToString();
                    }
                    //特殊动物特效
                    if (_gameHandler.GetCell(index).animal == _gameHandler.rule.specialId)
                    {
                        // Hitting the special animal sends the box flying from that cell to
                        // BoxPoint.
                        BoxFly(index);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. InitGame resets the labels, Reset(isSpecial) prepares the handler
        /// before Start, and CountDown runs once at once and then every second.
        /// </summary>
        private void StartGame(bool isSpecial)
        {
            ShowGroup(STARTID);
            InitGame();
            _gameHandler.Reset(isSpecial);
            _gameHandler.Start();
            CountDown();
            Tick.AddSecondsInvoke(CountDown);
        }

        /// <summary>
        /// Stops the countdown and every item, then either reports a scored run with ReqEndGame or
        /// shows the trial result with no awards.
        /// </summary>
        private void OnGameEnd()
        {
            Tick.RemoveSecondsInvoke(CountDown);
            InitGame();
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Stop();
            }
            if (_gameData.isStartGame)
            {
                ReqEndGame();
            }
            else
            {
                ShowGroup(ENDID);
                RefreshEndGroup(null);
            }
        }

        /// <summary>
        /// obj is a List&lt;int&gt; of cell indexes from the handler. Each index is used directly
        /// on _items.
        /// </summary>
        private void OnAppear(object obj)
        {
            List<int> indexList = obj as List<int>;
            for (int i = 0; i < indexList.Count; i++)
            {
                _items[indexList[i]].Appear();
            }
        }

        /// <summary>
        /// Same list format as OnAppear, for moles that escaped unhit.
        /// </summary>
        private void OnMiss(object obj)
        {
            List<int> indexList = obj as List<int>;
            for (int i = 0; i < indexList.Count; i++)
            {
                _items[indexList[i]].Miss(false);
            }
        }

        /// <summary>
        /// Shows the combo label when the handler starts a combo. The first count is shown without
        /// the "X" prefix used in OnClickHitEvent.
        /// </summary>
        private void OnComboStart()
        {
            _comboLabel.gameObject.SetActive(true);
            _comboLabel.text = _gameHandler.curComboCount.ToString();
        }

        private void OnComboEnd(int count)
        {
            _comboLabel.gameObject.SetActive(false);
            _comboLabel.text = "0";
        }

        /// <summary>
        /// Remaining whole seconds, truncated. For example, rule.time 30 and time 12.7 give 17.3,
        /// shown as "17". Unlike InitGame's "30S", no suffix is added.
        /// </summary>
        private void CountDown()
        {
            int time = (int)(_gameHandler.rule.time - _gameHandler.time);
            _countDownTimeLabel.text = time.ToString();
        }

        /// <summary>
        /// Resets the in-game labels to the full rule time with no score or combo. It is called
        /// before a run, after a run and from Init.
        /// </summary>
        private void InitGame()
        {
            _scoreLabel.text = "0";
            _countDownTimeLabel.text = _gameHandler.rule.time.ToString() + "S";
            _comboLabel.text = "0";
            _comboLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// BoxReset comes first, so any flying or opening box and its pending coroutine go away
        /// whenever the visible group changes.
        /// </summary>
        private void ShowGroup(int index)
        {
            BoxReset();
            _preGameGroup.SetActive(index == PREID);
            _dataGroup.SetActive(index == STARTID);
            _endGameGroup.SetActive(index == ENDID);
            _messageGroup.SetActive(index == MESSAGEID);
        }

        /// <summary>
        /// Sends step 2 with a special-hit flag (1 or 0) and finalScore. OpenGet comes before the
        /// request, and the rewards are later read back with PropertyManager.GetAllList. laseCount
        /// is set to count beforehand.
        /// </summary>
        private void ReqEndGame()
        {
            PropertyManager.OpenGet();
            uint isSpecial = _gameHandler.isHitSpecial ? 1u : 0u;
            ActivitySmallGameData data = HotfixActivityManager.activitySmallGameHandler.GetSmallGameData(activityInfo.id);
            if (data != null)
            {
                data.laseCount = data.count;
            }
            ActivityManager.ReqJoinActivity(activityInfo.id, isSpecial, 2, _gameHandler.finalScore);
        }

        /// <summary>
        /// Events for other activities, or with a null param, are ignored. Param 1 starts a scored
        /// run, special if isSpecialEvent is set. Param 2 ends it.
        /// </summary>
        private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
        {
            if (_gameData == null || activityId != activityInfo.id)
            {
                return;
            }
            if (param == null)
            {
                return;
            }
            if (param.Value == 1)
            {
                StartGame(_gameData.isSpecialEvent);
            }
            else if (param.Value == 2)
            {
                // When the box is still on screen after a special hit, the results wait for
                // BoxOpenFinish. Otherwise they are shown at once.
                if (_box != null && _box.activeInHierarchy && _gameHandler.isHitSpecial)
                {
                    BoxOpen();
                }
                else
                {
                    ShowGroup(ENDID);
                    RefreshEndGroup(PropertyManager.GetAllList());
                }
            }
        }

        /// <summary>
        /// Remaining counts are refreshed only while the pre-start group is visible. Other groups
        /// pick up new values through RefreshPreGroup when they return to it.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (id == activityInfo.id && _preGameGroup.activeInHierarchy)
            {
                RefreshPreGroup();
            }
        }

        private void OnGetActivityListInfo()
        {
            if (_preGameGroup.activeInHierarchy)
            {
                RefreshPreGroup();
            }
        }

        /// <summary>
        /// Writes the same activity time text to both the main and the pre-start time labels.
        /// </summary>
        private void OnTick()
        {
            string outString = string.Empty;
            ActivityManager.GetActivityTimeDes(out outString,activityInfo,true);
            _preTimeLabel.text = _timeLabel.text = outString;
        }

        private void OnClickRank(GameObject go)
        {
            ActivityManager.ReqRankInfo(activityInfo.id, 1);
        }

        /// <summary>
        /// Opens the rank module with the list and the activity name as its title, or shows a "no
        /// rank info yet" tip when GetRank returns null.
        /// </summary>
        private void OnGetRankInfo(uint activityId, uint? gid1)
        {
            if (activityId == activityInfo.id)
            {
                var rankInfoList = ActivityManager.GetRank(activityId, 0u);
                if (rankInfoList != null)
                {
                    string title = LangDefined.GetText(activityInfo.definition.name);
                    UIManager.ShowModule(HotfixUIModuleName.ActivitySmallGameRankPanel, new object[] { rankInfoList, title });
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("暂无排行信息"), 1);
                }
            }
        }

        /// <summary>
        /// Creates the box under the panel on first use, shows it at scale 50 with its effect
        /// hidden and loops "idle". The tween runs from the hit cell's slot, the item's parent, to
        /// BoxPoint.
        /// </summary>
        private void BoxFly(int index)
        {
            if (_box == null)
            {
                _box = NGUITools.AddChild(transform.gameObject, _boxPrefab);
            }
            _box.transform.localScale = Vector3.one * 50;
            _box.SetActive(true);
            Transform point = _box.transform.Find("Effect");
            if (point != null)
            {
                point.gameObject.SetActive(false);
            }
            Vector3 from = _items[index].transform.parent.localPosition;
            Vector3 to = _boxPointObj.transform.localPosition;
            TweenPosition tween = _box.GetComponent<TweenPosition>();
            if (tween == null)
            {
                tween = _box.AddComponent<TweenPosition>();
            }
            tween.from = from;
            tween.to = to;
            tween.ResetToBeginning();
            tween.PlayForward();
            if (_box != null)
            {
                UnitInteractionAnimation unitInteractionAnimation = _box.GetComponent<UnitInteractionAnimation>();
                if (unitInteractionAnimation == null)
                {
                    unitInteractionAnimation = _box.AddComponent<UnitInteractionAnimation>();
                }
                unitInteractionAnimation.PlayAnim("idle", true);
            }
        }

        /// <summary>
        /// Hides the box background, box and effect and stops the box coroutine. Without a box,
        /// only the background is hidden.
        /// </summary>
        private void BoxReset()
        {
            _boxBg.SetActive(false);
            if (_box != null)
            {
                _box.SetActive(false);
                Transform point = _box.transform.Find("Effect");
                if (point != null)
                {
                    point.gameObject.SetActive(false);
                }
                if (_boxCoroutine != null)
                {
                    Tick.StopCoroutineInvoke(_boxCoroutine);
                }
            }
        }

        /// <summary>
        /// Moves the box onto BoxBg at scale 100, shows the background and plays "play" once at
        /// timeScale 1. It then restarts the coroutine that leads to the results.
        /// </summary>
        private void BoxOpen()
        {
            if (_box != null)
            {
                _box.transform.localScale = Vector3.one * 100;
                _box.transform.localPosition = _boxBg.transform.localPosition;
                _boxBg.SetActive(true);
                UnitInteractionAnimation unitInteractionAnimation = _box.GetComponent<UnitInteractionAnimation>();
                if (unitInteractionAnimation == null)
                {
                    unitInteractionAnimation = _box.AddComponent<UnitInteractionAnimation>();
                }
                unitInteractionAnimation.GetComponent<SkeletonAnimation>().timeScale = 1;
                bool playSuccess;
                unitInteractionAnimation.PlayAnim(out playSuccess, "play",false);
                if (_boxCoroutine != null)
                {
                    Tick.StopCoroutineInvoke(_boxCoroutine);
                }
                _boxCoroutine = Tick.StartCoroutineInvoke(BoxOpenFinish());
            }
        }

        /// <summary>
        /// At 0.6 s the box effect appears, and after another 1.2 s (1.8 s in all) the end group
        /// shows the collected rewards.
        /// </summary>
        private IEnumerator BoxOpenFinish()
        {
            yield return new WaitForSeconds(0.6f);
            if (_box != null)
            {
                Transform point = _box.transform.Find("Effect");
                if (point != null)
                {
                    point.gameObject.SetActive(true);
                }
            }
            yield return new WaitForSeconds(1.2f);
            ShowGroup(ENDID);
            RefreshEndGroup(PropertyManager.GetAllList());
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Plays the named UI clip on the panel audio channel with 0.6f. A name that finds no clip
        /// stops the panel audio instead.
        /// </summary>
        public void PlaySound(string name, bool isLoop)
        {
            AudioClip clip = AssetManager.GetUIBaseAudioClip(name);
            if (clip != null)
            {
                SoundManager.PlayPanelAudio(clip, isLoop, 0.6f);
            }
            else
            {
                SoundManager.StopPanelAudio();
            }
        }
    }
}
