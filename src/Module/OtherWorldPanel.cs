/*
 * Drives the multi-player map screen: it loads room and map data from OtherWorldManager (with
 * retries), builds a grid of walkable cells for path finding, and lets the player move, fight,
 * place shared markers and zoom and pan a large map mirrored by a minimap. Init and OnInitBack
 * both end in InitInfo, which builds the Maze2 grid and the two OtherWorldMap views, and every
 * server push updates that grid before RefreshNextMove and RefreshRed recompute reachability and
 * hints. A clicked map item goes through OnClickBack, TryMove and FindPath to a ReqMove request.
 * The resulting OnMove then opens the fight panel stored in _back, whose OnFightBack sends the
 * fight request. OnEnable and OnDisable add and remove every event handler as a matched pair.
 */
using System;
using System.Collections.Generic;
using Maze;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// Hotfix UI panel whose lifecycle overrides (Awake, Init, OnEnable, OnDisable, OnClose,
    /// OnDestory) are called by the hotfix UI framework; Awake must run first because every other
    /// member reads the widgets it finds.
    /// </summary>
    public class OtherWorldPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        /// <summary>
        /// Number of OtherWorldManager.Init requests sent since the last Init; OnInitBack gives up
        /// and closes the panel once it exceeds 4 while data is still missing.
        /// </summary>
        private int _reqTimes;
        private GameObject _helpButton;
        private GameObject _getButton;
        private GameObject _shopButton;
        private UILabel _timeLabel;
        private UILabel _speedLabel;
        private UILabel _numLabel;
        private UILabel _allLabel;
        private UILabel _ordinaryLabel;
        private UILabel _box_EliteLabel;
        private UILabel _pagodaLabel;
        private UILabel _timesLabel;
        private UIPanel _topPanel;
        private GameObject _topShow;
        private UIPanel _loadingPanel;
        /// <summary>
        /// Zoom slider; its value (0 to 1) is turned into a map scale of 0.5 to 1.5 in
        /// OnAdjustDragChange.
        /// </summary>
        private UISlider _adjust;
        private UILabel _redLabel;
        private Transform _mapGroup;
        private Transform _smallMapGroup;
        private OtherWorldMap _smallMap;
        private OtherWorldMap _map;
        /// <summary>
        /// Viewport frame on the minimap that shows which part of the main map is visible; it is
        /// moved while the main map is dragged.
        /// </summary>
        private Transform _look;
        private UIWidget _lookSp;
        /// <summary>
        /// Original local scale, width and height of the viewport sprite, kept so
        /// OnAdjustDragChange can rescale from the unzoomed size rather than compounding.
        /// </summary>
        private Vector3 _lookSpSzie;
        private int _lookSpW;
        private int _lookSpH;
        /// <summary>
        /// Grid used for path finding and reachability; cells set to 1 (the value assigned to
        /// canmove) are won positions, pagodas, bosses and starts, and pushes add more.
        /// </summary>
        private Maze.Maze2 _pathFinder;
        private Dalnoro.Defined.OtherWorldDefinition _def;
        private Dalnoro.Defined.OtherWorldMapDefinition _mapDef;
        private Dalnoro.Defined.OtherWorldDifficultyDefinition _diffDef;
        /// <summary>
        /// Fight context for the position whose panel should open next; null means a move must not
        /// open a panel when it completes.
        /// </summary>
        private OtherWorldBack _back;
        private OtherWorldChat _chat;
        private UILabel _chatLabel;
        private Dalnoro.Mount.ToggleButton _addButton;
        /// <summary>
        /// True while the player is in marker-placing mode, where map clicks place a shared marker
        /// instead of moving.
        /// </summary>
        private bool _isAdd;
        private Dalnoro.Mount.ToggleButton _tipsToggle;
        private GameObject _mapMask;
        /// <summary>
        /// Resting local position of the minimap background sprite; RefreshMapS adds the scaled
        /// main-map offset to it.
        /// </summary>
        private Vector3 _mapSInitial;
        private Transform _mapSprite;
        /// <summary>
        /// Ratio between how far the main map content can scroll and how far the minimap background
        /// sprite can move; 0 means not yet computed.
        /// </summary>
        private float _mapR;
        private Vector2 _mapSSize;
        private UIScrollView _sv;
        /// <summary>
        /// Last seen pagodaOver value, so OnStepUpdateOonfirm refreshes fight markers only on the
        /// change to true.
        /// </summary>
        private bool _pagodaOver;
        /// <summary>
        /// Remaining steps of the move just requested, without the start cell; OnMove uses a
        /// non-null value to know a click-initiated move finished.
        /// </summary>
        private List<Point> _path;
        /// <summary>
        /// Set while the minimap still needs a position refresh; FrameLateInvoke clears it one
        /// frame after dragging stops.
        /// </summary>
        private bool _isLateInvoke;

        public override void Awake()
        {
            // The panel must not close when the mask behind it is clicked.
            maskClickClose = false;

            _mapGroup = transform.Find("MapGroup");
            _sv = _mapGroup.GetComponent<UIScrollView>();
            _smallMapGroup = transform.Find("SmallMapGroup");

            // The main map and the minimap share the OtherWorldMap type; the last argument selects
            // minimap mode and the numeric arguments are layout values passed through as they
            // stand.
            _map = new OtherWorldMap(_mapGroup, 168, 168, 164, -86, false);
            _smallMap = new OtherWorldMap(_smallMapGroup, 132, 110, 100, -100, true);

            _topPanel = transform.Find("TopPanel").GetComponent<UIPanel>();
            // Distinct addOrder values 7 (top bar), 8 (chat) and 9 (loading) are given to the
            // three sub-panels so their draw order stays fixed relative to each other.
            _topPanel.addOrder = 7;
            _topShow = _topPanel.transform.Find("TopShow").gameObject;
            _adjust = _topPanel.transform.Find("Adjust").GetComponent<UISlider>();
            _redLabel = _topShow.transform.Find("RedLabel").GetComponent<UILabel>();
            _chatLabel = _topShow.transform.Find("ChatLabel").GetComponent<UILabel>();
            _tipsToggle = _topShow.transform.Find("TipsToggle").GetComponent<Dalnoro.Mount.ToggleButton>();
            _addButton = _topPanel.transform.Find("AddButton").GetComponent<Dalnoro.Mount.ToggleButton>();

            _look = _smallMapGroup.Find("Scale/Look");
            _lookSp = _look.Find("Sp").GetComponent<UIWidget>();
            // Cache the unzoomed look sprite size before any zoom is applied; OnAdjustDragChange
            // divides and multiplies from these values.
            _lookSpSzie = _lookSp.transform.localScale;
            _lookSpW = _lookSp.width;
            _lookSpH = _lookSp.height;

            _loadingPanel = transform.Find("LoadingPanel").GetComponent<UIPanel>();
            _loadingPanel.addOrder = 9;
            _helpButton = transform.Find("Title/HelpButton").gameObject;
            _getButton = transform.Find("GetButton").gameObject;
            _shopButton = transform.Find("ShopButton").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _speedLabel = transform.Find("SpeedLabel").GetComponent<UILabel>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _allLabel = transform.Find("AllLabel").GetComponent<UILabel>();
            _ordinaryLabel = transform.Find("OrdinaryLabel").GetComponent<UILabel>();
            _box_EliteLabel = transform.Find("Box_EliteLabel").GetComponent<UILabel>();
            _pagodaLabel = transform.Find("PagodaLabel").GetComponent<UILabel>();
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();

            // The chat window is its own hotfix panel created on the ChatPanel child; it stays
            // hidden until the chat label is clicked.
            HotfixItem chatItem = transform.Find("ChatPanel").AddComponent<HotfixItem>();
            chatItem.InitWithHotfixName(typeof(OtherWorldChat).Name);
            _chat = chatItem.panel as OtherWorldChat;
            _chat.transform.GetComponent<UIPanel>().addOrder = 8;
            _chat.gameObject.SetActive(false);

            _mapMask = transform.Find("Map/MapMask").gameObject;
            _mapSprite = transform.Find("Map/MapSprite");
            // The minimap background starts 30 units past the top-left corner of the Map panel
            // view; for a 200 by 150 view that is (-130, 105).
            _mapSSize = transform.Find("Map").GetComponent<UIPanel>().GetViewSize();
            _mapSInitial = new Vector3(-_mapSSize.x / 2 - 30f, _mapSSize.y / 2 + 30f, 0f);
            _mapSprite.localPosition = _mapSInitial;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
             // Resetting _mapR makes InitInfo recompute the scroll ratio for this opening.
             _mapR = 0;
            // Slider 0.5 maps to a map scale of 0.5 + 0.5 = 1.0 in OnAdjustDragChange.
            _adjust.value = 0.5F;
            _chatLabel.text = string.Empty;
            _tipsToggle.selected = App.HotfixPlayerPrefsUtil.isOtherWorldTips;
            _isAdd = false;
            // Leaves marker-placing mode and reapplies the saved tip visibility to both maps.
            RefreshTipsAdd();

            _reqTimes = 0;
            // When the event did not start the panel hides itself right away and nothing else is
            // initialized.
            if (App.OtherWorld.OtherWorldManager.isNotStart)
            {
                App.UI.UIManager.HideModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldPanel, true);
                App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("报名人数不足,无法开启"), 1f);
                return;
            }
            _loadingPanel.gameObject.SetActive(false);
            // With cached info, the map is built immediately only if both the room info and the
            // box data are present; otherwise the loading panel is shown and a fresh request is
            // made, whose answer arrives in OnInitBack.
            if (App.OtherWorld.OtherWorldManager.isGetInfo)
            {
                if (App.OtherWorld.OtherWorldManager.roomInfo == null || App.OtherWorld.OtherWorldManager.boxDataEnough == false)
                {
                    _loadingPanel.gameObject.SetActive(true);
                    App.OtherWorld.OtherWorldManager.Init();
                    _reqTimes++;
                }
                else
                {
                    InitInfo();
                    // Passing null runs the pending automatic pagoda mop-up notice, if any, now
                    // that the map is shown.
                    OnAdventureResultClose(null);
                }
            }
            else
            {
                // First visit: request the data without showing the loading panel; OnInitBack
                // shows it only if the reply is incomplete.
                App.OtherWorld.OtherWorldManager.Init();
                _reqTimes++;
            }
        }
        /// <summary>
        /// Decides whether bosses and pagodas are reachable and which unfinished positions may be
        /// fought, using the grid built in InitInfo; the isCanMove flags it sets are only ever
        /// raised to true here, never cleared.
        /// </summary>
        private void RefreshNextMove()
        {
            List<Dalnoro.Defined.OtherWorldMapPosDefinition> _bossList = _mapDef.data.bossList;
            List<Dalnoro.Defined.OtherWorldMapPosDefinition> _pagodaList = _mapDef.data.pagodaList;

            // Coordinates of every boss and pagoda cell, passed to EarlyInspection for the boss
            // and pagoda checks below.
            List<Point> vectorList = new List<Point>();
            foreach (var item in _bossList)
            {
                vectorList.Add(new Point(item.boxPos[0], item.boxPos[1]));
            }
            foreach (var item in _pagodaList)
            {
                vectorList.Add(new Point(item.boxPos[0], item.boxPos[1]));
            }

            // Bosses are rechecked only while they are still locked and no boss damage has been
            // dealt; any damage counts as unlocked.
            if (App.OtherWorld.OtherWorldManager.isCanMoveBoss == false && App.OtherWorld.OtherWorldManager.allBossHurt <= 0)
            {
                foreach (var item in _bossList)
                {
                    // One boss cell passing EarlyInspection is enough to unlock all bosses.
                    if (_pathFinder.EarlyInspection(item.boxPos[0], item.boxPos[1], false, vectorList))
                    {
                        App.OtherWorld.OtherWorldManager.isCanMoveBoss = true;
                        break;
                    }
                }
            }
            else
            {
                App.OtherWorld.OtherWorldManager.isCanMoveBoss = true;
            }

            // Same rule for pagodas: recheck only while locked and no pagoda floor has been
            // reached (pagodaId 0 or less).
            if (App.OtherWorld.OtherWorldManager.isCanMovePagoda == false && App.OtherWorld.OtherWorldManager.pagodaId <= 0)
            {
                foreach (var item in _pagodaList)
                {
                    if (_pathFinder.EarlyInspection(item.boxPos[0], item.boxPos[1], false, vectorList))
                    {
                        App.OtherWorld.OtherWorldManager.isCanMovePagoda = true;
                        break;
                    }
                }
            }
            else
            {
                App.OtherWorld.OtherWorldManager.isCanMovePagoda = true;
            }

            // If exactly one of the two is unlocked and some boss sits orthogonally next to some
            // pagoda, both are unlocked; for example a boss at (3,5) and a pagoda at (3,6) share x
            // and differ by 1 in y.
            if (App.OtherWorld.OtherWorldManager.isCanMoveBoss != App.OtherWorld.OtherWorldManager.isCanMovePagoda)
            {
                for (int i = 0; i < _bossList.Count; i++)
                {
                    var boss = _bossList[i];
                    for (int j = 0; j < _pagodaList.Count; j++)
                    {
                        var pagoda = _pagodaList[j];
                        if (boss.boxPos[0] == pagoda.boxPos[0])
                        {
                            if (Math.Abs(boss.boxPos[1] - pagoda.boxPos[1]) == 1)
                            {
                                App.OtherWorld.OtherWorldManager.isCanMoveBoss = true;
                                App.OtherWorld.OtherWorldManager.isCanMovePagoda = true;
                                // This break leaves only the pagoda loop; the check below then
                                // ends the boss loop once the flags match.
                                break;
                            }
                        }
                        else if (boss.boxPos[1] == pagoda.boxPos[1])
                        {
                            if (Math.Abs(boss.boxPos[0] - pagoda.boxPos[0]) == 1)
                            {
                                App.OtherWorld.OtherWorldManager.isCanMoveBoss = true;
                                App.OtherWorld.OtherWorldManager.isCanMovePagoda = true;
                                break;
                            }
                        }
                    }

                    if (App.OtherWorld.OtherWorldManager.isCanMoveBoss == App.OtherWorld.OtherWorldManager.isCanMovePagoda)
                    {
                        break;
                    }
                }
            }

            //这里判断boss是否能移动
            if (App.OtherWorld.OtherWorldManager.isCanMoveBoss == false)
            {
                foreach (var item in _bossList)
                {
                    int x = item.boxPos[0];
                    int y = item.boxPos[1];
                    if (_pathFinder.MazeArray.Length > x && _pathFinder.MazeArray[x].Length > y)
                    {
                        _pathFinder.MazeArray[x][y] = (int)0;
                    }
                }
            }

            if (App.OtherWorld.OtherWorldManager.isCanMovePagoda == false)
            {
                //这里判断塔是否能移动
                foreach (var item in _pagodaList)
                {
                    int x = item.boxPos[0];
                    int y = item.boxPos[1];
                    if (_pathFinder.MazeArray.Length > x && _pathFinder.MazeArray[x].Length > y)
                    {
                        _pathFinder.MazeArray[x][y] = (int)0;
                    }
                }
            }

            // Each position that is neither won nor already fightable is marked fightable once
            // EarlyInspection accepts its cell; this mutates the shared info objects in posDict.
            foreach (var item in App.OtherWorld.OtherWorldManager.posDict)
            {
                var info = item.Value;
                if (info.isWin == false && info.isFight == false)
                {
                    if (_pathFinder.EarlyInspection(info.posDef.boxPos[0], info.posDef.boxPos[1], false))
                    {
                        info.isFight = true;
                    }
                }
            }

            // Boss and pagoda cells are always restored to 1, whether or not they were cleared
            // above, so the grid matches InitInfo again.
            foreach (var item in _bossList)
            {
                int x = item.boxPos[0];
                int y = item.boxPos[1];
                if (_pathFinder.MazeArray.Length > x && _pathFinder.MazeArray[x].Length > y)
                {
                    _pathFinder.MazeArray[x][y] = (int)1;
                }
            }
            foreach (var item in _pagodaList)
            {
                int x = item.boxPos[0];
                int y = item.boxPos[1];
                if (_pathFinder.MazeArray.Length > x && _pathFinder.MazeArray[x].Length > y)
                {
                    _pathFinder.MazeArray[x][y] = (int)1;
                }
            }
        }

        /// <summary>
        /// Shows the hint line for what the player can still do: action hints need fight time,
        /// remaining actions and a non-empty lockList; boss hints need remaining boss attempts and
        /// an unlocked or already damaged boss. Callers run RefreshNextMove first because
        /// isCanMoveBoss is read here.
        /// </summary>
        private void RefreshRed()
        {
            bool canAct = false;
            bool canFightBoss = false;
            if (Dalnoro.App.OtherWorld.OtherWorldManager.IsFightTime())
            {
                if (App.OtherWorld.OtherWorldManager.actionLeftTimes > 0 && App.OtherWorld.OtherWorldManager.lockList.Count > 0)
                {
                    canAct = true;
                }
                if (App.OtherWorld.OtherWorldManager.bossLeftTimes > 0)
                {
                    if (App.OtherWorld.OtherWorldManager.isCanMoveBoss || App.OtherWorld.OtherWorldManager.allBossHurt > 0)
                    {
                        canFightBoss = true;
                    }
                }
            }

            if (canFightBoss && canAct)
            {
                _redLabel.text = Dalnoro.Defined.LangDefined.GetText("提示:有可用的行动次数、boss挑战次数");
                _redLabel.gameObject.SetActive(true);
            }
            else if (canFightBoss)
            {
                _redLabel.text = Dalnoro.Defined.LangDefined.GetText("提示:有可用的boss挑战次数");
                _redLabel.gameObject.SetActive(true);
            }
            else if (canAct)
            {
                _redLabel.text = Dalnoro.Defined.LangDefined.GetText("提示:有可用的行动次数");
                _redLabel.gameObject.SetActive(true);
            }
            else
            {
                _redLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the whole map view from the manager's current data; it can run more than once per
        /// opening (OnInitBack may call it on partial data and again when the data is complete), so
        /// it removes its tick callbacks before adding them.
        /// </summary>
        private void InitInfo()
        {
            // Only the newest OTHERWORLD chat message is shown on the label.
            List<Dalnoro.App.Chat.ChatInfo> chatlist = App.Chat.ChatManager.GetChatList(Dalnoro.Enums.ChatType.OTHERWORLD);
            if (chatlist != null && chatlist.Count > 0)
            {
                OnChatInfoAdd(chatlist[chatlist.Count - 1]);
            }

            App.OtherWorld.OtherWorldManager.isPalying = true;
            _def = App.OtherWorld.OtherWorldManager.GetNowDef();
            // Without a current definition nothing below runs, so the path finder and maps stay
            // unbuilt.
            if (_def == null)
                return;
            _mapDef = Dalnoro.Defined.OtherWorldDefined.GetInstance().GetMapById(_def.mapId);
            _diffDef = Dalnoro.Defined.OtherWorldDefined.GetInstance().GetDifficultyDef(App.OtherWorld.OtherWorldManager.difficultyId);

            // Grid of xCount columns by yCount rows, all 0 at first; cells outside these bounds
            // are skipped by the checks below.
            int[][] mazeArr = new int[_mapDef.xCount][];
            for (int i = 0; i < _mapDef.xCount; i++)
            {
                mazeArr[i] = new int[_mapDef.yCount];
            }

            foreach (var item in App.OtherWorld.OtherWorldManager.posDict)
            {
                if (item.Value.isWin)
                {
                    int x = item.Value.posDef.boxPos[0];
                    int y = item.Value.posDef.boxPos[1];
                    if (mazeArr.Length > x && mazeArr[x].Length > y)
                    {
                        mazeArr[x][y] = (int)1;
                    }
                }
            }

            foreach (var item in _mapDef.data.pagodaList)
            {
                int x = item.boxPos[0];
                int y = item.boxPos[1];
                if (mazeArr.Length > x && mazeArr[x].Length > y)
                {
                    mazeArr[x][y] = (int)1;
                }
            }

            foreach (var item in _mapDef.data.bossList)
            {
                int x = item.boxPos[0];
                int y = item.boxPos[1];
                if (mazeArr.Length > x && mazeArr[x].Length > y)
                {
                    mazeArr[x][y] = (int)1;
                }
            }

            foreach (var item in _mapDef.data.startList)
            {
                int x = item.boxPos[0];
                int y = item.boxPos[1];
                if (mazeArr.Length > x && mazeArr[x].Length > y)
                {
                    mazeArr[x][y] = (int)1;
                }
            }

            // Cells holding 1 now are won positions, pagodas, bosses and start points, and canmove
            // is set to the same value 1.
            _pathFinder = new Maze.Maze2(mazeArr);
            _pathFinder.canmove = 1;
            _pathFinder.isEarlyInspection = true;
            // Reachability must be computed before the maps are drawn and before RefreshRed reads
            // the boss flag.
            RefreshNextMove();

            // The minimap starts from box 0 while the main map starts from the player's current
            // box.
            _smallMap.Init(_mapDef, 0);//小地图从第一个服务器返回的点开始
            _map.Init(_mapDef, App.OtherWorld.OtherWorldManager.currBoxId);
            _map.ShowTips(_tipsToggle.selected);
            _smallMap.ShowTips(_tipsToggle.selected);
            _map.scale.localPosition = Vector3.one;

            RefreshUI();
            RefreshTime();
            Qingame.Utils.Tick.RemoveSecondsInvoke(RefreshTime);
            Qingame.Utils.Tick.AddSecondsInvoke(RefreshTime);
            TryUpdate(true);
            RefreshRed();
            _pagodaOver = App.OtherWorld.OtherWorldManager.pagodaOver;

            // Scroll ratio: main content size minus main view size, divided by minimap sprite size
            // minus minimap view size minus 100; the larger axis wins. Example: content height
            // 2000, view 700, sprite height 600, minimap view 300 gives 1300 / 200 = 6.5.
            if (_mapR == 0)
            {
                UIWidget _mapSWidget = _mapSprite.GetComponent<UIWidget>();
                Vector2 mapSSize = _map.tf.GetComponent<UIPanel>().GetViewSize();

                float heightRatio = (float)(_map.container.height - mapSSize.y) / (_mapSWidget.height - _mapSSize.y - 100);
                float widthRatio = (float)(_map.container.width - mapSSize.x) / (_mapSWidget.width - _mapSSize.x - 100);
                _mapR = Math.Max(heightRatio, widthRatio);
            }
            // Applies the current slider zoom to the freshly built map and resizes the minimap
            // viewport frame.
            OnAdjustDragChange();

            // Forces one minimap sprite refresh in the next late frame even if no drag happens.
            _isLateInvoke = true;
            Qingame.Utils.Tick.RemoveFrameInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.AddFrameLateInvoke(FrameLateInvoke);
        }

        /// <summary>
        /// 服务器调整时的弹窗
        /// </summary>
        /// <param name="flag">是否主动操作弹出来的</param>
        public void TryUpdate(bool flag)
        {
            if (App.OtherWorld.OtherWorldManager.isUpdate)
            {
                // During a full update, a box reward or a pagoda mop-up both open the first award
                // panel; otherwise the second one opens.
                if (App.OtherWorld.OtherWorldManager.IsHaveGetBox())
                {
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldAwardPanel);
                }
                else if (App.OtherWorld.OtherWorldManager.IsPagodaMopuped())
                {
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldAwardPanel);
                }
                else
                {
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldAwardPanel2);
                }
            }
            else if (App.OtherWorld.OtherWorldManager.isStepUpdate)
            {
                // A step update with nothing to collect is confirmed straight to the server
                // without opening a panel.
                if (App.OtherWorld.OtherWorldManager.IsHaveGetBox() || App.OtherWorld.OtherWorldManager.IsPagodaMopuped())
                {
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldStepPanel);
                }
                else
                {
                    App.OtherWorld.OtherWorldManager.ReqStepUpdate(null);
                }
            }
            else if (App.OtherWorld.OtherWorldManager.currCoinYield != App.OtherWorld.OtherWorldManager.coinYield || App.OtherWorld.OtherWorldManager.IsHaveGetBox()
                 || App.OtherWorld.OtherWorldManager.IsPagodaMopuped())
            {
                App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldStepPanel);
            }
            else if (flag)
            {
                App.OtherWorld.OtherWorldManager.ReqStepUpdate(null);
            }
        }

        /// <summary>
        /// Refreshes the counters from the manager. The bonus uses actionTimes capped at
        /// otherWorldActionTimes: with 12 actions, a cap of 10 and a percentage of 0.05, b is 0.5,
        /// so a coin yield of 200 shows 300 in total and "+50%".
        /// </summary>
        private void RefreshUI()
        {
            _timesLabel.text = App.OtherWorld.OtherWorldManager.actionLeftTimes.ToString();
            _speedLabel.text = App.OtherWorld.OtherWorldManager.coinYield.ToString();

            uint cappedTimes = App.OtherWorld.OtherWorldManager.actionTimes;
            if (cappedTimes > Dalnoro.Hotfix.HotProjectDefined.otherWorldActionTimes)
            {
                cappedTimes = Dalnoro.Hotfix.HotProjectDefined.otherWorldActionTimes;
            }
            float b = cappedTimes * Dalnoro.Hotfix.HotProjectDefined.otherWorldactionPointsPercentage;
            _allLabel.text = (App.OtherWorld.OtherWorldManager.coinYield * (1 + b)).ToString("0");
            _numLabel.text = string.Format("+{0}%", (b * 100).ToString("0.#"));
            _pagodaLabel.text = string.Format(Dalnoro.Defined.LangDefined.GetText("第{0}层"), App.OtherWorld.OtherWorldManager.pagodaId);

            // Elite and box wins are counted together and shown against the combined size of both
            // dictionaries.
            int ordinaryWins = 0;
            int eliteAndBoxWins = 0;
            foreach (var item in App.OtherWorld.OtherWorldManager.ordinaryDict)
            {
                if (item.Value.isWin)
                    ordinaryWins++;
            }
            foreach (var item in App.OtherWorld.OtherWorldManager.eliteDict)
            {
                if (item.Value.isWin)
                    eliteAndBoxWins++;
            }
            foreach (var item in App.OtherWorld.OtherWorldManager.boxDict)
            {
                if (item.Value.isWin)
                    eliteAndBoxWins++;
            }
            _ordinaryLabel.text = string.Format("{0}/{1}", ordinaryWins, App.OtherWorld.OtherWorldManager.ordinaryDict.Count);
            _box_EliteLabel.text = string.Format("{0}/{1}", eliteAndBoxWins, App.OtherWorld.OtherWorldManager.eliteDict.Count + App.OtherWorld.OtherWorldManager.boxDict.Count);
        }

        /// <summary>
        /// Shows time left until the fight end; runs once a second through the tick registered in
        /// InitInfo and does nothing until _def is set.
        /// </summary>
        private void RefreshTime()
        {
            if (_def != null)
            {
                long totalSeconds = (long)(_def.fightEndTime - App.TimeDate.TimeManager.GetServerLocalDateTime()).TotalSeconds;

                // At a day or more the days are split off: 90061 seconds shows 1 day plus a
                // formatted 3661 seconds.
                if (totalSeconds >= 86400)
                {
                    long day = totalSeconds / 86400;
                    long time = totalSeconds % 86400;
                    _timeLabel.text = string.Format(Dalnoro.Defined.LangDefined.GetText("剩余时间:{0}天{1}"), day, App.TimeDate.TimeUtil.Format((uint)time, true, true));
                }
                else
                {
                    // Negative remainders are clamped to 0 so the uint cast shows zero instead of
                    // wrapping around.
                    if (totalSeconds < 0)
                    {
                        totalSeconds = 0;
                    }
                    _timeLabel.text = string.Format(Dalnoro.Defined.LangDefined.GetText("剩余时间:{0}"), App.TimeDate.TimeUtil.Format((uint)totalSeconds, true, true));
                }
            }
        }

        /// <summary>
        /// Click handler for map items, set as _map.OnClickBack in OnEnable; it either places a
        /// marker (in marker mode) or starts a move.
        /// </summary>
        private void OnClickBack(OtherWorldMapItem item)
        {
            if (App.OtherWorld.OtherWorldManager.IsFightTime() == false)
            {
                App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("参与时间已结束"), 1f);
                return;
            }

            // On Windows player and editor the clicked box id is also shown as a float tip.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("测试数据:") + item.def.boxId.ToString(), 1f);
            }

            // Clicks are refused while the role is still animating along a path.
            if (_map.isTween)
            {
                App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("角色移动中请稍后操作"), 1f);
                return;
            }

            // Marker placement is rejected if any user's marker already has the clicked type and
            // that type is 1, 5 or 6, or if any marker is already on this box; isMine is only
            // reached for markers that pass both checks.
            if (_isAdd && App.OtherWorld.OtherWorldManager.roomInfo != null)
            {
                bool isMine = false;
                foreach (var user in App.OtherWorld.OtherWorldManager.roomInfo.dict)
                {
                    if (user.Value.tagDef != null)
                    {
                        if (user.Value.tagDef.type == item.def.type
                            && (user.Value.tagDef.type == 1 || user.Value.tagDef.type == 5 || user.Value.tagDef.type == 6))
                        {
                            App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("此位置已有标记点"), 1f);
                            return;
                        }
                        else if (user.Value.tagDef.boxId == item.def.boxId)
                        {
                            App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("此位置已有标记点"), 1f);
                            return;
                        }

                        if (user.Key == App.User.UserManager.roleId)
                        {
                            isMine = true;
                        }
                    }
                }

                string txt = string.Empty;
                if (isMine)
                {
                    txt = Dalnoro.Defined.LangDefined.GetText("已经在别处标记,是否刷新到此处");
                }
                else
                {
                    txt = Dalnoro.Defined.LangDefined.GetText("是否在此次放置标记点");
                }
                // The request is sent only after the user confirms; OnSetTips then leaves marker
                // mode.
                Dalnoro.App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", txt, (arg) =>
                {
                    App.OtherWorld.OtherWorldManager.ReqSetTips(item.def.boxId);
                }, null);
            }
            else
            {
                // If the yield changed or a box reward is waiting, a step update is confirmed
                // first and the move continues in its callback.
                if (App.OtherWorld.OtherWorldManager.currCoinYield != App.OtherWorld.OtherWorldManager.coinYield || App.OtherWorld.OtherWorldManager.IsHaveGetBox())
                {
                    App.OtherWorld.OtherWorldManager.ReqStepUpdate(()=> { TryMove(item); });
                }
                else
                {
                    TryMove(item);
                }
            }
        }

        /// <summary>
        /// Turns a click into either a fight panel or a move request. For a move, the target cell
        /// itself is usually left out so the role stops next to it and the panel opens from OnMove
        /// once the move arrives.
        /// </summary>
        private void TryMove(OtherWorldMapItem item)
        {
            if (_map.currItem == null)
                return;
            // Clicking the role's own cell opens the panel for type 5 (unless pagodaOver) or type
            // 6; other types do nothing.
            if (item == _map.currItem)//玩家点击当前点
            {
                if (item.def.type == 5)
                {
                    if (!App.OtherWorld.OtherWorldManager.pagodaOver)
                    {
                        _back = new OtherWorldBack();
                        _back.posInfo = GetPosInfo(item);
                        ShowPanel();
                    }
                }
                else if (item.def.type == 6)
                {
                    _back = new OtherWorldBack();
                    _back.posInfo = GetPosInfo(item);
                    ShowPanel();
                }
            }
            else
            {
                // Cleared so a move that should not open a panel does not reopen an earlier one in
                // OnMove.
                _back = null;
                Point s = new Point(_map.currItem.def.boxPos[0], _map.currItem.def.boxPos[1]);
                Point e = new Point(item.def.boxPos[0], item.def.boxPos[1]);

                //寻路
                List<Point> path = FindPath(s, e);

                // A path needs the start and at least one more cell; a null or single-point result
                // means unreachable.
                if (path != null && path.Count > 1)
                {
                    Dalnoro.App.OtherWorld.OtherWorldPosInfo czInfo = GetPosInfo(item);

                    List<Dalnoro.Defined.OtherWorldMapPosDefinition> defList = new List<Dalnoro.Defined.OtherWorldMapPosDefinition>();
                    // With currBoxId 0 the role has not entered the grid yet, so the start
                    // definition is sent first.
                    if (App.OtherWorld.OtherWorldManager.currBoxId == 0)
                    {
                        //移动起点
                        Dalnoro.Defined.OtherWorldMapPosDefinition startDef = App.OtherWorld.OtherWorldManager.GetNowDefStartId();
                        if (startDef != null)
                            defList.Add(startDef);
                    }

                    // Index 0 is the current cell and is skipped; if any step has no map item the
                    // click is dropped without a message.
                    for (int i = 1; i < path.Count; i++)
                    {
                        OtherWorldMapItem mapItem = _map.GetItem(path[i].X, path[i].Y);
                        if (mapItem == null)
                            return;
                        defList.Add(mapItem.def);
                    }

                    if (czInfo != null)
                    {
                        bool isMove = false;
                        switch (item.def.type)
                        {
                            case (byte)Dalnoro.Hotfix.OtherWorldPosType.Start:
                                {
                                    isMove = true;
                                }
                                break;
                            case (byte)Dalnoro.Hotfix.OtherWorldPosType.Pagoda:
                            case (byte)Dalnoro.Hotfix.OtherWorldPosType.Boss:
                                {
                                    //长度为0时，操作点直接是角色当前位置
                                    if (defList.Count > 1)
                                    {
                                        isMove = true;
                                        //去掉目标点,等下面移动成功再显示面板
                                        defList.RemoveAt(defList.Count - 1);
                                        path.RemoveAt(path.Count - 1);

                                        _back = new OtherWorldBack();
                                        _back.posInfo = czInfo;
                                    }
                                }
                                break;
                            case (byte)Dalnoro.Hotfix.OtherWorldPosType.Ordinary:
                            case (byte)Dalnoro.Hotfix.OtherWorldPosType.Elite:
                            case (byte)Dalnoro.Hotfix.OtherWorldPosType.Box:
                                {
                                    // A won ordinary, elite or box cell is simply walked onto,
                                    // including the cell itself.
                                    if (czInfo.isWin == false)
                                    {
                                        //长度为0时，操作点直接是角色当前位置
                                        if (defList.Count > 1)
                                        {
                                            isMove = true;
                                            //去掉目标点,等下面移动成功再显示面板
                                            defList.RemoveAt(defList.Count - 1);
                                            path.RemoveAt(path.Count - 1);

                                            _back = new OtherWorldBack();
                                            _back.posInfo = czInfo;
                                        }
                                    }
                                    else
                                    {
                                        isMove = true;
                                    }
                                }
                                break;
                        }

                        // Reached when the target is adjacent or its type has no case above;
                        // ShowPanel only opens a panel for the five listed types.
                        if (isMove == false)
                        {
                            //只显示面板
                            _back = new OtherWorldBack();
                            _back.posInfo = czInfo;
                            ShowPanel();
                            return;
                        }

                        // The stored path drops the current cell so it holds only the steps being
                        // requested.
                        _path = path;
                        _path.RemoveAt(0);
                        App.OtherWorld.OtherWorldManager.ReqMove(true, defList, false, false, 0);
                    }
                }
                else
                {
                    App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("无法到达该区域"), 1f);
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("无法到达该区域 测试数据:") + item.def.boxId.ToString(), 1f);
                    }
                }
            }
        }

        //获取boss或者塔矿物品的位置
        private static Dalnoro.App.OtherWorld.OtherWorldPosInfo GetPosInfo(OtherWorldMapItem item)
        {
            return GetPosInfo(item.def);
        }
        /// <summary>
        /// Returns the server state for the definition's box, or a fresh info carrying only the
        /// definition when the server has none, so callers always get a non-null result.
        /// </summary>
        private static Dalnoro.App.OtherWorld.OtherWorldPosInfo GetPosInfo(Dalnoro.Defined.OtherWorldMapPosDefinition def)
        {
            Dalnoro.App.OtherWorld.OtherWorldPosInfo czInfo;
            App.OtherWorld.OtherWorldManager.posDict.TryGetValue(def.boxId, out czInfo);
            if (czInfo == null)
            {
                czInfo = new Dalnoro.App.OtherWorld.OtherWorldPosInfo();
                czInfo.posDef = def;
            }
            return czInfo;
        }

        //显示战斗面板
        private void ShowPanel()
        {
            // Opens the fight panel matching the stored position type and hands it _back, whose
            // OnFightBack is wired here so the panel can report the chosen fight.
            if (_back == null || _back.posInfo == null) return;
            _back.OnFightBack = OnFightBack;
            switch (_back.posInfo.posDef.type)
            {
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Ordinary:
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldOrdinaryGridPanel, _back);
                    break;
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Elite:
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldElitePanel, _back);
                    break;
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Box:
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldBoxPanel, _back);
                    break;
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Pagoda:
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldPagodaPanel, _back);
                    break;
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Boss:
                    App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldBossPanel, _back);
                    break;
            }
        }

        //战斗面板的回调
        private void OnFightBack(OtherWorldBack back)
        {
            if (Dalnoro.App.OtherWorld.OtherWorldManager.IsFightTime() == false)
            {
                App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("参与时间已结束"), 1f);
                return;
            }
            switch (back.posInfo.posDef.type)
            {
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Ordinary:
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Elite:
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Box:
                    _map.SetDirection(back.posInfo, false);
                    App.OtherWorld.OtherWorldManager.ReqMove(false, new List<Dalnoro.Defined.OtherWorldMapPosDefinition>() {
                back.posInfo.posDef
            }, true, back.fightParam.isSkipFight, 0);
                    break;
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Pagoda:
                    _map.SetDirection(back.posInfo,true);
                    App.OtherWorld.OtherWorldManager.ReqMove(false, new List<Dalnoro.Defined.OtherWorldMapPosDefinition>() {
                back.posInfo.posDef
            }, true, back.fightParam.isSkipFight, (uint)(App.OtherWorld.OtherWorldManager.pagodaId + 1));
                    break;
                case (byte)Dalnoro.Hotfix.OtherWorldPosType.Boss:
                    _map.SetDirection(back.posInfo, true);
                    App.OtherWorld.OtherWorldManager.ReqMove(false, new List<Dalnoro.Defined.OtherWorldMapPosDefinition>() {
                back.posInfo.posDef
            }, true, back.fightParam.isSkipFight, 0);
                    break;
            }
        }

        /// <summary>
        /// Finds a route from s to e. The target cell is set to 1 for the search so occupied
        /// targets such as bosses can be reached, then restored; the finder returns the end point
        /// linked back to the start through ParentPoint, so the chain is collected and reversed to
        /// run from s to e.
        /// </summary>
        public List<Point> FindPath(Point s, Point e)
        {
            //判断当前可走条件
            int canmove = 0;
            // Targets outside the grid are searched without the temporary change, and canmove
            // stays 0 for them.
            if (_pathFinder.MazeArray.Length > e.X && _pathFinder.MazeArray[e.X].Length > e.Y)
            {
                canmove = _pathFinder.MazeArray[e.X][e.Y];
                _pathFinder.MazeArray[e.X][e.Y] = (int)1;
            }
            Point path = _pathFinder.FindPath(s, e, false);
            //这个时候的路线逆序
            if (_pathFinder.MazeArray.Length > e.X && _pathFinder.MazeArray[e.X].Length > e.Y)
            {
                _pathFinder.MazeArray[e.X][e.Y] = canmove;
            }
            List<Point> pathlist = new List<Point>();
            while (path != null)
            {
                pathlist.Add(path);
                path = path.ParentPoint;
            }
            pathlist.Reverse();
            return pathlist;
        }

        public override void OnClose(GameObject button = null)
        {
            // Only a close triggered by a button marks the player as no longer playing.
            if (button != null)
            {
                App.OtherWorld.OtherWorldManager.isPalying = false;
            }
        }
        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveSecondsInvoke(RefreshTime);
        }
        public override void OnDisable()
        {
            // Every handler removed here is added in OnEnable, so the two must be kept in step.
            EventDelegate.Remove(_adjust.onChange, OnAdjustDragChange);

            _map.OnClickBack = null;
            _map.OnDisable();

            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_helpButton).onClick     -= OnHelpClick;
            UIEventListener.Get(_getButton).onClick      -= OnGetClick;
            UIEventListener.Get(_shopButton).onClick     -= OnShopClick;
            UIEventListener.Get(_tipsToggle.gameObject).onClick -= OnTipsClick;
            UIEventListener.Get(_addButton.gameObject).onClick -= OnAddButton;
            UIEventListener.Get(_chatLabel.gameObject).onClick -= OnChatClick;

            App.OtherWorld.OtherWorldManager.OnMove -= OnMove;
            App.OtherWorld.OtherWorldManager.OnFightWin -= OnFightWin;
            App.OtherWorld.OtherWorldManager.OnStatusPush -= OnStatusPush;
            App.OtherWorld.OtherWorldManager.OnPush -= OnPush;
            App.OtherWorld.OtherWorldManager.OnMopUp -= OnMopUp;
            App.OtherWorld.OtherWorldManager.OnInitBack -= OnInitBack;
            App.OtherWorld.OtherWorldManager.OnTimeRefresh -= OnTimeRefresh;
            App.OtherWorld.OtherWorldManager.OnSetTips -= OnSetTips;
            App.OtherWorld.OtherWorldManager.OnSetTipsPush -= OnSetTipsPush;
            App.OtherWorld.OtherWorldManager.OnStepUpdateOonfirm -= OnStepUpdateOonfirm;

            // A pending retry from OnInitBack is cancelled so it cannot fire while the panel is
            // hidden.
            Qingame.Utils.Tick.RemoveTimeoutInvoke(ReqTimeoutInvoke);
            App.UI.UIManager.RemoveEventListener("AdventureResultPanel", "OnClose", OnAdventureResultClose);
            App.Chat.ChatManager.OnChatInfoAdd -= OnChatInfoAdd;
        }
        public override void OnEnable()
        {
            EventDelegate.Add(_adjust.onChange, OnAdjustDragChange);
            _map.OnClickBack = OnClickBack;
            _map.OnEnable();

            UIEventListener.Get(_helpButton).onClick      += OnHelpClick;
            UIEventListener.Get(_getButton).onClick       += OnGetClick;
            UIEventListener.Get(_shopButton).onClick      += OnShopClick;
            UIEventListener.Get(_tipsToggle.gameObject).onClick += OnTipsClick;
            UIEventListener.Get(_addButton.gameObject).onClick  += OnAddButton;
            UIEventListener.Get(_chatLabel.gameObject).onClick += OnChatClick;

            App.OtherWorld.OtherWorldManager.OnMove += OnMove;
            App.OtherWorld.OtherWorldManager.OnFightWin += OnFightWin;
            App.OtherWorld.OtherWorldManager.OnStatusPush += OnStatusPush;
            App.OtherWorld.OtherWorldManager.OnPush += OnPush;
            App.OtherWorld.OtherWorldManager.OnMopUp += OnMopUp;
            App.OtherWorld.OtherWorldManager.OnInitBack += OnInitBack;
            App.OtherWorld.OtherWorldManager.OnTimeRefresh += OnTimeRefresh;
            App.OtherWorld.OtherWorldManager.OnSetTips += OnSetTips;
            App.OtherWorld.OtherWorldManager.OnSetTipsPush += OnSetTipsPush;
            App.OtherWorld.OtherWorldManager.OnStepUpdateOonfirm += OnStepUpdateOonfirm;

            // The listener is added only while the automatic pagoda mop-up notice is still
            // pending; OnDisable removes it either way.
            if (!App.OtherWorld.OtherWorldManager.pagodaMopup)
            {
                App.UI.UIManager.AddEventListener("AdventureResultPanel", "OnClose", OnAdventureResultClose);//处理矿矿物品协议先于小精灵回来的问题
            }
            App.Chat.ChatManager.OnChatInfoAdd += OnChatInfoAdd;
        }

        /// <summary>
        /// Updates the floor label after a step update; fight markers on both maps are refreshed
        /// only the first time pagodaOver turns true.
        /// </summary>
        private void OnStepUpdateOonfirm()
        {
            _pagodaLabel.text = string.Format(Dalnoro.Defined.LangDefined.GetText("第{0}层"), App.OtherWorld.OtherWorldManager.pagodaId);

            if (App.OtherWorld.OtherWorldManager.pagodaOver && !_pagodaOver)
            {
                _pagodaOver = true;
                _map.RefreshFight();
                _smallMap.RefreshFight();
            }
        }
        private void OnSetTipsPush()
        {
            _map.RefreshTips();
            _smallMap.RefreshTips();
        }
        private void OnChatInfoAdd(Dalnoro.App.Chat.ChatInfo info)
        {
            if (info.type == (uint)Dalnoro.Enums.ChatType.OTHERWORLD)
            {
                _chatLabel.text = string.Format("{0}:{1}",info.name,info.message);
            }
        }
        /// <summary>
        /// Shows the automatic pagoda mop-up result once, only to the user the manager names as
        /// pagodaUserId; it runs when AdventureResultPanel closes and from Init.
        /// </summary>
        private void OnAdventureResultClose(object obj)
        {
            if (App.OtherWorld.OtherWorldManager.pagodaUserId == App.User.UserManager.roleId && App.OtherWorld.OtherWorldManager.pagodaMopup == false)
            {
                // The flag is set before the alert so a second call does not show the notice
                // again.
                App.OtherWorld.OtherWorldManager.pagodaMopup = true;//处理矿矿物品协议先于小精灵回来的问题
                string message = string.Format(Dalnoro.Defined.LangDefined.GetText("通天塔,为您自动扫荡至{0}层"), App.OtherWorld.OtherWorldManager.pagodaMopupLevel);
                List<Dalnoro.Defined.OtherWorldPrizeSubDefinition> prizeDefs = Dalnoro.Defined.OtherWorldDefined.GetInstance().GetPrizeListByTypeAndParam1((byte)Dalnoro.Hotfix.OtherWorldPrizeType.PagodaMopup, App.OtherWorld.OtherWorldManager.pagodaMopupLevel);
                List<Dalnoro.App.Property.ItemGetInfo> awardList = new List<Dalnoro.App.Property.ItemGetInfo>();
                for (int i = 0; i < prizeDefs.Count; i++)
                {
                    var def = prizeDefs[i].award;
                    for (int j = 0; j < def.list.Count; j++)
                    {
                        Dalnoro.Defined.AwardInfoDefinition aDef = def.list[j];
                        // Rewards with the same type and id are merged by adding their counts: two
                        // prizes each giving 10 of one item become one entry of 20.
                        Dalnoro.App.Property.ItemGetInfo gInfo = awardList.Find(p => p.type == aDef.type && p.id == aDef.id);
                        if (gInfo == null)
                        {
                            gInfo = new Dalnoro.App.Property.ItemGetInfo();
                            gInfo.type = aDef.type;
                            gInfo.id = aDef.id;
                            awardList.Add(gInfo);
                        }
                        gInfo.count += aDef.count;
                    }
                }

                Dalnoro.App.UI.UIManager.ShowAlert("DefaultAlertPanel", message, (arg) =>
                {
                    if (awardList != null && awardList.Count > 0)
                    {
                        // The reward list opens only after the alert is confirmed and only if it
                        // has entries.
                        Dalnoro.App.UI.UIManager.ShowModule("ItemGetPanel", new object[] { "", awardList, (byte)1 });
                    }
                }, null);
            }
        }
        /// <summary>
        /// Server confirmed a marker: leave marker mode and redraw markers on both maps.
        /// </summary>
        private void OnSetTips()
        {
            _isAdd = false;

            _map.RefreshTips();
            _smallMap.RefreshTips();
            RefreshTipsAdd();
        }

        private void OnChatClick(GameObject go)
        {
            if (!_chat.gameObject.activeSelf)
            {
                _chat.gameObject.SetActive(true);
                _chat.Init();
            }
        }

        private void OnAddButton(GameObject go)
        {
            _isAdd = !_isAdd;
            RefreshTipsAdd();
        }

        /// <summary>
        /// Marker mode hides the top bar, shows the map mask and forces markers visible on both
        /// maps; leaving it restores the saved tip setting.
        /// </summary>
        private void RefreshTipsAdd()
        {
            if (_isAdd)
            {
                _addButton.selected = true;
                _topShow.SetActive(false);
                _mapMask.SetActive(true);
                _map.ShowUp(!_isAdd);
                _map.ShowTips(true);
                _smallMap.ShowTips(true);
            }
            else
            {
                _addButton.selected = false;
                _topShow.SetActive(true);
                _mapMask.SetActive(false);
                _map.ShowUp(!_isAdd);
                _map.ShowTips(_tipsToggle.selected);
                _smallMap.ShowTips(_tipsToggle.selected);
            }
        }

        /// <summary>
        /// The preference is always saved, but while in marker mode markers stay forced on, so the
        /// maps are not changed.
        /// </summary>
        private void OnTipsClick(GameObject go)
        {
            _tipsToggle.selected = !_tipsToggle.selected;

            App.HotfixPlayerPrefsUtil.isOtherWorldTips = _tipsToggle.selected;
            if (_isAdd) return;
            _map.ShowTips(_tipsToggle.selected);
            _smallMap.ShowTips(_tipsToggle.selected);
        }

        private void OnTimeRefresh()
        {
            RefreshRed();
            _timesLabel.text = App.OtherWorld.OtherWorldManager.actionLeftTimes.ToString();
        }

        /// <summary>
        /// Reply to OtherWorldManager.Init. With data missing it retries once a second through
        /// ReqTimeoutInvoke; the first reply builds the map anyway from partial data, and after the
        /// fifth request (_reqTimes 5, more than 4) still lacks data, the panel closes with a
        /// message.
        /// </summary>
        private void OnInitBack()
        {
            if (App.OtherWorld.OtherWorldManager.isNotStart)
            {
                App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("报名人数不足,无法开启"), 1f);
                App.UI.UIManager.HideModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldPanel, true);
                return;
            }
            if (App.OtherWorld.OtherWorldManager.roomInfo == null || App.OtherWorld.OtherWorldManager.boxDataEnough == false)
            {
                // Any pending retry is cancelled first so at most one retry is scheduled.
                Qingame.Utils.Tick.RemoveTimeoutInvoke(ReqTimeoutInvoke);

                if (_reqTimes > 4)
                {
                    if (App.OtherWorld.OtherWorldManager.roomInfo == null)
                    {
                        App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("队伍数据不足,请稍后尝试"), 1f);
                    }
                    else if (App.OtherWorld.OtherWorldManager.boxDataEnough == false)
                    {
                        App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("地图数据不足,请稍后尝试"), 1f);
                    }
                    App.UI.UIManager.HideModule(Dalnoro.Enums.HotfixUIModuleName.OtherWorldPanel, true);
                }
                else
                {
                    Qingame.Utils.Tick.AddTimeoutInvoke(ReqTimeoutInvoke, 1f);

                    _loadingPanel.gameObject.SetActive(true);
                    if (_reqTimes == 1)
                    {
                        InitInfo();
                    }
                }
            }
            else
            {
                _loadingPanel.gameObject.SetActive(false);
                InitInfo();
            }
        }

        /// <summary>
        /// Retry scheduled by OnInitBack: requests the data again and counts the request.
        /// </summary>
        private void ReqTimeoutInvoke()
        {
            App.OtherWorld.OtherWorldManager.Init();
            _reqTimes++;
        }
        /// <summary>
        /// A mop-up result redraws the users and opens the panel for the mopped position.
        /// </summary>
        void OnMopUp(Dalnoro.Defined.OtherWorldMapPosDefinition obj)
        {
            _map.RefreshUser(false, false);
            _smallMap.RefreshUser(false, false);

            _back = new OtherWorldBack();
            _back.posInfo = GetPosInfo(obj);
            ShowPanel();

            RefreshUI();
        }
        /// <summary>
        /// Server push: counters and pending updates are always checked; maps are redrawn only for
        /// other users' moves, since the player's own moves arrive through OnMove.
        /// </summary>
        void OnPush(uint userId, bool isMove)
        {
            RefreshUI();
            TryUpdate(false);

            if (userId != App.User.UserManager.roleId && isMove)
            {
                // The main map keeps any running tween flag so another user's move does not
                // interrupt the role's animation.
                _map.RefreshUser(true,_map.isTween);
                _smallMap.RefreshUser(true, false);
            }
        }
        /// <summary>
        /// A position's status changed: its cell becomes walkable, reachability and hints are
        /// recomputed, then both maps redraw fight markers.
        /// </summary>
        void OnStatusPush(Dalnoro.App.OtherWorld.OtherWorldPosInfo info)
        {
            if (info.posDef != null)
            {
                int x = info.posDef.boxPos[0];
                int y = info.posDef.boxPos[1];
                if (_pathFinder.MazeArray.Length > x && _pathFinder.MazeArray[x].Length > y)
                {
                    _pathFinder.MazeArray[x][y] = 1;
                }
                RefreshNextMove();
                RefreshRed();

                _map.RefreshFight();
                _map.OnStatusPush(info);

                _smallMap.RefreshFight();
                _smallMap.OnStatusPush(info);
            }
        }
        /// <summary>
        /// A won fight makes its cell walkable for later path finding; RefreshRed follows RefreshUI
        /// so the hint uses the updated counters.
        /// </summary>
        void OnFightWin(Dalnoro.Defined.OtherWorldMapPosDefinition def)
        {
            if (def == null) return;

            _timesLabel.text = App.OtherWorld.OtherWorldManager.actionLeftTimes.ToString();
            int x = def.boxPos[0];
            int y = def.boxPos[1];
            if (_pathFinder.MazeArray.Length > x && _pathFinder.MazeArray[x].Length > y)
            {
                _pathFinder.MazeArray[x][y] = 1;
            }
            RefreshUI();
            RefreshRed();
        }
        /// <summary>
        /// The player's move finished. The badge's previous position is read before RefreshUser and
        /// then passed to SetDirection; with a tweened move from TryMove, the stored fight panel is
        /// opened.
        /// </summary>
        void OnMove(uint boxId, bool tween)
        {
            Vector3 oldBadgePos = Vector3.one;
            bool hadBadge = false;
            if (_map.myBadge != null)
            {
                oldBadgePos = _map.myBadge.localPosition;
                hadBadge = true;
            }
            _map.RefreshUser(false, false);
            if (hadBadge)
            {
                _map.SetDirection(oldBadgePos);
            }
            _smallMap.RefreshUser(false, false);
            if (_path != null && tween)
            {
                ShowPanel();
            }
        }

        private void OnShopClick(GameObject go)
        {
            if (App.OtherWorld.OtherWorldManager.IsShowShop(true))
                App.UI.UIManager.ShowModule("ShopNewPanel", Dalnoro.Enums.HotfixShopType.OtherWorld);
        }
        private void OnGetClick(GameObject go)
        {

        }

        private void OnHelpClick(GameObject go)
        {
            App.UI.UIManager.ShowModule("DesPanel", Dalnoro.Defined.TextDefined.GetInstance().GetDefinition("OtherWorld"));
        }

        /// <summary>
        /// Runs every late frame. While the main map is dragged it converts the visible centre to a
        /// box position and places the minimap viewport frame on it; after the drag ends it
        /// refreshes the background sprite once more.
        /// </summary>
        private void FrameLateInvoke()
        {
            if (!_sv.isDragging)
            {
                if (_isLateInvoke)
                {
                    RefreshMapS();
                }
                _isLateInvoke = false;
            }
            else
            {
                if (_look != null)
                {
                    _isLateInvoke = true;
                    // The centre marker's position relative to the scrolled group gives the main
                    // map point in view.
                    Vector3 dis = _map.centre.localPosition - _map.group.localPosition;

                    Vector2 boxPos = _map.GetBoxPosByUIPos(dis);
                    _look.localPosition = _smallMap.GetUIPosByBoxPos(boxPos);
                    RefreshMapS();
                }
            }
        }
        /// <summary>
        /// Moves the minimap background opposite to the main map's scroll, scaled down by _mapR and
        /// the zoom; it does nothing until _mapR is positive.
        /// </summary>
        private void RefreshMapS()
        {
            if (_mapSprite != null && _map.container != null && _mapR > 0)
            {
                Vector3 mapOffset = this.transform.InverseTransformPoint(_map.container.transform.TransformPoint(Vector3.zero)) - _map.containerInitial;
                // Example: a container offset of -390 with _mapR 6.5 and zoom 1.5 moves the sprite
                // by -40 from its resting position.
                mapOffset.x = mapOffset.x / _mapR / _map.scale.localScale.x;
                mapOffset.y = mapOffset.y / _mapR / _map.scale.localScale.x;
                _mapSprite.localPosition = _mapSInitial + mapOffset;
            }
        }

        /// <summary>
        /// Converts slider 0 to 1 into map scale 0.5 to 1.5 and counter-scales the minimap viewport
        /// frame.
        /// </summary>
        private void OnAdjustDragChange()
        {
            _map.SetScale(_adjust.value + 0.5F);

            // At scale 1.5 the frame scale is 1/1.5 while the sprite's width and height shrink to
            // two thirds of the cached size.
            _look.localScale = Vector3.one / _map.scale.localScale.x;
            _lookSp.transform.localScale = _lookSpSzie * _map.scale.localScale.x;
            _lookSp.width = (int)(_lookSpW / _map.scale.localScale.x);
            _lookSp.height = (int)(_lookSpH / _map.scale.localScale.x);
        }

        public override void Start()
        {
        }
    }
}
