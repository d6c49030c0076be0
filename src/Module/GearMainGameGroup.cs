/*
 * Drives a grid board that first shows a map's layout and then replays a fight log on it. Init
 * reads a level's map and draws blocked cells, numbered start cells, patrol cells with looping
 * route arrows, and saved kits; clicks on the board open kit placement. After a play request,
 * OnLogBack starts CoroutineInvoke, which walks GearFightManager.logList from
 * GearFightManager.index, creating, moving, buffing and removing board items entry by entry. It
 * ends in ToOver, which shows the result panel and rebuilds the board. Board items and effect
 * objects are pooled (_loopList, _effectList) and reused rather than destroyed. Playback position
 * and live units are kept in GearFightManager's static state, so an Init with a nonzero index
 * rebuilds the board and resumes mid-log.
 */
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Vcr;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GearMainGameGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Pool of route arrows; only the first _arrowCount entries belong to the current layout,
        /// and later ones are hidden and reused by RefreshPatrol before new ones are instantiated.
        /// </summary>
        private List<GearMainArrow> _arrowList = new List<GearMainArrow>();
        /// <summary>
        /// Inactive board items waiting for reuse; ToLoop appends to it and GetLoop takes from the
        /// front, so an item must be removed from its owning list when it is returned here.
        /// </summary>
        private List<GearMainItem> _loopList = new List<GearMainItem>();
        /// <summary>
        /// Start, patrol, team and enemy items; Find looks up fight units here, and the overlap
        /// layout arranges these items together with kits.
        /// </summary>
        private List<GearMainItem> _itemList = new List<GearMainItem>();
        /// <summary>
        /// Kit items (sort 3); entries placed from the fight log carry a uid that FindKits matches
        /// against kit start and end entries.
        /// </summary>
        private List<GearMainItem> _kitsList = new List<GearMainItem>();
        /// <summary>
        /// Blocked-cell items, which take no part in the overlap layout and are only released by
        /// ClearAll.
        /// </summary>
        private List<GearMainItem> _fixedList = new List<GearMainItem>();
        /// <summary>
        /// Defence info that arrived before its team unit exists; AddTeam pairs it with the unit
        /// later.
        /// </summary>
        private List<ArenaDefenceInfo> _otherList = new List<ArenaDefenceInfo>();
        /// <summary>
        /// Team units still waiting for their defence info; OnDefenceInfoBack pairs them when it
        /// arrives, so the two lists together handle either arrival order.
        /// </summary>
        private List<GearFightUnit> _otherUnitList = new List<GearFightUnit>();

        /// <summary>
        /// Inactive effect objects, matched by GameObject name in GetEffect.
        /// </summary>
        private List<GameObject> _effectList = new List<GameObject>();

        public PrefabMount mount;

        /// <summary>
        /// Second SetPos argument for items sharing one cell, keyed by how many share it; counts
        /// outside 2 to 6 fall back to 80 in RefreshItemOverlap.
        /// </summary>
        public Dictionary<int, int> overlapY;

        public GameObject GearMainItem;
        public GameObject GearMainArrow;

        /// <summary>
        /// How many arrows from _arrowList the current route drawing has used.
        /// </summary>
        private int _arrowCount = 0;

        #region UI
        private ToggleButton _skipFightButton;
        private UILabel _numLabel;
        private UILabel _boxLabel1;
        private UILabel _boxLabel2;
        private Transform _group;
        private Transform _effectGroup;
        private GameObject _goButton;
        private GameObject _skipButton;
        private GameObject _playing;
        private GameObject _playLoading;
        private GameObject _difficultButton;
        private UILabel _difficultLabel;
        private GameObject _shopButton;
        private GameObject _awardButton;
        private GameObject _rankButton;
        private UILabel _scoreLabel;

        private GearLevelDefinition _levelDef;
        private GearMapDefinition _map;
        private UITexture _bg;

        private UILabel _roundLabel;
        private GameObject _start;

        private Coroutine _coroutine;
        #endregion

        /// <summary>
        /// Cached wait objects: _wait is the 0.1 s polling step between log entries, _wait2 and
        /// _wait3 hold banners, tips and effects for 1 s, and _waitMove matches the 0.4 s tween
        /// duration set in Move.
        /// </summary>
        private WaitForSeconds _wait = new WaitForSeconds(0.1f);
        private WaitForSeconds _wait2 = new WaitForSeconds(1f);
        private WaitForSeconds _wait3 = new WaitForSeconds(1f);
        private WaitForSeconds _waitMove = new WaitForSeconds(0.4f);

        /// <summary>
        /// Effect names double as prefab keys for mount and as GameObject names, which is how
        /// GetEffect finds a pooled copy.
        /// </summary>
        public static string AddEnemyEffect = "GearAddEnemyEffect";
        public static string BoxEffect1 = "GearBoxEffect1";
        public static string BoxEffect2 = "GearBoxEffect2";
        public static string DeathEnemyEffect = "GearDeathEnemyEffect";
        public static string FightEffect = "GearFightEffect";
        public static string InvisibleEffect = "GearInvisibleEffect";
        public static string PlayerEffect = "GearPlayerEffect";

        /// <summary>
        /// Cell size and half-cell offset in board units: cell (row r, col c) is centred at
        /// ((c-1)*110+55, -(r-1)*110-55), so row 2, col 3 lands at (275, -165), with the board
        /// growing right and down from the group origin.
        /// </summary>
        public static float interval = 110;
        public static float radius = 55;

        public TextureMount texMount;

        /// <summary>
        /// Set while a playback coroutine is running, so that OnLogBack does not start a second
        /// one.
        /// </summary>
        private bool _isPlaying;

        /// <summary>
        /// When true, each log step first waits 0.1 s and, while GearFightManager.suspend is set,
        /// keeps waiting without advancing; it is switched on after the first round banner, on
        /// resume and on each new fight replay.
        /// </summary>
        private bool _isWait;

        /// <summary>
        /// Running count used to number start cells and teams 1, 2, 3 in the order they are added.
        /// </summary>
        private int _pos;

        public override void Awake()
        {
            // The prefab mount supplies effect prefabs to GetEffect.
            mount = transform.GetComponent<PrefabMount>();

            // Y values grow with the item count (35 for two up to 80 for six), while
            // GetOverlapSize shrinks the scale.
            overlapY = new Dictionary<int, int>();
            overlapY[2] = 35;
            overlapY[3] = 50;
            overlapY[4] = 65;
            overlapY[5] = 75;
            overlapY[6] = 80;

            #region UI
            Transform panel = transform.Find("Panel");

            // Panel children and root children are looked up by fixed paths, so renaming a child
            // in the prefab breaks Awake with a null reference.
            panel.GetComponent<UIPanel>().addOrder = 3;

            _numLabel = panel.Find("NumLabel").GetComponent<UILabel>();
            _boxLabel1 = panel.Find("BoxLabel1").GetComponent<UILabel>();
            _boxLabel2 = panel.Find("BoxLabel2").GetComponent<UILabel>();
            _group = panel.Find("Group");
            _effectGroup = _group.Find("EffectGroup");
            _bg = _group.Find("Bg").GetComponent<UITexture>();
            _goButton = panel.Find("GoButton").gameObject;
            _skipButton = panel.Find("SkipButton").gameObject;
            _playing = panel.Find("Playing").gameObject;
            _playLoading = panel.Find("PlayLoading").gameObject;

            // These controls sit directly under the root, not under Panel.
            _difficultButton = transform.Find("DifficultButton").gameObject;
            _difficultLabel = transform.Find("DifficultLabel").GetComponent<UILabel>();
            _shopButton = transform.Find("ShopButton").gameObject;
            _awardButton = transform.Find("AwardButton").gameObject;
            _rankButton = transform.Find("RankButton").gameObject;
            _scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
            _skipFightButton = transform.Find("Panel/SkipFightButton").GetComponent<ToggleButton>();

            _start = panel.Find("Start").gameObject;
            _roundLabel = panel.Find("RoundLabel").GetComponent<UILabel>();
            #endregion
        }

        /// <summary>
        /// Scale for each item when several share a cell; one item is handled separately in
        /// RefreshItemOverlap at scale 1, and six or more items all use 0.32.
        /// </summary>
        public float GetOverlapSize(int i)
        {
            switch (i)
            {
                case 2:
                    return 0.6f;

                case 3:
                    return 0.5f;

                case 4:
                    return 0.4f;

                case 5:
                    return 0.35f;

                case 6:
                    return 0.32f;

                default:
                    return 0.32f;
            }
        }

        /// <summary>
        /// A pooled copy with the same name is taken out of the pool so it cannot be handed out
        /// twice, and it comes back still inactive as ToEffect left it. Without a pooled copy, a
        /// new instance is made under _group and named after the key so it can be matched once it
        /// is returned.
        /// </summary>
        public GameObject GetEffect(string str)
        {
            for (int i = 0; i < _effectList.Count; i++)
            {
                GameObject effectObj = _effectList[i];
                if (effectObj.name == str)
                {
                    _effectList.RemoveAt(i);
                    return effectObj;
                }
            }

            GameObject ret = _group.gameObject.AddChild(mount.GetGameObject(str));
            ret.name = str;
            return ret;
        }

        /// <summary>
        /// Returns an effect to the pool by hiding it and parenting it under _effectGroup; if
        /// setting the parent throws, the object is destroyed instead and not pooled.
        /// </summary>
        public void ToEffect(GameObject go)
        {
            go.gameObject.SetActive(false);
            try
            {
                go.transform.parent = _effectGroup;
            }
            catch
            {
                UnityEngine.Object.Destroy(go);
                return;
            }
            _effectList.Add(go);
        }

        /// <summary>
        /// Public entry point: hides the playing and loading indicators, stores the level, restores
        /// the skip-fight toggle from player prefs, then rebuilds the board.
        /// </summary>
        public void Init(GearLevelDefinition levelDef)
        {
            _playing.SetActive(false);
            _playLoading.SetActive(false);
            _levelDef = levelDef;
            _skipFightButton.selected = HotfixPlayerPrefsUtil.GetGearSkipFight();
            Init();
        }

        /// <summary>
        /// Rebuilds the board for _levelDef; any running playback is stopped first so the old
        /// coroutine cannot keep applying log entries to a board being rebuilt.
        /// </summary>
        private void Init()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }

            _map = GearDefined.GetInstance().GetMapDef(_levelDef.mapId);

            // Releases kit, unit and blocked items to the pool; arrows are left alone here and are
            // hidden in RefreshStart.
            ClearAll();

            _scoreLabel.text = GearManager.maxScore.ToString();

            RefreshDifficult();

            // With no map definition for the level, only the score and difficulty labels are
            // refreshed and the board stays empty.
            if (_map != null)
            {
                _numLabel.text = _levelDef.maxRound.ToString();
                _boxLabel1.text = "0";
                _boxLabel2.text = "0";
                // The background is one texture tile per cell: width is texture width times
                // columns and height is texture width times rows, then scaled by interval/size.
                // For a 64-pixel texture and a 5x7 map, that gives 448x320 at scale 110/64, which
                // is 770x550 board units, or 7 and 5 cells of 110.
                int size = _bg.mainTexture.width;
                _bg.width = (int)(size * _map.mapSize[1]);
                _bg.height = (int)(size * _map.mapSize[0]);
                _bg.transform.localScale = new Vector3(interval / size, interval / size, 1);

                // A nonzero log index means playback had started, so units and kits are rebuilt
                // from GearFightManager's lists instead of from the map. Units of type 3 become
                // enemies, type 2 become teams with their stored position number, and the
                // coroutine resumes at the current index.
                if (GearFightManager.index > 0)
                {
                    _isWait = true;
                    for (int i = 0; i < GearFightManager.unitList.Count; i++)
                    {
                        GearFightUnit unit = GearFightManager.unitList[i];
                        if (unit.type == 3)
                        {
                            // The box-based overloads only place items; the hero registration done
                            // by the log-based overloads is not repeated here.
                            AddEnemy(unit.boxId, unit.uid, unit.unitId);
                        }
                        else if (unit.type == 2)
                        {
                            AddTeam(unit.boxId, unit.uid, unit.unitId, unit.fightType, unit.pos);
                        }
                    }

                    for (int i = 0; i < GearFightManager.kitsList.Count; i++)
                    {
                        GearFightAddKits addKits = GearFightManager.kitsList[i];
                        AddKits(addKits);
                    }

                    _numLabel.text = string.Format("{0}/{1}", GearFightManager.round, _levelDef.maxRound);
                    RefreshTreasure();
                    RefreshProhibit();

                    // Suspension is cleared so the resumed loop does not sit polling for a closed
                    // result panel.
                    GearFightManager.suspend = false;
                    _playing.SetActive(true);
                    _goButton.SetActive(false);
                    _skipButton.SetActive(true);
                    _start.SetActive(false);
                    _roundLabel.gameObject.SetActive(false);

                    AllOverlap();

                    _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
                }
                else
                {
                    _goButton.SetActive(true);
                    _skipButton.SetActive(false);
                    _start.SetActive(false);
                    _roundLabel.gameObject.SetActive(false);

                    RefreshStart();
                    RefreshKits();
                }
            }
        }

        private void RefreshDifficult()
        {
            // Difficulty id 0 means nothing has been chosen yet, and a localized placeholder is
            // shown; an id without a definition leaves the label unchanged.
            if (GearManager.difficultId == 0)
            {
                _difficultLabel.text = LangDefined.GetText("未选择");
            }
            else
            {
                GearDifficultDefinition difficultDef = GearDefined.GetInstance().GetDifficultDef(GearManager.difficultId);
                if (difficultDef != null)
                {
                    _difficultLabel.text = difficultDef.name;
                }
            }
        }

        /// <summary>
        /// Hides every pooled arrow and resets the arrow and start counters, so routes and start
        /// numbers are drawn from scratch. Point type 0 becomes a blocked cell, type 2 a start cell
        /// numbered in map order, and type 3 a patrol cell (sort 1) with its route; other point
        /// types get no item.
        /// </summary>
        private void RefreshStart()
        {
            for (int n = 0; n < _arrowList.Count; n++)
            {
                _arrowList[n].tf.gameObject.SetActive(false);
            }
            _arrowCount = 0;

            _pos = 0;

            for (int i = 0; i < _map.points.Count; i++)
            {
                GearMapPointDefinition point = _map.points[i];
                switch (point.type)
                {
                    case 0:
                        GearMainItem prohibitItem = GetLoop();
                        prohibitItem.Init(point, null, true);
                        SetPos(prohibitItem, point.boxPos);
                        prohibitItem.SetOneTexture(texMount.GetTexture("Prohibit"));
                        _fixedList.Add(prohibitItem);
                        break;
                    case 2:
                        GearMainItem startItem = GetLoop();
                        startItem.Init(point, null, true);
                        startItem.isTrigger = true;
                        SetPos(startItem, point.boxPos);
                        startItem.SetOneTexture(texMount.GetTexture("Start"));
                        _pos++;
                        startItem.startPos = _pos;
                        startItem.desLabel = _pos.ToString();
                        _itemList.Add(startItem);
                        break;
                    case 3:
                        GearMainItem patrolItem = GetLoop();
                        patrolItem.Init(point, null, true);
                        patrolItem.isTrigger = true;
                        patrolItem.sort = 1;
                        SetPos(patrolItem, point.boxPos);
                        _itemList.Add(patrolItem);
                        RefreshPatrol(point);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a patrol route as arrows between consecutive route points, with the last point
        /// linking back to the first so the route forms a closed loop. A patrolId of 0 means the
        /// point has no route.
        /// </summary>
        private void RefreshPatrol(GearMapPointDefinition point)
        {
            if (point.patrolId != 0)
            {
                if (_map.routeDict.TryGetValue(point.patrolId, out List<GearMapPointDefinition> routeList))
                {
                    // The route list from the map definition is sorted in place by patrolStep.
                    routeList.Sort(RouteSort);
                }

                GearMainArrow arrow = null;
                for (int i = 0; i < routeList.Count; i++)
                {
                    GearMapPointDefinition fromPoint = routeList[i];
                    GearMapPointDefinition toPoint;

                    // Segment endpoints are cell centres, computed with the same formula SetPos
                    // uses.
                    Vector3 fromPos = new Vector3((fromPoint.boxPos[1] - 1) * interval + radius, -(fromPoint.boxPos[0] - 1) * interval - radius, 0);
                    if (i == routeList.Count - 1)
                    {
                        toPoint = routeList[0];
                    }
                    else
                    {
                        toPoint = routeList[i + 1];
                    }

                    Vector3 pos = new Vector3((toPoint.boxPos[1] - 1) * interval + radius, -(toPoint.boxPos[0] - 1) * interval - radius, 0) - fromPos;
                    Vector3 nor = pos.normalized;

                    // A segment pointing along the previous arrow's right axis lengthens that
                    // arrow instead of starting a new one. For a route (1,1),(1,2),(1,3): the
                    // first segment starts a 110-long arrow, the second adds 110 to it, and the
                    // wrap back to (1,1) starts a new 220-long arrow pointing left.
                    if (arrow != null && arrow.tf.right == nor)
                    {
                        arrow.AddLine((int)pos.magnitude);
                    }
                    else
                    {
                        // Pooled arrows are reused in order before any new arrow is instantiated.
                        if (_arrowCount < _arrowList.Count)
                        {
                            arrow = _arrowList[_arrowCount];
                            arrow.tf.gameObject.SetActive(true);
                        }
                        else
                        {
                            arrow = new GearMainArrow(_group.gameObject.AddChild(GearMainArrow).transform);
                            _arrowList.Add(arrow);
                        }

                        arrow.SetArrow(fromPos, nor, (int)pos.magnitude, fromPoint.patrolId);
                        _arrowCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Ascending patrolStep; equal steps compare as 0, and List.Sort does not keep their
        /// relative order.
        /// </summary>
        private int RouteSort(GearMapPointDefinition x, GearMapPointDefinition y)
        {
            if (x.patrolStep > y.patrolStep)
            {
                return 1;
            }
            else if (x.patrolStep < y.patrolStep)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Resume-time counterpart of RefreshStart: it redraws blocked cells and patrol arrows, but
        /// not start or patrol items, because units are rebuilt from GearFightManager.unitList.
        /// </summary>
        private void RefreshProhibit()
        {
            for (int i = 0; i < _map.points.Count; i++)
            {
                GearMapPointDefinition point = _map.points[i];
                switch (point.type)
                {
                    case 0:
                        GearMainItem prohibitItem = GetLoop();
                        prohibitItem.Init(point, null, true);
                        SetPos(prohibitItem, point.boxPos);
                        prohibitItem.SetOneTexture(texMount.GetTexture("Prohibit"));
                        _fixedList.Add(prohibitItem);
                        break;

                    case 3:
                        RefreshPatrol(point);
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces all kit items with one per saved kit whose boxId and kitsId are both nonzero
        /// and whose box exists on the map, then rearranges shared cells.
        /// </summary>
        private void RefreshKits()
        {
            for (int i = 0; i < _kitsList.Count; i++)
            {
                ToLoop(_kitsList[i]);
            }
            _kitsList.Clear();

            for (int i = 0; i < GearManager.kitsList.Count; i++)
            {
                var item = GearManager.kitsList[i];
                if (item.boxId != 0 && item.kitsId != 0)
                {
                    GearMainItem kitsItem = GetLoop();
                    GearMapPointDefinition point = _map.GetPoint(item.boxId);
                    if(point != null)
                    {
                        kitsItem.Init(point, null, false);
                        kitsItem.sort = 3;
                        kitsItem.SetKitsTex(item.kitsId, item.param);
                        SetPos(kitsItem, point.boxPos);
                        _kitsList.Add(kitsItem);
                    }
                }
            }

            AllOverlap();
        }

        /// <summary>
        /// Groups kits first and then units by boxId and lays out every cell they occupy; blocked
        /// items are not included. The boxId and itemList cache skips a dictionary lookup when
        /// consecutive items share a cell. The null check forces a lookup for the first item even
        /// when its boxId equals the initial 0.
        /// </summary>
        private void AllOverlap()
        {
            Dictionary<uint, List<GearMainItem>> dict = new Dictionary<uint, List<GearMainItem>>();

            uint boxId = 0;
            List<GearMainItem> itemList = null;

            for (int i = 0; i < _kitsList.Count; i++)
            {
                GearMainItem kitsItem = _kitsList[i];
                if(kitsItem.boxId != boxId || itemList == null)
                {
                    boxId = kitsItem.boxId;
                    if (!dict.TryGetValue(boxId, out itemList))
                    {
                        itemList = new List<GearMainItem>();
                        dict[boxId] = itemList;
                    }
                }
                itemList.Add(kitsItem);
            }

            for (int i = 0; i < _itemList.Count; i++)
            {
                GearMainItem unitItem = _itemList[i];
                if (unitItem.boxId != boxId || itemList == null)
                {
                    boxId = unitItem.boxId;
                    if (!dict.TryGetValue(boxId, out itemList))
                    {
                        itemList = new List<GearMainItem>();
                        dict[boxId] = itemList;
                    }
                }
                itemList.Add(unitItem);
            }

            RefreshItemOverlap(dict);
        }

        /// <summary>
        /// Rearranges a single cell after something entered or left it; an empty cell is skipped,
        /// and a lone remaining item is reset to the centre at full size.
        /// </summary>
        private void BoxItemOverlap(uint boxId)
        {
            Dictionary<uint, List<GearMainItem>> dict = new Dictionary<uint, List<GearMainItem>>();
            List<GearMainItem> itemList = new List<GearMainItem>();
            dict[boxId] = itemList;

            for (int i = 0; i < _kitsList.Count; i++)
            {
                GearMainItem kitsItem = _kitsList[i];
                if(kitsItem.boxId == boxId)
                {
                    itemList.Add(kitsItem);
                }
            }

            for (int i = 0; i < _itemList.Count; i++)
            {
                GearMainItem unitItem = _itemList[i];
                if (unitItem.boxId == boxId)
                {
                    itemList.Add(unitItem);
                }
            }

            if (itemList.Count > 0)
            {
                RefreshItemOverlap(dict);
            }
        }

        /// <summary>
        /// Like AllOverlap, but only cells that contain at least one kit are laid out; units in
        /// cells without kits are left where they are.
        /// </summary>
        private void KitsOverlap()
        {
            Dictionary<uint, List<GearMainItem>> dict = new Dictionary<uint, List<GearMainItem>>();

            uint boxId = 0;
            List<GearMainItem> itemList = null;

            for (int i = 0; i < _kitsList.Count; i++)
            {
                GearMainItem kitsItem = _kitsList[i];
                if (kitsItem.boxId != boxId || itemList == null)
                {
                    boxId = kitsItem.boxId;
                    if (!dict.TryGetValue(boxId, out itemList))
                    {
                        itemList = new List<GearMainItem>();
                        dict[boxId] = itemList;
                    }
                }
                itemList.Add(kitsItem);
            }

            for (int i = 0; i < _itemList.Count; i++)
            {
                GearMainItem unitItem = _itemList[i];
                // Units join only cells already created from kits.
                if(dict.TryGetValue(unitItem.boxId, out itemList))
                {
                    itemList.Add(unitItem);
                }
            }

            RefreshItemOverlap(dict);
        }

        /// <summary>
        /// A lone item sits at (0,0) with scale 1. Shared cells are sorted by sort key and spread
        /// with the first SetPos argument stepping by 360 divided by the count, starting at 45 for
        /// two or four items. Three items get 0, 120 and 240 with y 50 and scale 0.5; four get 45,
        /// 135, 225 and 315 with y 65 and scale 0.4.
        /// </summary>
        private void RefreshItemOverlap(Dictionary<uint, List<GearMainItem>> dict)
        {
            foreach (var kv in dict)
            {
                List<GearMainItem> cellItems = kv.Value;
                if (cellItems.Count == 1)
                {
                    cellItems[0].SetPos(0, 0, 1);
                    continue;
                }

                ItemSort(cellItems);

                int fix = 0;
                if (cellItems.Count == 2 || cellItems.Count == 4)
                {
                    fix = 45;
                }

                float size = GetOverlapSize(cellItems.Count);

                if (!overlapY.TryGetValue(cellItems.Count, out int y))
                {
                    y = 80;
                }

                // Integer division happens before the float conversion, so seven items step by 51
                // rather than 51.43.
                float x = 360 / cellItems.Count;
                for (int i = 0; i < cellItems.Count; i++)
                {
                    cellItems[i].SetPos((int)(fix + x * i), y, size);
                }
            }
        }

        /// <summary>
        /// Bubble sort by ascending sort key (team 0, patrol and enemy 1, kit 3) that stops early
        /// once a pass makes no swap. Swaps happen only on a strictly greater key, so equal keys
        /// keep their list order.
        /// </summary>
        private void ItemSort(List<GearMainItem> list)
        {
            for (int i = 0; i < list.Count - 1; i++)
            {
                bool isSort = true;
                for (int j = 0; j < list.Count - 1 - i; j++)
                {
                    if (list[j].sort > list[j + 1].sort)
                    {
                        isSort = false;
                        GearMainItem swapItem = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = swapItem;
                    }
                }
                if (isSort)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Places an item at its cell centre and sets the tween's from and to to that spot, so
        /// resetting or replaying the tween does not pull the item away.
        /// </summary>
        private void SetPos(GearMainItem item1, int[] boxPos)
        {
            item1.transform.localPosition = new Vector3((boxPos[1] - 1) * interval + radius, -(boxPos[0] - 1) * interval - radius, 0);

            item1.tween.to = item1.transform.localPosition;
            item1.tween.from = item1.transform.localPosition;

            item1.tween.ResetToStart();
        }

        /// <summary>
        /// Strips effects, hides the item and restores the default name before pooling; the caller
        /// must also remove it from its own list.
        /// </summary>
        private void ToLoop(GearMainItem item)
        {
            item.RemoveAllEffect();
            item.gameObject.SetActive(false);
            item.gameObject.name = "GearMainItem";
            _loopList.Add(item);
        }

        /// <summary>
        /// Reused items come back active but keep their previous state until the caller runs Init
        /// on them. A new item is made from the prefab, its hotfix panel is initialised if needed,
        /// and it gets this group as its back-reference.
        /// </summary>
        private GearMainItem GetLoop()
        {
            if (_loopList.Count > 0)
            {
                GearMainItem item = _loopList[0];
                _loopList.RemoveAt(0);
                item.gameObject.SetActive(true);
                return item;
            }

            HotfixItem hotfix = _group.gameObject.AddChild(GearMainItem).GetComponent<HotfixItem>();
            if (hotfix.panel == null)
            {
                hotfix.InitWithHotfixName(nameof(GearMainItem));
            }
            GearMainItem newItem = hotfix.panel as GearMainItem;
            newItem.group = this;
            return newItem;
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes everything OnEnable and OnPlayBlack subscribed and stops playback and the skip
        /// timer. GearFightManager's log position is left untouched, which is what allows a later
        /// Init to resume.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_goButton).onClick -= OnGoClick;
            UIEventListener.Get(_skipButton).onClick -= OnSkipClick;
            UIEventListener.Get(_difficultButton).onClick -= OnDifficultClick;
            UIEventListener.Get(_group.gameObject).onClick -= OnGroupClick;
            UIEventListener.Get(_shopButton).onClick -= OnShopClick;
            UIEventListener.Get(_awardButton).onClick -= OnAwardClick;
            UIEventListener.Get(_rankButton).onClick -= OnRankClick;
            UIEventListener.Get(_skipFightButton.gameObject).onClick -= OnSkipFightClick;

            ClearAll();

            GearFightManager.OnLogBack -= OnLogBack;
            GearManager.OnSaveKits -= OnSaveKits;

            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }

            Tick.RemoveTimeoutInvoke(TimeoutInvoke);

            GearManager.OnSaveScore -= OnSaveScore;
            GearManager.OnPlay -= OnPlayBlack;
            GearManager.OnDifficultSelect -= OnDifficultSelect;
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;

            _otherList.Clear();
            _otherUnitList.Clear();

            #region UI
            _levelDef = null;
            _isWait = false;
            _pos = 0;
            _isPlaying = false;
            _start.SetActive(false);
            _roundLabel.gameObject.SetActive(false);
            #endregion
        }


        /// <summary>
        /// Returns kit, unit and blocked items to the pool and empties their lists; arrows and
        /// pooled effects are kept.
        /// </summary>
        public void ClearAll()
        {
            for (int i = 0; i < _kitsList.Count; i++)
            {
                ToLoop(_kitsList[i]);
            }
            _kitsList.Clear();

            for (int i = 0; i < _itemList.Count; i++)
            {
                ToLoop(_itemList[i]);
            }
            _itemList.Clear();

            for (int i = 0; i < _fixedList.Count; i++)
            {
                ToLoop(_fixedList[i]);
            }
            _fixedList.Clear();
        }

        /// <summary>
        /// Each handler added here is removed in OnDisable, so an enable and disable cycle does not
        /// stack duplicate handlers.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_goButton).onClick += OnGoClick;
            UIEventListener.Get(_skipButton).onClick += OnSkipClick;
            UIEventListener.Get(_difficultButton).onClick += OnDifficultClick;
            UIEventListener.Get(_group.gameObject).onClick += OnGroupClick;
            UIEventListener.Get(_shopButton).onClick += OnShopClick;
            UIEventListener.Get(_awardButton).onClick += OnAwardClick;
            UIEventListener.Get(_rankButton).onClick += OnRankClick;
            UIEventListener.Get(_skipFightButton.gameObject).onClick += OnSkipFightClick;

            GearFightManager.OnLogBack += OnLogBack;
            GearManager.OnSaveKits += OnSaveKits;
            GearManager.OnSaveScore += OnSaveScore;
            GearManager.OnPlay += OnPlayBlack;
            GearManager.OnDifficultSelect += OnDifficultSelect;
        }

        private void OnSkipFightClick(GameObject go)
        {
            // Toggles skipping of fight replays and saves the choice so Init can restore it.
            _skipFightButton.selected = !_skipFightButton.selected;
            HotfixPlayerPrefsUtil.SetGearSkipFight(_skipFightButton.selected);
        }

        private void OnDifficultSelect(uint obj)
        {
            RefreshDifficult();
        }

        /// <summary>
        /// Runs when play starts: clears any half-finished pairing from a previous run and asks for
        /// defence info for every team member except the local player. The remove-then-add keeps
        /// exactly one OnDefenceInfoBack subscription.
        /// </summary>
        private void OnPlayBlack()
        {
            _otherList.Clear();
            _otherUnitList.Clear();
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
            FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;

            for (int i = 0; i < GearManager.teamList.Count; i++)
            {
                GearTeamInfo info = GearManager.teamList[i];
                if (info.userId != UserManager.roleId)
                {
                    FightManager.formationHandler.RequestOpponentDefenseInfo(info.userId, string.Empty, info.fightType);
                }
            }
        }

        private void OnDefenceInfoBack(ArenaDefenceInfo info)
        {
            // Info whose formation type is not one of the gear formations is ignored.
            if(info != null && GearManager.formationIds.Contains(info.fightWayType))
            {
                // A team unit that is already waiting gets its hero attached and stops waiting;
                // otherwise the info is kept until AddTeam creates the unit.
                GearFightUnit unit = _otherUnitList.Find(p => p.unitId == info.userId && p.fightType == info.fightWayType);
                if (unit != null)
                {
                    GearFightManager.AddOtherHero(unit, info);
                    _otherUnitList.Remove(unit);
                }
                else
                {
                    _otherList.Add(info);
                }
            }
        }

        private void OnRankClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GearRankPanel);
        }

        private void OnSaveScore()
        {
            _scoreLabel.text = GearManager.maxScore.ToString();
        }

        /// <summary>
        /// Skipping stops the animated replay and polls every 0.5 s until the whole log is in.
        /// Before playback has started, only the loading indicator is shown, and OnLogBack then
        /// sees it and goes to TimeoutInvoke instead of animating.
        /// </summary>
        private void OnSkipClick(GameObject go)
        {
            _playLoading.SetActive(true);
            if (GearFightManager.index > 0)
            {
                if (_coroutine != null)
                {
                    Tick.StopCoroutineInvoke(_coroutine);
                    _coroutine = null;
                }
                Tick.AddTimeoutInvoke(TimeoutInvoke, 0.5f);
            }
        }

        /// <summary>
        /// Once the log is complete, the pending timer is cancelled and the result is shown;
        /// otherwise the poll is re-armed and more log is requested. The explicit removal covers
        /// calls from OnLogBack while a timer is still pending.
        /// </summary>
        private void TimeoutInvoke()
        {
            if (GearFightManager.logOver)
            {
                ToOver();

                Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            }
            else
            {
                Tick.AddTimeoutInvoke(TimeoutInvoke, 0.5f);
                GearFightManager.ReqGetLog();
            }
        }

        /// <summary>
        /// Ends a playback: stops the coroutine, restores the pre-play buttons, lets
        /// GearFightManager finish, updates treasure counts, opens the result panel and rebuilds
        /// the board through Init.
        /// </summary>
        private void ToOver()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }

            _isPlaying = false;

            _playLoading.SetActive(false);
            _goButton.SetActive(true);
            _playing.SetActive(false);
            _skipButton.SetActive(false);
            GearFightManager.ToOver();
            RefreshTreasure();

            _numLabel.text = _levelDef.maxRound.ToString();


            UIManager.ShowModule(HotfixUIModuleName.GearResultPanel);
            Init();
        }

        private void OnSaveKits()
        {
            RefreshKits();
        }

        private void OnAwardClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GearAwardPanel, _levelDef);
        }

        private void OnShopClick(GameObject go)
        {
            UIManager.ShowModule("ShopNewPanel", HotfixShopType.Gear);
        }

        /// <summary>
        /// Runs when log data arrives. While skipping, it goes to the skip poll. Otherwise it
        /// starts the playback coroutine unless one is already running.
        /// </summary>
        private void OnLogBack()
        {
            if (_playLoading.activeSelf)
            {
                TimeoutInvoke();
            }
            else
            {
                if (!_isPlaying)
                {
                    _isPlaying = true;

                    // At index 0 this is a fresh run: the setup start, patrol and kit items are
                    // released because the log adds its own units and kits, and team numbering
                    // restarts from 1. Blocked cells and route arrows stay in place.
                    if (GearFightManager.index == 0)
                    {
                        GearFightManager.suspend = false;

                        for (int i = 0; i < _itemList.Count; i++)
                        {
                            ToLoop(_itemList[i]);
                        }
                        _itemList.Clear();

                        for (int i = 0; i < _kitsList.Count; i++)
                        {
                            ToLoop(_kitsList[i]);
                        }
                        _kitsList.Clear();

                        _isWait = false;

                        _pos = 0;

                        _goButton.SetActive(false);
                        _skipButton.SetActive(true);
                    }

                    if (_coroutine != null)
                    {
                        Tick.StopCoroutineInvoke(_coroutine);
                        _coroutine = null;
                    }

                    _playing.SetActive(true);
                    _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
                }
            }
        }

        /// <summary>
        /// Replays one log entry per pass and then advances GearFightManager.index; Count is read
        /// on every pass, so entries appended while it runs are still played. Entry types without a
        /// case here are skipped, and only the index moves.
        /// </summary>
        private IEnumerator CoroutineInvoke()
        {
            while (GearFightManager.index < GearFightManager.logList.Count)
            {
                // With _isWait on, each step waits 0.1 s; while suspend is set, the continue
                // repeats the wait without advancing, until something clears suspend
                // (OnResultClose does so after the skip-mode result panel).
                if (_isWait)
                {
                    yield return _wait;
                    if (GearFightManager.suspend)
                    {
                        continue;
                    }
                }

                GearFightBase fightBase = GearFightManager.logList[GearFightManager.index];

                switch (fightBase.type)
                {
                    // Round entry: round 1 shows the start banner and later rounds show the round
                    // text, with kit cells rearranged for 1 s. The first banner turns on the
                    // per-step delay; round 0 only updates the labels.
                    case 1:
                        GearFightRound round = fightBase as GearFightRound;
                        _numLabel.text = string.Format("{0}/{1}", round.round, _levelDef.maxRound);
                        GearFightManager.round = round.round;
                        if (round.round > 0)
                        {
                            if (round.round == 1)
                            {
                                _start.SetActive(true);
                            }
                            else
                            {
                                _roundLabel.gameObject.SetActive(true);
                                _roundLabel.text = string.Format(LangDefined.GetText("第{0}回合"), round.round);
                            }

                            KitsOverlap();

                            yield return _wait2;

                            _isWait = true;
                            _start.SetActive(false);
                            _roundLabel.gameObject.SetActive(false);
                        }
                        break;

                    case 2:
                        // Enemy entry: the item's patrolId is copied onto the unit so its route
                        // arrows can be hidden when it dies. During round 0 the enemy is only
                        // placed; in later rounds its cell is rearranged and a 1 s spawn effect
                        // plays.
                        GearFightUnit enemy = AddEnemy(fightBase);
                        if (enemy != null)
                        {
                            GearMainItem enemyItem = Find(_itemList, enemy);
                            if (enemyItem != null)
                            {
                                enemy.patrolId = enemyItem.patrolId;
                            }

                            if (GearFightManager.round > 0)
                            {
                                BoxItemOverlap(enemy.boxId);

                                if (enemyItem != null)
                                {
                                    enemyItem.AddEffect(AddEnemyEffect, false);
                                    yield return _wait3;
                                    enemyItem.RemoveEffect(AddEnemyEffect);
                                }
                            }
                        }

                        break;

                    case 3:

                        // Team entries are numbered in the order they appear in the log.
                        _pos++;

                        AddTeam(fightBase, _pos);
                        break;

                    case 4:
                        GearFightAddKits addKits = fightBase as GearFightAddKits;
                        // Kits added by the log are also recorded in GearFightManager.kitsList so
                        // that a resume can redraw them.
                        GearFightManager.kitsList.Add(addKits);
                        AddKits(addKits);
                        break;

                    case 5:
                        // Move entry: the tween starts toward the target cell, the item's in-cell
                        // offset is reset, and the old cell is rearranged without it, since Move
                        // already changed the item's boxId. After the 0.4 s tween the item is
                        // snapped to the exact centre and the new cell is rearranged.
                        GearFightMove move = fightBase as GearFightMove;
                        GearMapPointDefinition movePoint = _map.GetPoint(move.boxId);
                        if (movePoint != null)
                        {
                            GearFightUnit movedUnit = GearFightManager.GetUnit(move.uid);
                            if (movedUnit != null)
                            {
                                GearMainItem moveItem = Find(_itemList, movedUnit);
                                if (moveItem != null)
                                {
                                    Move(moveItem, movePoint);
                                    moveItem.SetPos(0, 0, 1);
                                    uint lastBoxId = movedUnit.boxId;
                                    movedUnit.boxId = move.boxId;


                                    BoxItemOverlap(lastBoxId);
                                    yield return _waitMove;

                                    SetPos(moveItem, movePoint.boxPos);
                                    BoxItemOverlap(moveItem.boxId);
                                }
                            }
                        }
                        break;

                    case 6:
                        // Death entry: a treasure unit adds to the treasure count for its param1
                        // kind and shows box effect 1 for kind 1, otherwise box effect 2, followed
                        // by a score tip. Any other unit shows the death effect, which is not
                        // removed here but is cleared by ToLoop's RemoveAllEffect.
                        GearFightDeath death = fightBase as GearFightDeath;

                        GearFightUnit unit = GearFightManager.GetUnit(death.uid);
                        if (unit != null)
                        {
                            GearMainItem item = Find(_itemList, unit);

                            string tips = string.Empty;

                            if (unit.unitDef != null)
                            {
                                if (unit.unitDef.type == GearUnitDefinition.Treasure)
                                {
                                    tips = string.Format(LangDefined.GetText("积分+{0}"), unit.unitDef.score);
                                    GearFightManager.AddTreasure(unit.unitDef.param1);
                                    RefreshTreasure();

                                    if (item != null)
                                    {
                                        if (unit.unitDef.param1 == 1)
                                        {
                                            item.AddEffect(BoxEffect1, false);
                                        }
                                        else
                                        {
                                            item.AddEffect(BoxEffect2, false);
                                        }
                                    }
                                }
                                else if (item != null)
                                {
                                    item.AddEffect(DeathEnemyEffect, false);
                                }
                            }

                            yield return _wait2;

                            if (item != null)
                            {
                                item.RemoveEffect(BoxEffect1);
                                item.RemoveEffect(BoxEffect2);

                                if (!string.IsNullOrEmpty(tips))
                                {
                                    item.SetTips(tips);
                                    yield return _wait2;
                                }
                            }

                            // A dead patrol unit's route arrows are hidden.
                            if(unit.patrolId != 0)
                            {
                                for(int i = 0; i < _arrowList.Count; i++)
                                {
                                    if(_arrowList[i].patrolId == unit.patrolId)
                                    {
                                        _arrowList[i].tf.gameObject.SetActive(false);
                                    }
                                }
                            }

                            if(item != null)
                            {
                                // The item's boxId is still readable after pooling, so its old
                                // cell can be rearranged; the unit is also dropped from unitList
                                // so a resume does not recreate it.
                                _itemList.Remove(item);
                                ToLoop(item);
                                BoxItemOverlap(item.boxId);
                            }

                            GearFightManager.unitList.Remove(unit);
                        }
                        break;
                    case 7:
                        // HP entry: HP is always applied. The first entry carrying a new nonzero
                        // vcrId plays a 1 s hit effect, records the id so later entries of the
                        // same fight skip this block, and suspends the loop after this entry.
                        GearFightHpChange hpChange = fightBase as GearFightHpChange;
                        GearFightManager.SetHp(hpChange);

                        if (hpChange.vcrId != 0 && GearFightManager.vcrId != hpChange.vcrId)
                        {
                            GearFightUnit hitUnit = GearFightManager.GetUnit(hpChange.uid);
                            if(hitUnit != null)
                            {
                                GearMainItem item = Find(_itemList, hitUnit);
                                if(item != null)
                                {
                                    item.AddEffect(FightEffect, true);
                                    yield return _wait3;
                                    item.RemoveEffect(FightEffect);
                                }
                            }


                            GearFightManager.vcrId = hpChange.vcrId;

                            _isWait = true;
                            GearFightManager.suspend = true;

                            // Without skipping, the fight replay is played. With skipping, the
                            // result panel is shown instead, and the fight counts as won only when
                            // the next entry is a death of a type-3 unit with the same vcrId.
                            if (!_skipFightButton.selected)
                            {
                                VcrManager.PlayVcr(hpChange.vcrId, 81);
                            }
                            else
                            {
                                bool isWin = false;
                                int nextIndex = GearFightManager.index + 1;
                                if (nextIndex < GearFightManager.logList.Count)
                                {
                                    GearFightBase nextLog = GearFightManager.logList[nextIndex];
                                    if (nextLog.type == 6)
                                    {
                                        GearFightDeath nextDeath = nextLog as GearFightDeath;
                                        GearFightUnit deathUnit = GearFightManager.GetUnit(nextDeath.uid);
                                        if (deathUnit != null
                                            && GearFightManager.vcrId == nextDeath.vcrId
                                            && deathUnit.type == 3)
                                        {
                                            isWin = true;
                                        }
                                    }
                                }
                                BattleResultInfo info = new BattleResultInfo();
                                info.emptyHotObject = new Dictionary<string, object>();
                                ((Dictionary<string, object>)info.emptyHotObject)["GearVctId"] = GearFightManager.vcrId;
                                info.isWin = isWin;

                                // Remove-then-add keeps a single OnResultClose listener, whose job
                                // is to clear suspend and let playback continue.
                                UIManager.RemoveEventListener("AdventureResultPanel", "OnClose", OnResultClose);
                                UIManager.AddEventListener("AdventureResultPanel", "OnClose", OnResultClose);
                                UIManager.ShowModule("AdventureResultPanel", info);
                            }
                        }
                        break;
                    case 8:
                        GearFightAddBuff addBuff = fightBase as GearFightAddBuff;
                        GearFightUnit addBuffUnit = GearFightManager.GetUnit(addBuff.unitUid);
                        if (addBuffUnit != null)
                        {
                            addBuffUnit.AddBuff(addBuff);

                            // Buff visuals (the invisibility effect and the tip) are shown only
                            // for units whose definition has a nonzero sectionId.
                            if (addBuffUnit.unitDef != null && addBuffUnit.unitDef.sectionId != 0)
                            {
                                GearMainItem item = Find(_itemList, addBuffUnit);
                                if (item != null)
                                {
                                    if (addBuff.buffDef != null
                                        && addBuff.buffDef.type == GearBuffDefinition.Invisible)
                                    {
                                        item.AddEffect(InvisibleEffect, false);
                                    }

                                    item.SetTips(addBuff.buffDef);
                                }
                            }
                        }
                        break;

                    case 9:
                        GearFightRemoveBuff removeBuff = fightBase as GearFightRemoveBuff;
                        GearFightUnit removeBuffUnit = GearFightManager.GetUnit(removeBuff.unitUid);
                        if (removeBuffUnit != null)
                        {
                            GearMainItem item = Find(_itemList, removeBuffUnit);
                            if (item != null)
                            {
                                // isInvisible is read before this buff is removed from the unit,
                                // and the effect is removed only when it reports false.
                                if (removeBuff.buffDef != null
                                    && removeBuff.buffDef.type == GearBuffDefinition.Invisible
                                    && !removeBuffUnit.isInvisible)
                                {
                                    item.RemoveEffect(InvisibleEffect);
                                }
                            }
                            removeBuffUnit.RemoveBuff(removeBuff.uid);
                        }
                        break;

                    case 10:
                        // Kit trigger entry: shows the kit's name in a localized trigger tip on
                        // its item for 1 s.
                        GearFightKitsStart kitsStart = fightBase as GearFightKitsStart;
                        GearMainItem startKitsItem = FindKits(_kitsList, kitsStart.uid);

                        GearFightAddKits startedKits = GearFightManager.kitsList.Find(p => p.uid == kitsStart.uid);
                        if (startedKits != null && startedKits.kitsDef != null)
                        {
                            startKitsItem.SetTips(string.Format(LangDefined.GetText("{0}触发"), startedKits.kitsDef.name));
                            yield return _wait2;
                        }

                        break;

                    case 11:
                        GearFightKitsEnd kitsEnd = fightBase as GearFightKitsEnd;
                        GearMainItem endKitsItem = FindKits(_kitsList, kitsEnd.uid);

                        // Kit end entry: the kit leaves both GearFightManager.kitsList and the
                        // board, and its cell is rearranged.
                        GearFightAddKits endedKits = GearFightManager.kitsList.Find(p => p.uid == kitsEnd.uid);
                        if (endedKits != null)
                        {
                            GearFightManager.kitsList.Remove(endedKits);
                        }

                        if (endKitsItem != null)
                        {
                            ToLoop(endKitsItem);
                            _kitsList.Remove(endKitsItem);
                            BoxItemOverlap(endKitsItem.boxId);
                        }

                        break;
                    case 12:
                        // Direction entry: stores the new direction on the unit and redraws the
                        // item's texture.
                        GearFightDirection dir = fightBase as GearFightDirection;
                        GearFightUnit dirUnit = GearFightManager.GetUnit(dir.uid);
                        if (dirUnit != null)
                        {
                            dirUnit.direction = dir.param;
                            GearMainItem item = Find(_itemList, dirUnit);
                            if (item != null)
                            {
                                item.SetTexture();
                            }
                        }
                        break;
                    case 14:
                        // Skill entry: shows the skill name as a tip for 1 s.
                        GearFightSkillStart skillStart = fightBase as GearFightSkillStart;
                        GearFightUnit skillUnit = GearFightManager.GetUnit(skillStart.uid);
                        if(skillUnit != null)
                        {
                            GearMainItem item = Find(_itemList, skillUnit);
                            if(item != null && skillStart.skillDef != null)
                            {
                                item.SetTips(skillStart.skillDef.name);
                                yield return _wait2;
                            }
                        }
                        break;
                }
                GearFightManager.index++;
            }

            // Out of entries: if the log is not finished, more is requested, and OnLogBack will
            // start a new coroutine from the current index; otherwise the run ends.
            _isPlaying = false;
            if (!GearFightManager.logOver)
            {
                GearFightManager.ReqGetLog();
            }
            else
            {
                ToOver();
            }

            _coroutine = null;
        }

        /// <summary>
        /// Closing the skip-mode result panel lets the polling loop continue.
        /// </summary>
        private void OnResultClose(object obj)
        {
            GearFightManager.suspend = false;
        }

        /// <summary>
        /// Places a kit item for a log entry; the uid is stored so kit start and end entries can
        /// find it. A box missing from the map adds nothing.
        /// </summary>
        private void AddKits(GearFightAddKits addKits)
        {
            GearMapPointDefinition point = _map.GetPoint(addKits.boxId);
            if (point != null)
            {
                GearMainItem kitsItem = GetLoop();
                kitsItem.Init(point, null, false);
                kitsItem.sort = 3;
                kitsItem.SetKitsTex(addKits.kitsId, addKits.param);
                kitsItem.uid = addKits.uid;
                SetPos(kitsItem, point.boxPos);
                _kitsList.Add(kitsItem);
            }
        }

        /// <summary>
        /// Places a team from a log entry and attaches its hero: the local player's own team is
        /// registered directly, and other players' teams are paired with defence info that has
        /// already arrived or left waiting for it.
        /// </summary>
        private void AddTeam(GearFightBase fightBase, int pos)
        {
            GearFightAddTeam addTeam = fightBase as GearFightAddTeam;
            GearFightUnit team = AddTeam(addTeam.boxId, addTeam.uid,
                addTeam.userId, addTeam.fightType, pos);
            if (team != null)
            {
                team.skillId = addTeam.skillId;

                if (team.unitId == UserManager.roleId)
                {
                    GearFightManager.AddMyHero(team);
                }
                else
                {
                    ArenaDefenceInfo info = _otherList.Find(p => p.userId == team.unitId && p.fightWayType == team.fightType);
                    if (info != null)
                    {
                        GearFightManager.AddOtherHero(team, info);
                        _otherList.Remove(info);
                    }
                    else
                    {
                        _otherUnitList.Add(team);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the team unit (type 2) and its item with sort 0, so teams come first in a shared
        /// cell, labelled with its position number. A unit without a direction takes the point's
        /// param; an unknown box returns null and places nothing.
        /// </summary>
        private GearFightUnit AddTeam(uint boxId, uint uid, uint userId, int fightType, int pos)
        {
            GearMapPointDefinition point = _map.GetPoint(boxId);
            if (point != null)
            {
                GearFightUnit unit = GearFightManager.AddUint(uid);
                unit.unitId = userId;
                unit.fightType = fightType;
                unit.type = 2;
                unit.boxId = boxId;
                unit.pos = pos;

                if (unit.direction == 0)
                {
                    unit.direction = point.param.ToInt32();
                }

                GearMainItem teamItem = GetLoop();
                teamItem.Init(point, unit, true);
                teamItem.sort = 0;
                teamItem.isTrigger = true;
                SetPos(teamItem, point.boxPos);
                teamItem.SetOneTexture(texMount.GetTexture("Start"));
                teamItem.desLabel = pos.ToString();
                _itemList.Add(teamItem);
                return unit;
            }
            return null;
        }

        /// <summary>
        /// Only log-driven enemies are registered as defenders; the resume path in Init calls the
        /// box-based overload directly.
        /// </summary>
        private GearFightUnit AddEnemy(GearFightBase fightBase)
        {
            GearFightAddEnemy fightAdd = fightBase as GearFightAddEnemy;

            GearFightUnit unit = AddEnemy(fightAdd.boxId, fightAdd.uid, fightAdd.unitId);
            if(unit != null)
            {
                GearFightManager.AddDefHero(unit);
            }
            return unit;
        }

        /// <summary>
        /// Creates the enemy unit (type 3) and its item with sort 1; an unknown box returns null
        /// and places nothing.
        /// </summary>
        private GearFightUnit AddEnemy(uint boxId, uint uid, uint unitId)
        {
            GearMapPointDefinition point = _map.GetPoint(boxId);
            if (point != null)
            {
                GearFightUnit unit = GearFightManager.AddUint(uid);
                unit.unitId = unitId;
                unit.type = 3;
                unit.boxId = boxId;

                GearMainItem enemyItem = GetLoop();
                enemyItem.Init(point, unit, true);
                enemyItem.sort = 1;
                enemyItem.isTrigger = true;
                SetPos(enemyItem, point.boxPos);
                _itemList.Add(enemyItem);
                return unit;
            }
            return null;
        }

        private void RefreshTreasure()
        {
            // Shows the counts of the two treasure kinds, 1 and 2.
            _boxLabel1.text = GearFightManager.GetTreasure(1).ToString();
            _boxLabel2.text = GearFightManager.GetTreasure(2).ToString();
        }

        /// <summary>
        /// Returns the first item whose fight unit is this exact reference, or null.
        /// </summary>
        private GearMainItem Find(List<GearMainItem> list, GearFightUnit unit)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].fight == unit)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first kit item with this uid, or null.
        /// </summary>
        private GearMainItem FindKits(List<GearMainItem> list, uint uid)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].uid == uid)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Starts a tween from the item's current position to the target cell centre. boxId changes
        /// at once, so the old cell can be rearranged without this item while it is still moving.
        /// </summary>
        private void Move(GearMainItem item, GearMapPointDefinition point)
        {
            item.tween.to = new Vector3((point.boxPos[1] - 1) * interval + radius, -(point.boxPos[0] - 1) * interval - radius, 0);
            item.tween.from = item.transform.localPosition;
            item.tween.ResetToStart();
            item.tween.PlayForward();
            item.tween.duration = 0.4f;
            item.boxId = point.boxId;
        }

        /// <summary>
        /// Opens kit placement for the clicked cell, only while the mode is open and before
        /// playback starts (index 0).
        /// </summary>
        private void OnGroupClick(GameObject go)
        {
            if (!GearManager.IsOpen(true))
            {
                return;
            }

            if (GearFightManager.index != 0)
            {
                return;
            }

            Vector3 pos = UIManager.camera.ScreenToWorldPoint(Input.mousePosition);
            pos = _group.InverseTransformPoint(pos);

            // The board extends right and down from the group origin, so only positive x and
            // negative y can hit a cell. Local (250, -130) gives col 250/110+1 = 3 and row
            // 130/110+1 = 2.
            if (pos.x > 0 && pos.y < 0)
            {
                int row = (int)(-pos.y / interval) + 1;
                int col = (int)(pos.x / interval) + 1;
                GearMapPointDefinition pointDef = _map.GetBox(row, col);
                if (pointDef != null)
                {
                    // Point types 1 and 3 both open kit selection with the point and the level;
                    // other cells, or no point found, do nothing.
                    if (pointDef.type == 1)
                    {
                        UIManager.ShowModule(HotfixUIModuleName.GearKitsSelectPanel, new object[] { pointDef, _levelDef });
                    }
                    else if (pointDef.type == 3)
                    {
                        UIManager.ShowModule(HotfixUIModuleName.GearKitsSelectPanel, new object[] { pointDef, _levelDef });
                    }
                }
            }
        }

        /// <summary>
        /// Opens difficulty selection only while the mode is open.
        /// </summary>
        private void OnDifficultClick(GameObject go)
        {
            if (!GearManager.IsOpen(true))
            {
                return;
            }

            UIManager.ShowModule(HotfixUIModuleName.GearDifficultPanel);
        }

        /// <summary>
        /// Checks before play, in order: a difficulty is chosen (otherwise the difficulty panel
        /// opens), a room is joined, the team is saved, the team is complete, and the team-skill
        /// check passes. Each failed check shows a 1 s tip and stops; once all pass, play is
        /// requested for the level id.
        /// </summary>
        private void OnGoClick(GameObject go)
        {
            if (!GearManager.IsOpen(true))
            {
                return;
            }

            if (_levelDef != null)
            {
                if (GearManager.difficultId == 0)
                {
                    UIManager.ShowModule(HotfixUIModuleName.GearDifficultPanel);
                    return;
                }
                else if (GearManager.roomInfo == null)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先加入房间"), 1f);
                    return;
                }
                else if (!GearManager.IsTeamSave())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先设置队伍"), 1f);
                    return;
                }
                else if (!GearManager.IsTeamComplete())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("队伍不满,请设置队伍"), 1f);
                    return;
                }
                else if (!GearManager.IsTeamSkill())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("队伍技能消耗不足,请前往设置队伍"), 1f);
                    return;
                }

                GearManager.ReqPlay(_levelDef.id);
            }
        }

        public override void Start()
        {
        }
    }
}
