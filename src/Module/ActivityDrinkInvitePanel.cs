/*
 * Runs a timed drinking mini-game inside an activity page and switches between four groups: a
 * pre-start screen, the game, an end screen and a message screen. Awake finds the child widgets
 * and layers their panels. OnEnable and OnDisable subscribe and unsubscribe the timer, button,
 * activity-manager and game-handler events as matching pairs. A real game starts only when the
 * server answers a join request with param 1, and it ends by sending the score with param 2; the
 * param 2 answer then shows the end screen with the awards. A trial game starts locally and goes
 * straight to the end screen with no awards. The game handler owns score, time, angle and the
 * rules, while this panel pools the moving drink items, tests them against the drink region each
 * frame and reports drinks and misses back to the handler.
 */
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class ActivityDrinkInvitePanel : global::Dalnoro.Hotfix.IGameHotFixActivityPanelInterface {
        /// <summary>
        /// Holds the game state (isPlaying, score, time, angle, rule) and raises OnDrinkAppear,
        /// OnScoreChange and OnEndAction, which this panel turns into UI updates.
        /// </summary>
        private ActivityDrinkInviteGameHandler _gameHandler = new ActivityDrinkInviteGameHandler();
        /// <summary>
        /// Group indexes used by ShowGroup: 0 pre-start, 1 game, 2 end, 3 message; ShowGroup and
        /// its callers compare against the same literal values.
        /// </summary>
        private const int PREID = 0;
        private const int STARTID = 1;
        private const int ENDID = 2;
        private const int MESSAGEID = 3;
        private ActivitySmallGameData _gameData;
        private global::UILabel _timeLabel;
        private GameObject _preGroup;
        private UIDynamicLoader _preModelLoader;
        private global::UILabel _preTimeLabel;
        private global::UILabel _preDesLabel;
        private GameObject _preStartBtn;
        private GameObject _preTryButton;
        private GameObject _preHelpBtn;
        private GameObject _rankBtn;
        private global::UILabel _preRemainLabel;
        /// <summary>
        /// Pooled reward icons for the pre-start base awards; entries are reused by index and
        /// surplus ones are hidden rather than destroyed.
        /// </summary>
        private ListCache<CommonIcon> _preBaseIconList = new ListCache<CommonIcon>(null);
        private global::UIScrollView _preBaseSv;
        private global::UIGrid _preBaseGrid;
        private GameObject _endGroup;
        private GameObject _endBackBtn;
        private global::UILabel _endGradeLabel;
        private global::UILabel _endPointLabel;
        private global::UIScrollView _endRewardSv;
        private global::UIGrid _endRewardGrid;
        private global::UILabel _endRewardTitle;
        /// <summary>
        /// Same index-reuse pool as the pre-start list, used for the awards shown on the end
        /// screen.
        /// </summary>
        private ListCache<CommonIcon> _endRewardIconList = new ListCache<CommonIcon>(null);
        private GameObject _msgGroup;
        private GameObject _msgBackBtn;
        private global::UILabel _msgDesLabel;
        private global::UIScrollView _msgSv;
        private global::UIGrid _msgGrid;

        private GameObject _gameGroup;
        private GameObject _gameSubPanel;
        private global::UILabel _gameTimeLabel;
        private GameObject _gamePerson;
        private GameObject _gameDrinkEffect;
        private global::UILabel _gameScoreLabel;
        private global::Dalnoro.App.UI.PreviewLoad _gamePersonLoader;
        private global::Dalnoro.App.UI.PreviewLoad _endPersonLoader;
        private GameObject _gameDrinkBtn;
        private GameObject _gameRightBtn;
        private GameObject _gameLeftBtn;
        /// <summary>
        /// Catch zone for drinks; its local position and size are passed to the handler in Init and
        /// used by GetDrinkInRegion for hit tests.
        /// </summary>
        private global::UIWidget _gameRegion;

        private GameObject _gameAppearPoint;
        private GameObject _gameMissPoint;

        private global::UILabel _gameTipLabel;

        private GameObject _gameItemPrefab;

        /// <summary>
        /// Pool of drink items created on demand in OnDrinkAppear; an item whose GameObject is
        /// inactive is free for reuse.
        /// </summary>
        private List<ActivityDrinkInviteItem> _gameItems = new List<ActivityDrinkInviteItem>();

        private global::UIPanel prePanel;
        private global::UIPanel endPanel;
        private global::UIPanel msgPanel;

        public override void ActivityListInfoToReset() {
            return;
        }

        public override void Awake() {
            // The mount supplies the drink item prefab, read once here and cloned for every new
            // pooled item.
            PrefabMount mount = base.transform.GetComponent<PrefabMount>();
            _timeLabel = base.transform.Find("TimeLabel").GetComponent<global::UILabel>();
            global::UIPanel parentPanel = base.transform.GetComponentInParent<global::UIPanel>();
            //UI Handler Of Pre Group;
            _preGroup = base.transform.Find("PreStartGroup").gameObject;
            global::UIPanel preParent = _preGroup.GetComponent<global::UIPanel>();
            // Each group panel is placed one depth and one sorting order above the enclosing panel
            // so it draws over the activity page; the null checks let a missing panel skip
            // layering instead of throwing.
            if (preParent != null && parentPanel != null) {
                preParent.depth = parentPanel.depth + 1;
                preParent.addOrder = 1;
                preParent.sortingOrder = parentPanel.sortingOrder + 1;
            }
            // The loader draws the model one order above its panel, so the model renders on top of
            // the pre-start widgets.
            _preModelLoader = _preGroup.transform.Find("Model").AddComponent<UIDynamicLoader>();
            _preModelLoader.offsetOrder = 1;
            _preTimeLabel = _preGroup.transform.Find("TimeLabel").GetComponent<UILabel>();
            _preDesLabel = _preGroup.transform.Find("DesLabel").GetComponent<UILabel>();
            _preStartBtn = _preGroup.transform.Find("StartButton").gameObject;
            _preTryButton = _preGroup.transform.Find("TryButton").gameObject;
            _preHelpBtn = _preGroup.transform.Find("HelpBtn").gameObject;
            _preRemainLabel = _preGroup.transform.Find("RemainAwardLabel").GetComponent<UILabel>();
            _preBaseSv = _preGroup.transform.Find("BaseScrollView").GetComponent<UIScrollView>();
            _preBaseGrid = _preBaseSv.transform.Find("Grid").GetComponent<UIGrid>();
            _rankBtn = _preGroup.transform.Find("RankBtn").gameObject;
            //UI Handler Of End Group;
            _endGroup = base.transform.Find("EndGroup").gameObject;
            global::UIPanel endParent = _endGroup.GetComponent<global::UIPanel>();
            if (endParent != null && parentPanel != null) {
                endParent.depth = parentPanel.depth + 1;
                endParent.addOrder = 1;
                endParent.sortingOrder = parentPanel.sortingOrder + 1;
            }
            _endPersonLoader = _endGroup.transform.Find("EndPosition").AddComponent<global::Dalnoro.App.UI.PreviewLoad>();
            _endBackBtn = _endGroup.transform.Find("BackBtn").gameObject;
            _endGradeLabel = _endGroup.transform.Find("GradeLabel").GetComponent<global::UILabel>();
            _endPointLabel = _endGroup.transform.Find("PointLabel").GetComponent<global::UILabel>();
            _endRewardSv = _endGroup.transform.Find("ScrollView").GetComponent<global::UIScrollView>();
            global::UIPanel scrollViewPanel = _endRewardSv.GetComponent<global::UIPanel>();
            // The reward scroll view sits one depth above the end group and shares its sorting
            // order, so icons draw over the end background.
            if (scrollViewPanel != null && endParent != null) {
                scrollViewPanel.depth = endParent.depth + 1;
                scrollViewPanel.addOrder = endParent.addOrder;
                scrollViewPanel.sortingOrder = endParent.sortingOrder;
            }
            _endRewardGrid = _endRewardSv.transform.Find("Grid").GetComponent<UIGrid>();
            _endRewardTitle = _endGroup.transform.Find("RewardTitle").GetComponent<UILabel>();
            //UI Handler Of Message Group;
            _msgGroup = base.transform.Find("MessageGroup").gameObject;
            global::UIPanel messageParent = _msgGroup.GetComponent<global::UIPanel>();
            if (messageParent != null && parentPanel != null) {
                messageParent.depth = parentPanel.depth + 1;
                messageParent.addOrder = 1;
                messageParent.sortingOrder = parentPanel.sortingOrder + 1;
            }
            _msgBackBtn = _msgGroup.transform.Find("CloseButton").gameObject;
            _msgDesLabel = _msgGroup.transform.Find("Des").GetComponent<global::UILabel>();
            _msgSv = _msgGroup.transform.Find("ScrollView").GetComponent<global::UIScrollView>();
            _msgGrid = _msgSv.transform.Find("Grid").GetComponent<UIGrid>();
            _gameItemPrefab = mount.GetGameObject("ActivityDrinkInviteItem");
            //UI Handler Of Game Group
            _gameGroup = base.transform.Find("GameGroup").gameObject;
            global::UIPanel gameParent = _gameGroup.GetComponent<UIPanel>();
            if (gameParent != null && parentPanel != null) {
                gameParent.depth = parentPanel.depth + 1;
                gameParent.addOrder = 1;
                gameParent.sortingOrder = parentPanel.sortingOrder + 1;
            }
            _gamePerson = _gameGroup.transform.Find("PersonPanel/Person").gameObject;
            _gamePersonLoader = _gamePerson.transform.Find("PerPosition").AddComponent<PreviewLoad>();
            global::UIPanel personParent = _gameGroup.transform.Find("PersonPanel").GetComponent<UIPanel>();
            // The person panel sits one depth above the game group; with a parent at depth 10 the
            // game group is 11 and the person panel 12.
            if (gameParent != null && personParent != null) {
                personParent.depth = gameParent.depth + 1;
                personParent.addOrder = gameParent.addOrder;
                personParent.sortingOrder = gameParent.sortingOrder;
            }
            _gameDrinkEffect = _gamePerson.transform.Find("DrinkEffect").gameObject;
            _gameSubPanel = _gameGroup.transform.Find("Panel").gameObject;
            global::UIPanel gameChildParent = _gameSubPanel.GetComponent<UIPanel>();
            // The control panel goes three depths above the game group (14 in the example above),
            // so buttons, labels and drink items, which are children of this panel, draw over the
            // person panel.
            if (gameParent != null && gameChildParent != null) {
                gameChildParent.depth = gameParent.depth + 3;
                gameChildParent.addOrder = gameParent.addOrder;
                gameChildParent.sortingOrder = gameParent.sortingOrder;
            }
            _gameTimeLabel = _gameSubPanel.transform.Find("TimeLabel").GetComponent<UILabel>();
            _gameDrinkBtn = _gameSubPanel.transform.Find("DrinkButton").gameObject;
            _gameLeftBtn = _gameSubPanel.transform.Find("LeftButton").gameObject;
            _gameRightBtn = _gameSubPanel.transform.Find("RightButton").gameObject;
            _gameRegion = _gameSubPanel.transform.Find("DrinkRegion").GetComponent<global::UIWidget>();
            _gameAppearPoint = _gameSubPanel.transform.Find("AppearPoint").gameObject;
            _gameMissPoint = _gameSubPanel.transform.Find("MissPoint").gameObject;
            _gameTipLabel = _gameSubPanel.transform.Find("TipLabel").GetComponent<UILabel>();
            _gameScoreLabel = _gameSubPanel.transform.Find("ScoreLabel").GetComponent<UILabel>();
            // These three panels are kept for Init, which reorders them each time the activity is
            // shown.
            msgPanel = _msgGroup.GetComponent<UIPanel>();
            endPanel = _endGroup.GetComponent<UIPanel>();
            prePanel = _preGroup.GetComponent<UIPanel>();
        }

        public override void OnEnable() {
            // The seconds tick drives the activity countdown and the in-game timer; the frame tick
            // is added only while a game runs, in StartGame.
            Tick.AddSecondsInvoke(OnSecond);
            _gameHandler.OnEndAction += OnGameEnd;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnGetRankInfo += OnGetRankInfo;

            UIEventListener.Get(_preStartBtn).onClick += OnClickStartGame;
            UIEventListener.Get(_preTryButton).onClick += OnClickTryGame;
            UIEventListener.Get(_preHelpBtn).onClick += OnClickHelp;
            UIEventListener.Get(_endBackBtn).onClick += OnClickEndBack;
            UIEventListener.Get(_msgBackBtn).onClick += OnClickMsgBack;
            UIEventListener.Get(_rankBtn).onClick += OnClickRank;

            _gameHandler.OnDrinkAppear += OnDrinkAppear;
            _gameHandler.OnScoreChange += OnScoreChange;

            UIEventListener.Get(_gameDrinkBtn).onClick += OnClickDrink;
            UIEventListener.Get(_gameLeftBtn).onClick += OnClickLeft;
            UIEventListener.Get(_gameRightBtn).onClick += OnClickRight;
        }

        public override void OnDisable() {
            // Every subscription from OnEnable is removed here so a hidden panel stops reacting to
            // timers, server events and clicks.
            Tick.RemoveSecondsInvoke(OnSecond);
            _gameHandler.OnEndAction -= OnGameEnd;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetRankInfo -= OnGetRankInfo;

            UIEventListener.Get(_preStartBtn).onClick -= OnClickStartGame;
            UIEventListener.Get(_preTryButton).onClick -= OnClickTryGame;
            UIEventListener.Get(_preHelpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(_endBackBtn).onClick -= OnClickEndBack;
            UIEventListener.Get(_msgBackBtn).onClick -= OnClickMsgBack;
            UIEventListener.Get(_rankBtn).onClick -= OnClickRank;

            _gameHandler.OnDrinkAppear -= OnDrinkAppear;
            _gameHandler.OnScoreChange -= OnScoreChange;

            UIEventListener.Get(_gameDrinkBtn).onClick -= OnClickDrink;
            UIEventListener.Get(_gameLeftBtn).onClick -= OnClickLeft;
            UIEventListener.Get(_gameRightBtn).onClick -= OnClickRight;

            // Ending the handler and dropping the frame tick stops any running game when the panel
            // is hidden; items lose their end handler so a late end callback cannot reach this
            // panel.
            _gameHandler.End();
            Tick.RemoveFrameInvoke(OnFrame);
            for (int i = 0; i < _gameItems.Count; i++) {
                _gameItems[i].OnTargetEndAction -= OnTargetEndAction;
            }
            _endRewardIconList.OnDisable();
            _preBaseIconList.OnDisable();
        }

        public override void Init(ActivityInfo info) {
            // Init runs each time the activity is selected; it reorders the group panels, loads
            // this activity's game data and decides which screen to show.
            UIUtil.UpdatePanelOrder(prePanel, 1);
            UIUtil.UpdatePanelOrder(endPanel, 1);
            UIUtil.UpdatePanelOrder(msgPanel, 1);
            _gameData = HotfixActivityManager.activitySmallGameHandler.GetSmallGameData(info.id);
            List<BaseChildActivityDefinition> childList = _gameData.info.definition.childList;
            // The score cap defaults to 9999 when there are no child definitions; otherwise it
            // comes from the first child definition's pointMax.
            int maxPoint = 9999;
            if (childList.Count > 0) {
                maxPoint = (childList[0] as ActivitySmallGameDefinition).pointMax;
            }
            _gameHandler.Init(_gameRegion.transform.localPosition, _gameRegion.width, _gameRegion.height, maxPoint);
            // If the game data says a game is still open, the panel does not show the pre-start
            // screen and instead sends the end request with the handler's current score, so the
            // server closes that game.
            if (_gameData.isStartGame) {
                ReqEndGame();
            }
            else {
                ShowGroup(PREID);
                RefreshPreGroup();
            }

            List<BaseChildActivityDefinition> childs = info.definition.childList;
            // The rank button appears only when the first child definition sets rankShow; with no
            // children its active state is left unchanged.
            if (childs != null && childs.Count > 0) {
                ActivitySmallGameDefinition def = childs[0] as ActivitySmallGameDefinition;
                _rankBtn.SetActive(def.rankShow);
            }
        }
        #region Function Of Game
        private void OnScoreChange() {
            _gameScoreLabel.text = _gameHandler.score.ToString();
        }

        private void OnClickDrink(GameObject go) {
            // A tap only counts during play and only on an undrunk, active item inside the region;
            // the handler decides from the item position whether the drink succeeds, and only then
            // does the item play its drink effect.
            if(_gameHandler.isPlaying) {
                ActivityDrinkInviteItem item = GetDrinkInRegion();
                if(item != null) {
                    if(_gameHandler.Drink(item.gameObject.transform.localPosition)) {
                        item.Drink(_gameDrinkEffect);
                    }
                }
            }
        }

        private void OnClickLeft(GameObject go) {
            // Left and right buttons call Hold with true or false; the resulting angle is read
            // every frame in OnFrame.
            _gameHandler.Hold(true);
        }

        private void OnClickRight(GameObject go) {
            _gameHandler.Hold(false);
        }

        private void OnDrinkAppear() {
            // Takes the first pooled item whose GameObject is inactive; only when every pooled
            // item is in use is a new one cloned under the control panel.
            ActivityDrinkInviteItem item = null;
            for (int i = 0; i < _gameItems.Count; i++) {
                if (!_gameItems[i].gameObject.activeInHierarchy) {
                    item = _gameItems[i];
                    break;
                }
            }
            if (item == null) {
                // A new item is wrapped in a HotfixItem named after the item class; InitAwake
                // builds the logic object, which is read back from panel and added to the pool.
                GameObject prefab = NGUITools.AddChild(_gameSubPanel, _gameItemPrefab);
                HotfixItem panel = prefab.GetComponent<HotfixItem>();
                if (panel == null) {
                    panel = prefab.AddComponent<HotfixItem>();
                }
                panel.hotfixName = "ActivityDrinkInviteItem";
                panel.InitAwake();
                item = panel.panel as ActivityDrinkInviteItem;
                _gameItems.Add(item);
            }
           
            item.gameObject.SetActive(true);
            // Removing before adding keeps exactly one subscription on a reused item, even if an
            // earlier run left one attached.
            item.OnTargetEndAction -= OnTargetEndAction;
            item.OnTargetEndAction += OnTargetEndAction;
            // The item travels from the appear point toward the miss point at the handler's rule
            // speed.
            item.Init(_gameAppearPoint.transform.localPosition, _gameMissPoint.transform.localPosition, _gameHandler.rule.drinkSpeed);
        }

        private void OnTargetEndAction(GameObject go) {
            // Called when an item finishes its path; the handler is removed first so a reused item
            // is subscribed again only by OnDrinkAppear.
            ActivityDrinkInviteItem item = go.GetComponent<HotfixItem>().panel as ActivityDrinkInviteItem;
            item.OnTargetEndAction -= OnTargetEndAction;
            // An item that reached the end undrunk is hidden, which frees it for reuse, and
            // reported to the handler as a miss; drunk items are left as they are.
            if (!item.isDrunk) {
                go.SetActive(false);
                _gameHandler.DrinkMiss();
            }
        }

        private void OnFrame() {
            if(_gameHandler.isPlaying) {
                // The person is rotated around Z by the handler's angle every frame, and the tip
                // label shows whenever some item is catchable.
                _gamePerson.transform.localRotation = Quaternion.Euler(0, 0, _gameHandler.angle);
                bool isShow = GetDrinkInRegion() != null;
                // SetActive is called only when the state flips, not on every frame.
                if(_gameTipLabel.gameObject.activeSelf != isShow) {
                    _gameTipLabel.gameObject.SetActive(isShow);
                }
            }
        }

        /// <summary>
        /// Returns the first active, undrunk item, in pool order, whose position lies inside the
        /// region rectangle centred on the region position. Width and height are halved with
        /// integer division, so a region 201 wide accepts x offsets from -100 to 100. With a 200 by
        /// 100 region at the origin, an item at (90, -40) matches while one at (110, 0) does not.
        /// </summary>
        private ActivityDrinkInviteItem GetDrinkInRegion() {
            for (int i = 0; i < _gameItems.Count; i++) {
                if (_gameItems[i].gameObject.activeInHierarchy && !_gameItems[i].isDrunk) {
                    Vector2 len = _gameItems[i].gameObject.transform.localPosition - _gameRegion.transform.localPosition;
                    if(len.x >= -_gameRegion.width/2 && len.x <= _gameRegion.width/2 && len.y >= -_gameRegion.height/2 && len.y <= _gameRegion.height/2) {
                        return _gameItems[i];
                    }
                }
            }
            return null;
        }
        #endregion

        private void OnSecond() {
            string des = string.Empty;
            // The same countdown text fills both the page label and the pre-start label.
            ActivityManager.GetActivityTimeDes(out des, base.activityInfo, true);
            _preTimeLabel.text = _timeLabel.text = des;
            if(_gameHandler.isPlaying) {
                // Game time is truncated, not rounded, so 12.7 seconds shows as 12.
                _gameTimeLabel.text = ((int)_gameHandler.time).ToString();
            }
        }

        private void RefreshPreGroup() {
            // The model is loaded only once, on the first refresh when the loader has no target
            // yet.
            if (_preModelLoader.target == null) {
                _preModelLoader.Init(_preModelLoader.gameObject, base.transform.GetComponentInParent<global::UIPanel>(), "Dynamic/UnitPaint", 1144, false, null);
            }
            _preDesLabel.text = base.activityInfo.definition.des;
            // Shows remaining plays over the maximum; with countMax 5 and count 2 the label reads
            // "3/5".
            _preRemainLabel.text = (_gameData.countMax - _gameData.count).ToString() + "/" + _gameData.countMax.ToString();
            // When the scroll view is hidden the icons are not rebuilt; the labels above are still
            // updated.
            if (!_preBaseSv.gameObject.activeInHierarchy) return;
            ActivitySmallGameDefinition bound = base.activityInfo.definition.childList[0] as ActivitySmallGameDefinition;
            // The award list comes from the first child definition; icons are reused by index and
            // new ones are taken from the shared icon cache only when the pool is too short.
            for(int i = 0; i < bound.baseAward.list.Count; i++) {
                AwardInfoDefinition def = bound.baseAward.list[i];
                CommonIcon item = null;
                if(i < _preBaseIconList.Count) {
                    item = _preBaseIconList[i];
                    item.gameObject.SetActive(true);
                }
                else {
                    item = GameObjectPoolManager.iconCache.AddComponent(_preBaseGrid.gameObject);
                    _preBaseIconList.Add(item);
                }
                // Each icon gets a drag component pointing at this scroll view so dragging on an
                // icon scrolls the list.
                UIDragScrollView drag = item.GetComponent<UIDragScrollView>();
                if (drag == null) {
                    drag = item.gameObject.AddComponent<UIDragScrollView>();
                }
                drag.scrollView = _preBaseSv;
                UIUtil.UpdateIconShow(item, def.id, def.type, def.count, false, item.gameObject, TipsTriggerType.custom, 2);
                item.isTrigger = true;
            }
            List<CommonIcon> sourceList = _preBaseIconList.GetList();
            // Pooled icons beyond the current award count are hidden, so a shorter list after a
            // longer one shows no stale icons.
            for (int i = bound.baseAward.list.Count; i < sourceList.Count; i++) {
                if (sourceList[i] != null) {
                    sourceList[i].gameObject.SetActive(false);
                }
            }
            // If the row is at least as wide as the view it is left-aligned so scrolling starts at
            // the first icon; otherwise it is centred. With 100-wide cells and a 500-wide view,
            // six awards (600) align left and three (300) are centred.
            if(bound.baseAward.list.Count * _preBaseGrid.cellWidth >= _preBaseSv.GetComponent<UIPanel>().GetViewSize().x) {
                _preBaseGrid.pivot = UIWidget.Pivot.TopLeft;
                _preBaseSv.contentPivot = UIWidget.Pivot.TopLeft;
            }
            else {
                _preBaseGrid.pivot = UIWidget.Pivot.Top;
                _preBaseSv.contentPivot = UIWidget.Pivot.Top;
            }
            // The grid is repositioned and the scroll view reset after changing the pivot so the
            // new alignment takes effect.
            _preBaseGrid.repositionNow = true;
            _preBaseSv.ResetPosition();
        }

        private void RefreshEndGroup(List<ItemGetInfo> awardList) {
            // Score and grade come from the handler, which still holds the final score of the game
            // that just ended.
            _endPointLabel.text = _gameHandler.score.ToString();
            _endGradeLabel.text = HotProjectDefined.GeDrinkInviteDesByGrade(_gameHandler.score);
            // A null or empty award list, as passed after a trial game, hides both the reward
            // title and the scroll view; otherwise the icons follow the same reuse, hide and pivot
            // rules as the pre-start list.
            if (awardList != null && awardList.Count > 0) {
                _endRewardTitle.gameObject.SetActive(true);
                _endRewardSv.gameObject.SetActive(true);
                for (int i = 0; i < awardList.Count; i++) {
                    CommonIcon item = null;
                    if (i < _endRewardIconList.Count) {
                        item = _endRewardIconList[i];
                        item.gameObject.SetActive(true);
                    }
                    else {
                        item = GameObjectPoolManager.iconCache.AddComponent(_endRewardGrid.gameObject);
                        _endRewardIconList.Add(item);
                    }
                    ItemGetInfo info = awardList[i];
                    UIUtil.UpdateIconShow(item, info.id, info.type, info.count, false, item.gameObject, TipsTriggerType.custom, 2);
                }
                List<CommonIcon> endSourceList = _endRewardIconList.GetList();
                for (int i = awardList.Count; i < endSourceList.Count; i++) {
                    if (endSourceList[i] != null) {
                        endSourceList[i].gameObject.SetActive(false);
                    }
                }
                if (awardList.Count * _endRewardGrid.cellWidth >= _endRewardSv.GetComponent<UIPanel>().GetViewSize().x) {
                    _endRewardGrid.pivot = UIWidget.Pivot.TopLeft;
                    _endRewardSv.contentPivot = UIWidget.Pivot.TopLeft;
                }
                else {
                    _endRewardGrid.pivot = UIWidget.Pivot.Top;
                    _endRewardSv.contentPivot = UIWidget.Pivot.Top;
                }
                _endRewardGrid.repositionNow = true;
                _endRewardSv.ResetPosition();
            }
            else {
                _endRewardSv.gameObject.SetActive(false);
                _endRewardTitle.gameObject.SetActive(false);
            }
            _endPersonLoader.Init("Preview/Activity", 32013);
        }

        private void RefreshMessageGroup() {

        }

        private void OnClickRank(GameObject go) {
            // The answer arrives later through OnGetRankInfo, which shows the rank module.
            ActivityManager.ReqRankInfo(base.activityInfo.id, 1, null, null, true);
        }

        private void OnGetRankInfo(uint activityId, uint? gid1) {
            // Rank events for other activities are ignored; with no rank data a float tip is shown
            // instead of the module.
            if (activityId == base.activityInfo.id) {
                RankInfoList<RankInfo> rank = ActivityManager.GetRank(activityId, 0);
                if (rank != null) {
                    string title = LangDefined.GetText(base.activityInfo.definition.name);
                    UIManager.ShowModule(HotfixUIModuleName.ActivitySmallGameRankPanel, new object[] { rank, title });
                }
                else {
                    UIManager.ShowFloatTips(LangDefined.GetText("暂无排行信息"), 1f);
                }
            }
        }

        private void RefreshGameGroup() {
            // Resets the game screen for a new run: hides the effect and tip, zeroes both labels,
            // straightens the person and hides every pooled item, which frees them all for reuse.
            _gameDrinkEffect.SetActive(false);
            _gameTimeLabel.text = "0";
            _gameScoreLabel.text = "0";
            _gamePerson.transform.localRotation = Quaternion.identity;
            _gameTipLabel.gameObject.SetActive(false);
            for(int i = 0; i < _gameItems.Count; i++) {
                _gameItems[i].gameObject.SetActive(false);
            }
            _gamePersonLoader.Init("Preview/Activity", 32012);
        }

        private void OnComplect(GameObject go) {
            // The object is scaled to zero and restored one frame later by the coroutine, so it
            // stays invisible until its shader has been replaced.
            Vector3 scale = go.transform.localScale;
            go.transform.localScale = Vector3.zero;
            Tick.StartCoroutineInvoke(DelayFixShader(go, scale));
        }

        private IEnumerator DelayFixShader(GameObject go, Vector3 scale) {
            // Yielding a plain value resumes the coroutine on the next frame.
            yield return 1;
            go.transform.localScale = scale;
            // Only a child with the same name as the object is changed; every material of its
            // MeshRenderer gets the named shader.
            Transform child = go.transform.Find(go.name);
            if (child != null) {
                MeshRenderer r = child.GetComponent<MeshRenderer>();
                if (r != null) {
                    foreach (Material m in r.materials) {
                        m.shader = Shader.Find("ElriRel/Particles/ParticlesAlphaTintColorCutting");
                    }
                }
            }
            ViewCuttingToShader cut = _gamePerson.GetComponent<ViewCuttingToShader>();
            if (cut == null) {
                cut = _gamePerson.AddComponent<ViewCuttingToShader>();
            }
            // Disabling then enabling the component runs its disable and enable handlers again,
            // after which its two private vectors are set to zero through SetPrivateField.
            cut.enabled = false;
            cut.enabled = true;
            cut.SetPrivateField("_bottomVector", Vector3.zero);
            cut.SetPrivateField("_topVector", Vector3.zero);
        }

        private void ShowGroup(int index) {
            // Exactly one group is active at a time; any index outside 0 to 3 hides all four.
            _preGroup.SetActive(index == 0);
            _gameGroup.SetActive(index == 1);
            _endGroup.SetActive(index == 2);
            _msgGroup.SetActive(index == 3);
        }

        private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param) {
            // Join events count only for this activity and only after Init has loaded game data.
            // Param 1 answers the start request and starts the game; param 2 answers the end
            // request and shows the end screen with the list gathered by PropertyManager.
            if (_gameData != null && activityId == base.activityInfo.id) {
                if (param != null && param == 1) {
                    StartGame();
                }
                else if (param != null && param == 2) {
                    ShowGroup(2);
                    RefreshEndGroup(PropertyManager.GetAllList());
                }
            }
        }

        private void OnServicePushActivityChange(uint id, bool flag) {
            // Server pushes and list refreshes rebuild the pre-start screen only while it is
            // visible, which keeps the remaining-play count current.
            if (id == base.activityInfo.id && _preGroup.activeInHierarchy) {
                RefreshPreGroup();
            }
        }

        private void OnGetActivityListInfo() {
            if (_preGroup.activeInHierarchy) {
                RefreshPreGroup();
            }
        }

        private void StartGame() {
            // The group is shown before the handler starts, the frame tick is added so OnFrame
            // runs during play, and RefreshGameGroup then clears the previous run's display.
            ShowGroup(1);
            Tick.AddFrameInvoke(OnFrame);
            _gameHandler.Start();
            RefreshGameGroup();
        }

        private void OnClickHelp(GameObject go) {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ActivityCowRiderHelp"));
        }

        private void OnClickEndBack(GameObject go) {
            ShowGroup(0);
            RefreshPreGroup();
        }

        private void OnClickMsgBack(GameObject go) {
            ShowGroup(0);
            RefreshPreGroup();
        }

        private void OnClickTryGame(GameObject go) {
            // A trial is offered only when no game is running and none is open on the server; the
            // confirm callback starts the game locally without any join request.
            if(!_gameHandler.isPlaying && !_gameData.isStartGame) {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("本次为试玩,将无法获取奖励,是否进行游戏?"), delegate (object o) {
                    StartGame();
                });
            }
        }

        private void OnClickStartGame(GameObject go) {
            if (!_gameHandler.isPlaying && !_gameData.isStartGame) {
                // The server is asked to start only while plays remain; the game itself starts
                // when the join event with param 1 arrives.
                if (_gameData.count < _gameData.countMax) {
                    ActivityManager.ReqJoinActivity(base.activityInfo.id, 0, 1);
                }
                else {
                    UIManager.ShowFloatTips(LangDefined.GetText("次数已耗尽!"), 1f);
                }
            }
        }

        private void ReqEndGame() {
            // OpenGet is called before the end request, and the param 2 response later reads the
            // award list from PropertyManager.GetAllList.
            PropertyManager.OpenGet();
            ActivitySmallGameData data = HotfixActivityManager.activitySmallGameHandler.GetSmallGameData(base.activityInfo.id);
            if (data != null) {
                // The current play count is copied into laseCount before the request is sent.
                data.laseCount = data.count;
            }
            ActivityManager.ReqJoinActivity(base.activityInfo.id, 0, 2, _gameHandler.score);
        }

        private void OnGameEnd() {
            // The frame tick stops first so the person and tip label no longer follow the handler
            // after the game ends.
            Tick.RemoveFrameInvoke(OnFrame);
            // When isStartGame is set, the score is sent to the server and the end screen waits
            // for its answer; otherwise the game counts as a trial and the end screen opens at
            // once with no awards.
            if (_gameData.isStartGame) {
                ReqEndGame();
            }
            else {
                ShowGroup(2);
                RefreshEndGroup(null);
            }
        }

        /// <summary>
        /// These lifecycle overrides do nothing; setup is done in Awake, OnEnable and Init, and
        /// cleanup in OnDisable.
        /// </summary>
        public override void Start() {
        }

        public override void OnDestory() {
            return;
        }

        public override void CompleteBg(GameObject go) {
        }

        public override void CompleteTitle(GameObject go) {
        }
    }
}
