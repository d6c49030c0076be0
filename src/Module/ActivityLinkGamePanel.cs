/*
 * Runs a tile-matching mini-game inside an activity panel, switching between four groups:
 * pre-start, game board, results and help. Init reads the shared small-game data and either shows
 * the pre-start group or, if a game is already marked started, sends the end request. A rewarded
 * start sends a join request, and OnJoinActivityEvent reacts to param 1 by building the board and
 * to param 2 by showing results with awards. Board clicks arrive through static
 * ActivityLinkGameItem events; each pair of selected cells goes to the handler's Eliminate, and a
 * found path is animated by the DrawLine coroutine. All event and button subscriptions are added
 * in OnEnable and removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;
using Qingame.Sproto;
using Qingame.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// Hotfix panel that owns the UI objects, while _gameHandler owns the board contents, score and
    /// timing.
    /// </summary>
    public class ActivityLinkGamePanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Holds the board cards, score, elapsed and maximum time, and the playing flag, and raises
        /// OnEndGame; Init and OnEnable wire it up.
        /// </summary>
        private ActivityLinkGameHandler _gameHandler = new ActivityLinkGameHandler();
        /// <summary>
        /// Icon pool for the pre-start base awards, reused by index; icons beyond the current award
        /// count are hidden rather than destroyed.
        /// </summary>
        private ListCache<CommonIcon> _baseIconList = new ListCache<CommonIcon>();
        /// <summary>
        /// Icon pool for the end-screen rewards, reused the same way as _baseIconList.
        /// </summary>
        private ListCache<CommonIcon> _rewardIconList = new ListCache<CommonIcon>();
        /// <summary>
        /// Every board cell created so far, in creation order. RefreshMap reuses them by index and
        /// deactivates the surplus, and GetCellItem searches this list by grid coordinates.
        /// </summary>
        private List<ActivityLinkGameItem> _cellList = new List<ActivityLinkGameItem>();
        /// <summary>
        /// Cells the player has selected; at most two are held before Eliminate is tried and the
        /// list is cleared.
        /// </summary>
        private List<ActivityLinkGameItem> _selectCells = new List<ActivityLinkGameItem>();
        /// <summary>
        /// The pair from the latest successful match, kept until DrawLine plays their removal, or
        /// reset to card 0 if another match arrives first.
        /// </summary>
        private List<ActivityLinkGameItem> _lastMissCells = new List<ActivityLinkGameItem>();
        private List<ActivityLinkGameMessageItem> _messageItemList = new List<ActivityLinkGameMessageItem>();

        /// <summary>
        /// Group indices passed to ShowGroup, which compares against the literals 0 to 3, so these
        /// values must stay in step with it.
        /// </summary>
        private const int PREID = 0;
        private const int STARTID = 1;
        private const int ENDID = 2;
        private const int MESSAGEID = 3;

        /// <summary>
        /// Shared per-activity state (isStartGame, count, countMax) fetched in Init;
        /// OnJoinActivityEvent ignores callbacks until it is set.
        /// </summary>
        private Dalnoro.App.Activity.ActivitySmallGameData _gameData;

        public override void ActivityListInfoToReset()
        {
        }

        //初始化
        #region 重写方法
        private float _cellWidget;
        /// <summary>
        /// Cell spacing copied from the board's UIGrid in Awake, because that grid is then
        /// destroyed and RefreshMap places the cells itself.
        /// </summary>
        private float _cellHeight;

        private GameObject _preGameGroup;
        private UILabel _timeLabel;
        private GameObject _preStartBtn;
        private GameObject _preTryButton;
        private GameObject _helpBtn;
        private GameObject _rankBtn;
        private UILabel _remainAwardLabel;
        private UILabel _desLabel;

        private UIScrollView _baseScrollView;
        private UIGrid _baseGrid;

        private GameObject _endGameGroup;
        private GameObject _endGameBackBtn;
        private UILabel _gradeLabel;
        private UILabel _pointLabel;

        private UIScrollView _rewardScrollView;
        private UIGrid _rewardGrid;
        private UILabel _rewardTitle;

        private GameObject _gameGroup;
        private UILabel _gameTimeLabel;
        private UILabel _gameScoreLabel;
        private GameObject _gameRefreshBtn;
        private GameObject _cellParentObj;
        private GameObject _bloodItemPrefab;
        private GameObject _linkGameItemPrefab;
        /// <summary>
        /// The running DrawLine animation. A new match, ShowGroup and OnDisable all stop it.
        /// </summary>
        private Coroutine _coroutine;

        private GameObject _messageGroup;
        private GameObject _messageBackBtn;
        private UILabel _messageDesLabel;

        private UIScrollView _messageScollView;
        private UIGrid _messageGrid;
        private GameObject _messagePrefab;

        /// <summary>
        /// Looks up every child by fixed path, so renamed prefab children will fail here. Each
        /// group panel gets the parent depth plus one and each inner scroll view the parent depth
        /// plus two, so scrolled content draws above its group. Sorting order is copied from the
        /// parent, and when no parent UIPanel exists the depths are left as authored.
        /// </summary>
        public override void Awake()
        {
            PrefabMount mount = transform.GetComponent<PrefabMount>();

            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            UIPanel panel = transform.GetComponentInParent<UIPanel>();

            _preGameGroup = transform.Find("PreStartGroup").gameObject;
            UIPanel preGameGroupPanel = _preGameGroup.GetComponent<UIPanel>();
            if (panel != null && preGameGroupPanel != null)
            {
                preGameGroupPanel.depth = panel.depth + 1;
                preGameGroupPanel.sortingOrder = panel.sortingOrder;
            }
            _preStartBtn = _preGameGroup.transform.Find("StartButton").gameObject;
            _preTryButton = _preGameGroup.transform.Find("TryButton").gameObject;
            _helpBtn = _preGameGroup.transform.Find("HelpBtn").gameObject;

            _remainAwardLabel = _preGameGroup.transform.Find("RemainAwardLabel").GetComponent<UILabel>();
            _desLabel = _preGameGroup.transform.Find("DesLabel").GetComponent<UILabel>();
            _baseScrollView = _preGameGroup.transform.Find("BaseScrollView").GetComponent<UIScrollView>();
            _baseGrid = _baseScrollView.transform.Find("Grid").GetComponent<UIGrid>();
            _rankBtn = _preGameGroup.transform.Find("RankBtn").gameObject;

            _endGameGroup = transform.Find("EndGroup").gameObject;
            UIPanel endGroupPanel = _endGameGroup.GetComponent<UIPanel>();
            if (panel != null && endGroupPanel != null)
            {
                endGroupPanel.depth = panel.depth + 1;
                endGroupPanel.sortingOrder = panel.sortingOrder;
            }
            _endGameBackBtn = _endGameGroup.transform.Find("BackBtn").gameObject;
            _gradeLabel = _endGameGroup.transform.Find("GradeLabel").GetComponent<UILabel>();
            _pointLabel = _endGameGroup.transform.Find("PointLabel").GetComponent<UILabel>();

            _rewardTitle = _endGameGroup.transform.Find("RewardTitle").GetComponent<UILabel>();
            _rewardScrollView = _endGameGroup.transform.Find("ScrollView").GetComponent<UIScrollView>();
            UIPanel rewardScrollViewPanel = _rewardScrollView.GetComponent<UIPanel>();
            if (panel != null && rewardScrollViewPanel != null)
            {
                rewardScrollViewPanel.depth = panel.depth + 2;
                rewardScrollViewPanel.sortingOrder = panel.sortingOrder;
            }
            _rewardGrid = _rewardScrollView.transform.Find("Grid").GetComponent<UIGrid>();

            _gameGroup = transform.Find("GameGroup").gameObject;
            UIPanel gameGroupPanel = _gameGroup.GetComponent<UIPanel>();
            if (panel != null && gameGroupPanel != null)
            {
                gameGroupPanel.depth = panel.depth + 1;
                gameGroupPanel.sortingOrder = panel.sortingOrder;
            }
            _gameTimeLabel = _gameGroup.transform.Find("TimeLabel").GetComponent<UILabel>();
            _gameScoreLabel = _gameGroup.transform.Find("ScoreLabel").GetComponent<UILabel>();
            _gameRefreshBtn = _gameGroup.transform.Find("RefreshBtn").gameObject;
            _cellParentObj = _gameGroup.transform.Find("Grid").gameObject;
            _bloodItemPrefab = mount.GetGameObject("BloodItem");
            _linkGameItemPrefab = mount.GetGameObject("ActivityLinkGameItem");

            _messageGroup = transform.Find("MessageGroup").gameObject;
            UIPanel messageGroupPanel = _messageGroup.GetComponent<UIPanel>();
            if (panel != null && messageGroupPanel != null)
            {
                messageGroupPanel.depth = panel.depth + 1;
                messageGroupPanel.sortingOrder = panel.sortingOrder;
            }
            _messageBackBtn = _messageGroup.transform.Find("CloseButton").gameObject;
            _messageDesLabel = _messageGroup.transform.Find("Des").GetComponent<UILabel>();
            _messageScollView = _messageGroup.transform.Find("ScrollView").GetComponent<UIScrollView>();
            UIPanel messageScollViewPanel = _messageScollView.GetComponent<UIPanel>();
            if (panel != null && messageScollViewPanel != null)
            {
                messageScollViewPanel.depth = panel.depth + 2;
                messageScollViewPanel.sortingOrder = panel.sortingOrder;
            }
            _messageGrid = _messageScollView.transform.Find("Grid").GetComponent<UIGrid>();
            _messagePrefab = mount.GetGameObject("ActivityLinkGameMessageItem");

            // Reads the cell size and then destroys the UIGrid so it cannot reposition cells that
            // RefreshMap lays out by (i, j).
            UIGrid cellGrid = _cellParentObj.transform.GetComponent<UIGrid>();
            _cellWidget = cellGrid.cellWidth;
            _cellHeight = cellGrid.cellHeight;
            GameObject.Destroy(cellGrid);
        }

        public override void CompleteBg(GameObject go)
        {

        }
        public override void CompleteTitle(GameObject go)
        {

        }

        //Panel生命周期相关
        #region PanelLifeCycle
        //激活Panel
        public override void Init(ActivityInfo info)
        {
            // The handler is reset on every activation, before deciding which group to show.
            _gameData = HotfixActivityManager.activitySmallGameHandler.GetSmallGameData(info.id);
            _gameHandler.Init();
            // A game already marked started, such as one left by closing the panel mid-game, is
            // ended at once; the result screen then comes from the join callback with param 2.
            if (_gameData.isStartGame)
            {
                ReqEndGame();
            }
            else
            {
                ShowGroup(PREID);
                RefreshPreGroup();
            }
        }

        /// <summary>
        /// Walks the board column by column, reusing pooled cells by a running index. For example,
        /// with cellX 3 and cellY 2, six cells are initialised, and cell (2,1) sits at (2 × width,
        /// −1 × height). Any pooled cells past six are deactivated by the trailing loop.
        /// </summary>
        private void RefreshMap()
        {
            int cellCount = 0;
            for (int i = 0; i < _gameHandler.cellX; i++)
            {
                for (int j = 0; j < _gameHandler.cellY; j++)
                {
                    uint id = _gameHandler.GetCard(i, j);
                    ActivityLinkGameItem item = null;
                    if (cellCount < _cellList.Count)
                    {
                        item = _cellList[cellCount];
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A new cell is wrapped in a HotfixItem; hotfixName must be set before
                        // InitAwake so the right script is attached and panel can be cast.
                        GameObject go = NGUITools.AddChild(_cellParentObj, _linkGameItemPrefab);
                        HotfixItem sourceItem = go.GetComponent<HotfixItem>();
                        if (sourceItem == null)
                        {
                            sourceItem = go.AddComponent<HotfixItem>();
                        }
                        sourceItem.hotfixName = "ActivityLinkGameItem";
                        sourceItem.InitAwake();
                        item = sourceItem.panel as ActivityLinkGameItem;
                        _cellList.Add(item);
                    }
                    item.Init(id, i, j);
                    item.transform.localPosition = new Vector2(_cellWidget * i, -_cellHeight * j);
                    cellCount += 1;
                }
            }

            for(;cellCount<_cellList.Count;cellCount++)
            {
                _cellList[cellCount].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Handler for the static confirm event raised by any cell. A cell already selected is not
        /// added twice. Once two are held, their coordinates go to Eliminate. The selection is
        /// cleared whether or not the match succeeds, and the score and time labels are refreshed.
        /// </summary>
        private void OnConfirmItem(object o)
        {
            ActivityLinkGameItem item = o as ActivityLinkGameItem;
            if(!_selectCells.Contains(item))
            {
                _selectCells.Add(item);
                item.SetState(true);
            }

            if (_selectCells.Count >= 2)
            {
                List<LinkSeekPoint> road = _gameHandler.Eliminate(
                    _selectCells[0].x, _selectCells[0].y,
                    _selectCells[1].x, _selectCells[1].y);

                // A non-null, non-empty path means the pair was removed in the handler.
                if (road != null && road.Count > 0)
                {
                    // The previous pair may still be waiting for its animation, which is about to
                    // be stopped, so it is re-initialised with card 0 right away.
                    for (int i = 0; i < _lastMissCells.Count; i++)
                    {
                        _lastMissCells[i].Init(0U, _lastMissCells[i].x, _lastMissCells[i].y);
                    }
                    _lastMissCells.Clear();
                    _lastMissCells.AddRange(_selectCells);
                    // Stopping the old animation midway would leave partial lines, so every cell's
                    // drawing is closed.
                    if (_coroutine != null)
                    {
                        Tick.StopCoroutineInvoke(_coroutine);
                        for (int i = 0; i < _cellList.Count; i++)
                        {
                            _cellList[i].CloseDraw();
                        }
                    }
                    // Puts the new pair into their play state before the path animation starts.
                    for (int i = 0; i < _selectCells.Count; i++)
                    {
                        _selectCells[i].SetPlayState();
                    }
                    _coroutine = Tick.StartCoroutineInvoke(DrawLine(road));
                }
                else
                {
                    // No path was found, so both cells are just deselected.
                    for (int i = 0; i < _selectCells.Count; i++)
                    {
                        _selectCells[i].SetState(false);
                    }
                }
                _selectCells.Clear();
                Refresh();
            }
        }

        /// <summary>
        /// Grows the path over 0.2 s, one road segment per unitTime, drawing each segment on both
        /// of its end cells. For example, with 4 road points there are 3 segments and unitTime is
        /// about 0.067 s; at time 0.1 the index is 1, so segment 1 is drawn fully and segment 2 at
        /// length 0.5. The last flag marks the path's first cell, and in the final pass also its
        /// last cell.
        /// </summary>
        private IEnumerator DrawLine(List<LinkSeekPoint> road)
        {
            // Drops the selection highlight on the matched pair before drawing.
            for(int i=0;i< _lastMissCells.Count; i++)
            {
                _lastMissCells[i].SetState(false);
            }

            float timeMax = 0.2f;
            float unitTime = timeMax / (road.Count - 1);
            float time = 0;
            while(time< timeMax)
            {
                time += Time.deltaTime;
                int index = (int)(time / unitTime);
                // Keeps road[index + 1] in range; once the last segment's slot has passed, the
                // loop only yields until timeMax is reached.
                if(index < road.Count -1)
                {
                    for(int i=1;i<=index;i++)
                    {
                        LinkSeekPoint point = road[i];
                        ActivityLinkGameItem lastItem = GetCellItem(point.lastPoint.x, point.lastPoint.y);
                        ActivityLinkGameItem item = GetCellItem(point.x, point.y);
                        lastItem.DrawLine(point.lastPoint.x, point.lastPoint.y, point.x, point.y, 1f, i == 1);
                        item.DrawLine(point.lastPoint.x, point.lastPoint.y, point.x, point.y, 1f, false);
                    }

                    LinkSeekPoint nextPoint = road[index + 1];
                    ActivityLinkGameItem nextLastItem = GetCellItem(nextPoint.lastPoint.x, nextPoint.lastPoint.y);
                    ActivityLinkGameItem nextItem = GetCellItem(nextPoint.x, nextPoint.y);
                    float len = time / unitTime - index;
                    nextLastItem.DrawLine(nextPoint.lastPoint.x, nextPoint.lastPoint.y, nextPoint.x, nextPoint.y, len, index == 0);
                    nextItem.DrawLine(nextPoint.lastPoint.x, nextPoint.lastPoint.y, nextPoint.x, nextPoint.y, len, false);
                }
                // Yielding a plain value resumes on the next frame.
                yield return 1;
            }

            // Redraws the whole path at full length, so it ends complete even if frames skipped
            // past segments.
            for (int i = 1; i < road.Count; i++)
            {
                LinkSeekPoint point = road[i];
                ActivityLinkGameItem lastItem = GetCellItem(point.lastPoint.x, point.lastPoint.y);
                ActivityLinkGameItem item = GetCellItem(point.x, point.y);
                lastItem.DrawLine(point.lastPoint.x, point.lastPoint.y, point.x, point.y, 1f, i == 1);
                item.DrawLine(point.lastPoint.x, point.lastPoint.y, point.x, point.y, 1f, i == road.Count - 1);
            }

            // The pair is cleared after PlayMiss so a later match does not reset these cells to
            // card 0.
            for (int i = 0; i < _lastMissCells.Count; i++)
            {
                _lastMissCells[i].PlayMiss();
            }
            _lastMissCells.Clear();

            // The finished path stays visible for 0.7 s before all drawing is closed.
            yield return new WaitForSeconds(0.7f);

            for(int i=0;i<_cellList.Count;i++)
            {
                _cellList[i].CloseDraw();
            }
        }

        /// <summary>
        /// Linear search over all pooled cells, inactive ones included; returns null when no cell
        /// has these coordinates.
        /// </summary>
        private ActivityLinkGameItem GetCellItem(int x,int y)
        {
            for(int i=0;i<_cellList.Count;i++)
            {
                if(_cellList[i].x == x && _cellList[i].y == y)
                {
                    return _cellList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Handler for the static cancel event; removing a cell that is not selected only resets
        /// its state.
        /// </summary>
        private void OnCancleItem(object o)
        {
            ActivityLinkGameItem item = o as ActivityLinkGameItem;
            _selectCells.Remove(item);
            item.SetState(false);
        }

        /// <summary>
        /// Remaining time is maxTime minus time, shown as a raw number.
        /// </summary>
        private void Refresh()
        {
            _gameScoreLabel.text = _gameHandler.score.ToString();
            _gameTimeLabel.text = (_gameHandler.maxTime - _gameHandler.time).ToString();
        }

        /// <summary>
        /// Reshuffles the board in the handler, rebuilds the cells from it, and updates the time
        /// labels.
        /// </summary>
        private void OnClickRefresh(GameObject go)
        {
            _gameHandler.Refresh();
            RefreshMap();
            OnTime();
        }

        /// <summary>
        /// Raised by the handler when a game ends. A rewarded game asks the server to end it; a
        /// trial shows the results group with no reward list.
        /// </summary>
        private void OnGameEnd()
        {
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
        /// Called once a second through Tick while the panel is enabled. It updates the activity
        /// time text, and the game countdown only while a game is running.
        /// </summary>
        private void OnTime()
        {
            string timeDes = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo, true);
            _timeLabel.text = timeDes;
            if(_gameHandler.isPlaying)
            {
                _gameTimeLabel.text = (_gameHandler.maxTime - _gameHandler.time).ToString();
            }
        }

        /// <summary>
        /// Shows the description and remaining plays; for example, countMax 3 and count 1 give
        /// "2/3". The award definition is taken from the first child definition.
        /// </summary>
        private void RefreshPreGroup()
        {
            ActivitySmallGameDefinition def = activityInfo.definition.childList[0] as ActivitySmallGameDefinition;
            _desLabel.text = activityInfo.definition.des;
            _remainAwardLabel.text = (_gameData.countMax- _gameData.count).ToString() + "/"+_gameData.countMax.ToString();

            // An inactive scroll view cannot lay out icons, so the award list is left as it was;
            // the labels above are already updated.
            if (!_baseScrollView.gameObject.activeInHierarchy)
            {
                return;
            }

            for (int i=0;i<def.baseAward.list.Count;i++)
            {
                AwardInfoDefinition info = def.baseAward.list[i];
                CommonIcon icon = null;
                if (i < _baseIconList.Count)
                {
                    icon = _baseIconList[i];
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(_baseGrid.gameObject);
                    _baseIconList.Add(icon);
                }
                // The drag component is added only once per icon, so reused icons are not given
                // duplicates.
                if (icon.GetComponent<UIDragScrollView>() == null)
                {
                    icon.AddComponent<UIDragScrollView>();
                }
                UIUtil.UpdateIconShow(icon, info.id, info.type, info.count, false, icon.gameObject, TipsTriggerType.Click, 2);
                icon.isTrigger = true;
            }

            List<CommonIcon> iconList = _baseIconList.GetList();
            for(int j=def.baseAward.list.Count;j<iconList.Count;j++)
            {
                if(iconList[j] != null)
                {
                    iconList[j].gameObject.SetActive(false);
                }
            }

            // When the icons are at least as wide as the view, they start at the left so scrolling
            // begins at the first one; otherwise they are centred. For example, 5 icons × 100 =
            // 500 against a 400-wide view gives TopLeft.
            if (def.baseAward.list.Count * _baseGrid.cellWidth >= _baseScrollView.GetComponent<UIPanel>().GetViewSize().x)
            {
                _baseGrid.pivot = UIWidget.Pivot.TopLeft;
                _baseScrollView.contentPivot = UIWidget.Pivot.TopLeft;
            }
            else
            {
                _baseGrid.pivot = UIWidget.Pivot.Top;
                _baseScrollView.contentPivot = UIWidget.Pivot.Top;
            }
            _baseGrid.repositionNow = true;
            _baseScrollView.ResetPosition();
        }

        /// <summary>
        /// Shows the final score and its grade text. A null or empty award list, as in a trial,
        /// hides the reward title and scroll view.
        /// </summary>
        private void RefreshEndGroup(List<ItemGetInfo> awardList)
        {
            _pointLabel.text = _gameHandler.score.ToString();
            _gradeLabel.text = HotProjectDefined.GetLinkGameDesByGrade(_gameHandler.score);

            if (awardList != null && awardList.Count>0)
            {
                _rewardTitle.gameObject.SetActive(true);
                _rewardScrollView.gameObject.SetActive(true);
                for (int i = 0; i < awardList.Count; i++)
                {
                    CommonIcon icon = null;
                    if (i < _rewardIconList.Count)
                    {
                        icon = _rewardIconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_rewardGrid.gameObject);
                        _rewardIconList.Add(icon);
                    }
                    ItemGetInfo info = awardList[i];
                    if (icon.GetComponent<UIDragScrollView>() == null)
                    {
                        icon.AddComponent<UIDragScrollView>();
                    }
                    UIUtil.UpdateIconShow(icon, info.id, info.type, info.count, false, icon.gameObject, TipsTriggerType.Click, 2);
                    icon.isTrigger = true;
                }

                List<CommonIcon> iconList = _rewardIconList.GetList();
                for (int j = awardList.Count; j < iconList.Count; j++)
                {
                    if (iconList[j] != null)
                    {
                        iconList[j].gameObject.SetActive(false);
                    }
                }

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
        /// Builds one help entry per card in linkGameCard, reusing pooled items by index and
        /// creating new ones through HotfixItem the same way as board cells.
        /// </summary>
        private void RefreshMessageGroup()
        {
            _messageDesLabel.text = HotProjectDefined.linkGameDes;

            for(int i=0;i<HotProjectDefined.linkGameCard.Length;i++)
            {
                ActivityLinkGameMessageItem item = null;
                if (i < _messageItemList.Count)
                {
                    item = _messageItemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(_messageGrid.gameObject, _messagePrefab);
                    HotfixItem sourceItem = go.GetComponent<HotfixItem>();
                    if (sourceItem == null)
                    {
                        sourceItem = go.AddComponent<HotfixItem>();
                    }
                    sourceItem.hotfixName = "ActivityLinkGameMessageItem";
                    sourceItem.InitAwake();
                    item = sourceItem.panel as ActivityLinkGameMessageItem;
                    _messageItemList.Add(item);
                }
                item.Init(HotProjectDefined.linkGameCard[i]);
            }

            _messageGrid.repositionNow = true;
            _messageScollView.ResetPosition();
        }

        /// <summary>
        /// Only works when no game is running and none is marked started. After the confirmation
        /// alert the board starts directly, with no join request.
        /// </summary>
        private void OnClickTryGame(GameObject go)
        {
            if (!_gameHandler.isPlaying&&!_gameData.isStartGame)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("本次为试玩,将无法获取奖励,是否进行游戏?"), (o) => { StartGame(); },null,null,null,null);
            }
        }

        /// <summary>
        /// A rewarded start sends a join request with step 1 while plays remain; the board is built
        /// only when OnJoinActivityEvent receives param 1.
        /// </summary>
        private void OnClickStartGame(GameObject go)
        {
            if (!_gameHandler.isPlaying&&!_gameData.isStartGame)
            {
                if (_gameData.count < _gameData.countMax)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, 1);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("次数已耗尽!"));
                }
            }
        }

        /// <summary>
        /// Clears leftover selections from any previous game before the handler starts, so stale
        /// cells are not compared.
        /// </summary>
        private void StartGame()
        {
            ShowGroup(STARTID);
            _selectCells.Clear();
            _lastMissCells.Clear();
            _gameHandler.Start();
            RefreshMap();
            Refresh();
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

        /// <summary>
        /// Shows exactly one group. It also stops any running path animation so lines do not keep
        /// drawing on a hidden board.
        /// </summary>
        private void ShowGroup(int index)
        {
            _preGameGroup.SetActive(index == 0);
            _gameGroup.SetActive(index == 1);
            _endGameGroup.SetActive(index == 2);
            _messageGroup.SetActive(index == 3);
            if(_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
        }

        /// <summary>
        /// Snapshots count into laseCount and sends step 2 with the score. The step-2 callback then
        /// reads PropertyManager.GetAllList for the reward icons, after the OpenGet call made here.
        /// </summary>
        private void ReqEndGame()
        {
            PropertyManager.OpenGet();
            int pos = 0;
            ActivitySmallGameData data = HotfixActivityManager.activitySmallGameHandler.GetSmallGameData(activityInfo.id);
            if(data != null)
            {
                data.laseCount = data.count;
            }
			ActivityManager.ReqJoinActivity(activityInfo.id, (uint)pos, 2, _gameHandler.score);
        }

        /// <summary>
        /// Ignores other activities and calls that arrive before Init has loaded _gameData.
        /// </summary>
        private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
        {
            if (_gameData != null && activityId == activityInfo.id)
            {
                if (param != null && param.Value == 1)
                {
                    StartGame();
                }
                else if (param != null && param.Value == 2)
                {
                    ShowGroup(ENDID);
                    RefreshEndGroup(PropertyManager.GetAllList());
                }
            }
        }

        /// <summary>
        /// A server push for this activity refreshes the pre-start counts only while that group is
        /// visible.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (id == activityInfo.id)
            {
                if (_preGameGroup.activeInHierarchy)
                {
                    RefreshPreGroup();
                }
            }
        }

        /// <summary>
        /// Same visibility rule as OnServicePushActivityChange, applied after the activity list is
        /// fetched.
        /// </summary>
        private void OnGetActivityListInfo()
        {
            if(_preGameGroup.activeInHierarchy)
            {
                RefreshPreGroup();
            }
        }

        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Mirrors every subscription in OnEnable. The static cell events are shared by all cells,
        /// so a disabled panel must not keep its handlers. Any running animation is stopped and
        /// cleared, and both icon pools are released.
        /// </summary>
        public override void OnDisable()
        {
            _gameHandler.OnEndGame -= OnGameEnd;
            ActivityLinkGameItem.OnConfirmEvent -= OnConfirmItem;
            ActivityLinkGameItem.OnCancleEvent -= OnCancleItem;
            UIEventListener.Get(_gameRefreshBtn).onClick -= OnClickRefresh;
            Tick.RemoveSecondsInvoke(OnTime);
            UIEventListener.Get(_preStartBtn).onClick -= OnClickStartGame;
            UIEventListener.Get(_preTryButton).onClick -= OnClickTryGame;
            UIEventListener.Get(_helpBtn).onClick -= OnClickMessageOpen;
            UIEventListener.Get(_endGameBackBtn).onClick -= OnClickEndBack;
            UIEventListener.Get(_messageBackBtn).onClick -= OnClickMessageBack;
            UIEventListener.Get(_rankBtn).onClick -= OnClickRank;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetRankInfo -= OnGetRankInfo;
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _rewardIconList.OnDisable();
            _baseIconList.OnDisable();
        }

        /// <summary>
        /// Subscriptions live only while the panel is enabled and must match OnDisable one for one.
        /// </summary>
        public override void OnEnable()
        {
            _gameHandler.OnEndGame += OnGameEnd;
            ActivityLinkGameItem.OnConfirmEvent += OnConfirmItem;
            ActivityLinkGameItem.OnCancleEvent += OnCancleItem;
            UIEventListener.Get(_gameRefreshBtn).onClick += OnClickRefresh;
            Tick.AddSecondsInvoke(OnTime);
            UIEventListener.Get(_preStartBtn).onClick += OnClickStartGame;
            UIEventListener.Get(_preTryButton).onClick += OnClickTryGame;
            UIEventListener.Get(_helpBtn).onClick += OnClickMessageOpen;
            UIEventListener.Get(_endGameBackBtn).onClick += OnClickEndBack;
            UIEventListener.Get(_messageBackBtn).onClick += OnClickMessageBack;
            UIEventListener.Get(_rankBtn).onClick += OnClickRank;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnGetRankInfo += OnGetRankInfo;
        }

        /// <summary>
        /// Asks for rank data; the panel opens from OnGetRankInfo once the data arrives.
        /// </summary>
        private void OnClickRank(GameObject go)
        {
            ActivityManager.ReqRankInfo(activityInfo.id, 1, null, null, true);
        }

        /// <summary>
        /// Opens the rank module with the list at index 0 and the activity name, or shows a tip
        /// when no list is cached.
        /// </summary>
        private void OnGetRankInfo(uint activityId,uint? gid)
        {
            if(activityId == activityInfo.id)
            {
                RankInfoList<RankInfo> rankList = ActivityManager.GetRank(activityId, 0);
                if (rankList != null)
                {
                    UIManager.ShowModule(Enums.HotfixUIModuleName.ActivitySmallGameRankPanel, new object[] { rankList, activityInfo.definition.name });
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("暂无排行信息"));
                }
            }
        }

        //初始化Panel
        public override void Start()
        {
           
        }

        #endregion
        #endregion
    }
}
