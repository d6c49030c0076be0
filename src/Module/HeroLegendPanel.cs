/*
 * Drives the hero-legend screen for the HeroLegendData that HeroLegendManager reports as selected.
 * Awake binds child objects, Init fills the header, story list and map and may start the opening
 * dialog, and the On* handlers react to button clicks and manager events. The map nodes, roads,
 * story buttons and detail entries come from pooled items that the Get* methods create on demand
 * and reuse by index. A level node or road is shown when the selected difficulty is above the
 * node's difficulty, the level has a passed record, or HeroLegendManager.CanFightLevel allows it;
 * several methods repeat this test. _curDeep holds the depth listed in the detail group, and
 * showNodesTemp remembers which node was centred at each depth.
 */
using Qingame;
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroLegendPanel : IGameHotFixPanelInterface
    {
        public static int difficultTemp;
        public const int TestMapNodePos = 1001;
        private UIPreviewLoader texture;
        private UIPreviewLoader bgTexture;
        public Transform mapGroup;
        /// <summary>
        /// Pool of map node items. RefreshNodeShow fills it, and FindPreNodeItem searches it by
        /// parm when roads are drawn.
        /// </summary>
        public List<HeroLegendLevelNode> allNode = new List<HeroLegendLevelNode>();
        /// <summary>
        /// Pool of road items, filled from index 0 on each RefreshRoadShow; entries past the last
        /// road used are hidden.
        /// </summary>
        public List<HeroLegendLevelRoad> allRoad = new List<HeroLegendLevelRoad>();
        public UIDynamicLoader _nodePosLoader;
        public GameObject nodePos;
        public Transform nodeParent;
        public GameObject _allMapBtn;
        public Transform detailGroup;
        /// <summary>
        /// Pool of detail entries, filled from index 0 in RefreshDetailGroup after the depth's
        /// nodes have been reordered.
        /// </summary>
        public List<HeroLegendLevelDetialItem> detailItems = new List<HeroLegendLevelDetialItem>();
        public GameObject helpBtn;
        public GameObject diffcultChangeShow;
        public GameObject nomalDifficultShow;
        public UILabel _difficutLabel2;
        public GameObject diffcultchangeAlert;
        public UILabel _difficutChangleDesLabel;
        public GameObject alertConfirmBtn;
        public GameObject aleratMask;
        public UILabel _fightTimeLabel;
        public GameObject _shopBtn;
        public UILabel _shopTime;
        public HeroLegendHeroAwardShow heroAwardShow;
        /// <summary>
        /// Maps a depth to the dupId last placed in slot 1 of the detail list, so reopening that
        /// depth without a dupId centres the same node again.
        /// </summary>
        public Dictionary<int, uint> showNodesTemp = new Dictionary<int, uint>();
        /// <summary>
        /// Pool of story buttons, one per entry of the selected storyDef.storys.
        /// </summary>
        public List<HeroLegendStoryItem> storyBtns = new List<HeroLegendStoryItem>();
        // 生成代码开始     ---------------------------------------------------------------------
        private PrefabMount _perfabMount;
        private GameObject _heroLegendLevelDetail;
        private GameObject _heroLegendLevelNode;
        private GameObject _heroLegendStoryChooseItem;
        private GameObject _heroLegendMapRoad;
        private UILabel _heroLegendTillteLabel;
        private UIScrollView _storySv;
        private UIGrid _scrollViewGrid;
        private GameObject _heroStateBtn;
        private UILabel _difficutLabel;
        private GameObject _leftArrowBtn;
        private GameObject _RightArrowBtn;
        private UIScrollView _ScrollViewSv;
        private UIGrid _ScrollViewGrid;
        private GameObject _mapBtn;
        private GameObject _red;
        /// <summary>
        /// Reads the four item templates from PrefabMount by name and binds the fixed child paths.
        /// Every Get* pool method clones one of these templates, so this must run before any of
        /// them.
        /// </summary>
        private void GenAwake()
        {
            maskClickClose = false;
            _perfabMount = transform.GetComponent<PrefabMount>();
            _heroLegendLevelDetail = _perfabMount.GetGameObject("HeroLegendLevelDetail");
            _heroLegendLevelNode = _perfabMount.GetGameObject("HeroLegendLevelNode");
            _heroLegendStoryChooseItem = _perfabMount.GetGameObject("HeroLegendStoryChooseItem");
            _heroLegendMapRoad = _perfabMount.GetGameObject("HeroLegendMapRoad");
            _heroLegendTillteLabel = transform.Find("_heroLegendTillteLabel").GetComponent<UILabel>();
            _storySv = transform.Find("story/Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = transform.Find("story/Scroll View/Grid").GetComponent<UIGrid>();
            _heroStateBtn = transform.Find("_heroStateBtn").gameObject;
            _difficutLabel = transform.Find("difficut/sprite/_difficutLabel").GetComponent<UILabel>();
            _leftArrowBtn = transform.Find("LevelDetailGroup/Left/_leftArrowBtn").gameObject;
            _RightArrowBtn = transform.Find("LevelDetailGroup/Right/_RightArrowBtn").gameObject;
            _ScrollViewSv = transform.Find("LevelDetailGroup/_Scroll View").GetComponent<UIScrollView>();
            _ScrollViewGrid = transform.Find("LevelDetailGroup/_Scroll View/Grid").GetComponent<UIGrid>();
            _mapBtn = transform.Find("LevelDetailGroup/_mapBtn").gameObject;
        }

        // ----------------------------------------------------------------------- 生成代码结束
        public override void Awake()
        {
            // The generated bindings run first, so templates and labels exist before the rest of
            // Awake or any refresh reads them.
            GenAwake();

            mapGroup = transform.Find("MapPanelGroup");
            _nodePosLoader = mapGroup.AddComponent<UIDynamicLoader>();
            nodeParent = transform.Find("MapPanelGroup/Pos");
            detailGroup = transform.Find("LevelDetailGroup");
            // Both preview loaders are added here and receive their asset path and resource id
            // later: texture in Init, bgTexture in RefreshMapNode.
            texture = transform.Find("_heroLegendTexture").AddComponent<UIPreviewLoader>();
            bgTexture = transform.Find("BgTexture").AddComponent<UIPreviewLoader>();
            helpBtn = transform.Find("Title/HelpBtn").gameObject;
            diffcultChangeShow = transform.Find("difficutShow").gameObject;
            _difficutLabel2 = transform.Find("difficutShow/sprite/_difficutLabel").GetComponent<UILabel>();
            _difficutChangleDesLabel = transform.Find("DifficultChangeAlertPanel/label").GetComponent<UILabel>();
            diffcultchangeAlert = transform.Find("DifficultChangeAlertPanel").gameObject;
            alertConfirmBtn = transform.Find("DifficultChangeAlertPanel/_confirmBtn").gameObject;
            aleratMask = transform.Find("DifficultChangeAlertPanel/mask").gameObject;
            nomalDifficultShow = transform.Find("difficut").gameObject;
            _fightTimeLabel = transform.Find("fightTime").GetComponent<UILabel>();
            // Gives the difficulty-change alert's UIPanel order 18 through UIUtil, so its layering
            // is set apart from the rest of the panel.
            UIUtil.UpdatePanelOrder(diffcultchangeAlert.GetComponent<UIPanel>(),18);

            _allMapBtn = transform.Find("MapPanelGroup/_allMapBtn").gameObject;
            _red = transform.Find("_heroStateBtn/red").gameObject;
            _shopBtn = transform.Find("_shopBtn").gameObject;
            _shopTime = transform.Find("_shopBtn/_shopTime").GetComponent<UILabel>();

            // The award group is activated before HeroLegendHeroAwardShow is attached to it.
            // RefreshUI then shows or hides it depending on the time definition's units.
            transform.Find("_heroAwardGroup").gameObject.SetActive(true);
            heroAwardShow = HotfixUIUtil.GetOrAddHotfixItemComponent<HeroLegendHeroAwardShow>(transform.Find("_heroAwardGroup"));
        }

        /// <summary>
        /// Runs each time the panel opens. It loads the small preview for the selected time's
        /// resId, refreshes the header, and may play the first story once. It then resets the
        /// difficulty widgets, handles any pending story or difficulty change, fills the story list
        /// and map, and may ask for a shop refresh.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            HeroLegendData selectData = HeroLegendManager.GetSelectData();
            texture.Init(HotfixAssetChildPath.PreviewHeroLegendSmall, selectData.timeDef.resId);
            RefreshUI();
            // A per-TimeId player-prefs flag makes the first story play only once. The flag is set
            // before StartDialogCantSkip is called, and only when the player is on difficulty 1
            // with no level records. The current-data branch and the other branch apply the same
            // test.
            if (!HotfixPlayerPrefsUtil.GetHeroLegendDialog(selectData.TimeId))
            {
                if (selectData == HeroLegendManager.GetCurData())
                {
                    if (selectData.curDiffcut == 1 && selectData.LevelDatas.Count == 0)
                    {
                        HotfixPlayerPrefsUtil.SetHeroLegendDialog(selectData.TimeId);
                        HotDialogManager.StartDialogCantSkip(selectData.storyDef.storys[0].diaLogId);
                    }
                }
                else
                {
                    if (selectData.curDiffcut == 1 && selectData.LevelDatas.Count == 0)
                    {
                        HotfixPlayerPrefsUtil.SetHeroLegendDialog(selectData.TimeId);
                        HotDialogManager.StartDialogCantSkip(selectData.storyDef.storys[0].diaLogId);
                    }
                }
            }
            // Resets to the plain difficulty label, with the alert and the changed-difficulty
            // label hidden. CheckPlayDialogAndDifficultChange may switch these right after.
            nomalDifficultShow.gameObject.SetActive(true);
            diffcultchangeAlert.gameObject.SetActive(false);
            diffcultChangeShow.gameObject.SetActive(false);
            CheckPlayDialogAndDifficultChange();
            RefreshStoryList();
            ShowMapGroup();
            var isCurCycle = HeroLegendManager.IsCurCycle(selectData.TimeId);
            if (isCurCycle)
            {
                // The shop counts as open while it has items and ShopLastTime plus
                // heroLegend_shopDuration seconds is later than server local time. For example,
                // with a duration of 3600 and a last time of 10:00, it stays open until 11:00.
                bool canRefrshFree = selectData.otherData.shopInfo.Count > 0 && selectData.otherData.shopInfo.Count > 0 && selectData.otherData.ShopLastTime.AddSeconds(HotProjectDefined.heroLegend_shopDuration) > TimeManager.GetServerLocalDateTime();
                bool canRefrshShop = selectData.otherData._useShopTime < HotProjectDefined.heroLegend_shopTimesLimit;
                bool refreshDiffcut = selectData.curDiffcut > selectData.diffcultDef.difficulty;//关卡未刷新
                // A refresh is requested only in the current cycle, when no shop is open, fewer
                // than heroLegend_shopTimesLimit shop uses have been spent, and curDiffcut is
                // above the loaded definition's difficulty.
                if (isCurCycle && !canRefrshFree && canRefrshShop && refreshDiffcut)
                {
                    HeroLegendManager.ReqRefreshShop();
                }
            }
        }

        /// <summary>
        /// Shows the red dot on the hero-state button when HeroLegendHeroListPanel.HaveDieRed is
        /// true for the selected time id. It does nothing when no data is selected.
        /// </summary>
        public void RefreshRed()
        {
            var data = HeroLegendManager.GetSelectData();
            if (data != null)
            {
                _red.gameObject.SetActive(HeroLegendHeroListPanel.HaveDieRed(data.timeDef.id));
            }
        }

        /// <summary>
        /// Refreshes the header from the selected data: red dot, shop button, difficulty and title
        /// labels, award group and remaining challenge count. It is called from Init and from most
        /// manager events.
        /// </summary>
        public void RefreshUI()
        {
            RefreshRed();
            var selectLevel = HeroLegendManager.GetSelectData();
            if (selectLevel != null)
            {
                // Same open-shop test as Init. For example, with a 7200-second duration and a last
                // time of 12:00, the button stays visible until 14:00.
                if (selectLevel.otherData.shopInfo.Count > 0 && selectLevel.otherData.ShopLastTime.AddSeconds(HotProjectDefined.heroLegend_shopDuration) > TimeManager.GetServerLocalDateTime())
                {
                    _shopBtn.gameObject.SetActive(true);
                }
                else
                {
                    _shopBtn.gameObject.SetActive(false);
                }
                _difficutLabel.text = string.Format(LangDefined.GetText("难度{0} {1}"), selectLevel.diffcultDef.difficulty, selectLevel.diffcultDef.difficultyName);
                _heroLegendTillteLabel.text = selectLevel.timeDef.name;
                // The award group appears only when timeDef.unit is non-null and has at least one
                // entry.
                if (selectLevel.timeDef.unit != null && selectLevel.timeDef.unit.Length != 0)
                {
                    //带有英雄奖励
                    heroAwardShow.gameObject.SetActive(true);

                    heroAwardShow.RefreshUI();
                }
                else
                {
                    heroAwardShow.gameObject.SetActive(false);
                }
            }

            _fightTimeLabel.text = string.Format(LangDefined.GetText("剩余挑战次数:{0}"), selectLevel.GetFightTime());
            // Runs the countdown once now, so the shop label is filled before the first one-second
            // tick.
            TimeScondsTick();
        }

        /// <summary>
        /// Hides the detail group, shows the map group and rebuilds the nodes and roads. Init,
        /// OnInitInfoBack and the map button all go through here.
        /// </summary>
        private void ShowMapGroup()
        {
            detailGroup.gameObject.SetActive(false);
            mapGroup.gameObject.SetActive(true);
            RefreshMap();
        }

        private void ShowDetail(HeroLegendLevelNodeDefintion level)
        {
            // Opens HeroLegendSingleStagePanel, passing the clicked node definition as its
            // argument.
            UIManager.ShowModule(HotfixUIModuleName.HeroLegendSingleStagePanel, level);
        }

        /// <summary>
        /// Depth currently listed in the detail group. RefreshDetailGroup sets it, and the arrow
        /// handlers step it by one.
        /// </summary>
        private int _curDeep;

        /// <summary>
        /// The left arrow shows for any depth above 0. The right arrow shows when some node at deep
        /// + 1 can be fought, has a passed record, or when the loaded difficulty is below
        /// curDiffcut. For example, at deep 2 with curDiffcut 3 and a loaded difficulty of 2, any
        /// node at depth 3 shows it.
        /// </summary>
        private void RefreshLeftRightBtn(int deep)
        {
            var selectLevel = HeroLegendManager.GetSelectData();
            var levelDef = selectLevel.diffcultDef;
            _leftArrowBtn.gameObject.SetActive(deep > 0);
            // When no node exists at deep + 1, the loop is skipped and the right arrow stays
            // hidden, which marks the deepest level.
            var nextLevels = selectLevel.diffcultDef.nodes.FindAll(p => p.deep == deep + 1);
            var leftBtnShow = false;
            if (nextLevels.Count > 0)
            {
                for (int i = 0; i < nextLevels.Count; i++)
                {
                    if (HeroLegendManager.CanFightLevel(nextLevels[i]))
                    {
                        leftBtnShow = true;
                        break;
                    }
                    var node = selectLevel.LevelDatas.Find(p => p.dupId == nextLevels[i].dupId);
                    if (levelDef.difficulty < selectLevel.curDiffcut
                        || (node != null && node.isPass))
                    {
                        leftBtnShow = true;
                        break;
                    }
                }
            }
            _RightArrowBtn.gameObject.SetActive(leftBtnShow);
        }

        /// <summary>
        /// Creates or reuses one story button per story and initialises it with its story
        /// definition.
        /// </summary>
        public void RefreshStoryList()
        {
            var sd = HeroLegendManager.GetSelectData().storyDef;
            for (var i = 0; i < sd.storys.Count; i++)
            {
                var level = GetStoryButton(i);
                level.gameObject.SetActive(true);
                level.Init(sd.storys[i]);
            }
            // Repositioning the grid lays out the changed items, and ResetPosition then returns
            // the scroll view to its start.
            _scrollViewGrid.Reposition();
            _storySv.ResetPosition();
        }

        /// <summary>
        /// Rebuilds only the map nodes and roads, through RefreshMapNode.
        /// </summary>
        public void RefreshMap()
        {
            RefreshMapNode();

        }

        /// <summary>
        /// Lists every node of the selected difficulty at depth curDeep. With more than two nodes,
        /// one is moved to index 1: the requested dupId if it is at this depth, or, when dupId is
        /// 0, the node remembered in showNodesTemp, else the first one. Entries are filled in list
        /// order, and leftover pooled entries are hidden.
        /// </summary>
        public void RefreshDetailGroup(int curDeep, uint dupId = 0)
        {
            _curDeep = curDeep;
            var selectLevel = HeroLegendManager.GetSelectData();
            var levelDef = selectLevel.levelDef;
            bool showCenter = false;
            if (selectLevel != null && levelDef != null)
            {
                var levelList = selectLevel.diffcultDef.nodes;

                var showLevel = levelList.FindAll(p => p.deep == _curDeep);
                // A non-zero dupId that is not at this depth leaves the order unchanged, and the
                // dupId == 0 branch below does not run for it either.
                if (dupId != 0 && showLevel.Count > 2)//中间的节点
                {
                    showCenter = SetChooseDupToCenter(curDeep, dupId, showCenter, showLevel);
                }

                if (dupId == 0 && showLevel.Count > 2)//中间的节点
                {
                    showCenter = SetChooeTempToCenter(curDeep, dupId, showCenter, showLevel);
                }

                for (var i = 0; i < showLevel.Count; i++)
                {
                    var level = showLevel[i];
                    var node = GetLevelDetailItem(i);
                    node.gameObject.SetActive(true);
                    node.Init(level);
                }

                for (var i = showLevel.Count; i < detailItems.Count; i++)
                {
                    detailItems[i].gameObject.SetActive(false);
                }

                _ScrollViewGrid.Reposition();
                _ScrollViewSv.ResetPosition();

                // Even counts of four or more shift left by half a cell width. For example, 4
                // entries with cellWidth 200 move 100 units. Odd counts and counts below 3 are not
                // shifted.
                if (showLevel.Count >= 3 && showLevel.Count % 2 == 0)   //偶数使其向左偏一个间距
                {
                    // The shift comes after Reposition and ResetPosition, so it is applied to the
                    // freshly reset position.
                    _ScrollViewSv.MoveRelative(Vector3.left * _ScrollViewGrid.cellWidth * 0.5f); //左偏移cell宽度的1/2
                }
            }
        }

        /// <summary>
        /// Moves the remembered node for curDeep to slot 1. It uses showLevel[0] instead when
        /// nothing is stored, or when the stored dupId is not at this depth, and then records the
        /// moved node. The caller ensures more than two entries, so index 1 exists, and the result
        /// is true on every path. Example: [A,B,C] with nothing stored becomes [B,A,C] and stores
        /// A. Because showLevel is rebuilt by FindAll on each call, A yields [B,A,C] again next
        /// time.
        /// </summary>
        private bool SetChooeTempToCenter(int curDeep, uint dupId, bool showCenter, List<HeroLegendLevelNodeDefintion> showLevel)
        {
            uint tempDupId;
            if (showNodesTemp.TryGetValue(curDeep, out tempDupId))
            {
                var node = showLevel.Find(p => p.dupId == tempDupId);
                if (node != null)
                {
                    showCenter = true;
                    showLevel.Remove(node);
                    showLevel.Insert(1, node);
                    showNodesTemp[curDeep] = node.dupId;
                }
                else
                {
                    showCenter = true;
                    node = showLevel[0];
                    showCenter = true;
                    showLevel.Remove(node);
                    showLevel.Insert(1, node);
                    showNodesTemp[curDeep] = node.dupId;
                }
            }
            else
            {
                var node = showLevel[0];
                showCenter = true;
                showLevel.Remove(node);
                showLevel.Insert(1, node);
                showNodesTemp[curDeep] = node.dupId;
            }

            return showCenter;
        }

        /// <summary>
        /// Moves the node with dupId to slot 1 and records it for curDeep. If the node is missing,
        /// showCenter is returned unchanged. Example: [A,B,C] with C requested: removing C gives
        /// [A,B], and inserting at 1 gives [A,C,B].
        /// </summary>
        private bool SetChooseDupToCenter(int curDeep, uint dupId, bool showCenter, List<HeroLegendLevelNodeDefintion> showLevel)
        {
            var node = showLevel.Find(p => p.dupId == dupId);
            if (node != null)
            {
                showCenter = true;
                showLevel.Remove(node);
                showLevel.Insert(1, node);
                showNodesTemp[curDeep] = dupId;
            }

            return showCenter;
        }

        /// <summary>
        /// Stores obj as nodePos, which RefreshMapNode reads through its scale/Bound child, and
        /// rebuilds the map nodes.
        /// </summary>
        private void OnPosLoadComplete(GameObject obj)
        {
            nodePos = obj;

            RefreshMapNode();
        }

        /// <summary>
        /// Loads the background named by the difficulty definition. When the data and its levelDef
        /// exist, it shows nodes first and roads second; roads read the localPosition of node items
        /// that RefreshNodeShow has just placed.
        /// </summary>
        private void RefreshMapNode()
        {

            var data = HeroLegendManager.GetSelectData();
            var levelDef = data.levelDef;
            bgTexture.Init(HotfixAssetChildPath.PreviewHeroLegend, data.diffcultDef.background);
            if (data != null && levelDef != null)
            {
                // The null-conditional leaves bound null while nodePos is still unset.
                var bound = nodePos?.transform.Find("scale/Bound");
                if (bound != null)
                {
                    int childCount = bound.childCount;
                }

                var levelList = data.diffcultDef;

                RefreshNodeShow(levelList);
                RefreshRoadShow(data, levelList);
            }
        }

        /// <summary>
        /// For each node definition that passes the visibility test, fetches the pooled node i,
        /// initialises it and places it at pos[0], pos[1]. The Vector3 two-argument constructor
        /// sets z to 0, and pos needs at least two entries.
        /// </summary>
        private void RefreshNodeShow(HeroLegendDiffcultDefintion levelList)
        {
            var selectLevel = HeroLegendManager.GetSelectData();
            var poss = new List<Transform>();
            for (var i = 0; i < levelList.nodes.Count; i++)
            {
                var nodeDef = levelList.nodes[i];
                var data = selectLevel.LevelDatas.Find(p => p.dupId == nodeDef.dupId);
                if (selectLevel.curDiffcut > nodeDef.difficulty
                    || (data != null && data.isPass)
                    || HeroLegendManager.CanFightLevel(nodeDef))
                {
                    var node = GetLevelNode(i);
                    node.gameObject.SetActive(true);
                    node.Init(nodeDef);

                    node.transform.localPosition = new Vector3(nodeDef.pos[0], nodeDef.pos[1] );

                    poss.Add(node.transform);
                }
                else if (i < allNode.Count)
                {
                    // A hidden definition only touches the pool when the pool already reaches that
                    // index, so no item is created just to stay hidden.
                    allNode[i].gameObject.SetActive(false);
                }
            }

            // Sorts shown nodes by world y, highest first, then gives panel orders 1, 2, 3 and so
            // on. Nodes lower on screen therefore get higher orders.
            poss.Sort(SortOrderByY);

            for (int i = 0; i < poss.Count; i++)
            {
                HotfixUIUtil.GetHotfixItemComponent<HeroLegendLevelNode>(poss[i]).SetPanelOrder(i + 1);
            }

            // Hides pooled nodes beyond this difficulty's node count, for example ones left from a
            // difficulty with more nodes.
            for (var i = levelList.nodes.Count; i < allNode.Count; i++)
            {
                allNode[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns -1 when x is higher, so List.Sort puts larger y first. Equal heights return 0;
        /// because List.Sort is unstable, tied nodes may come out in any order.
        /// </summary>
        private int SortOrderByY(Transform x, Transform y)
        {
            if (x.transform.position.y > y.transform.position.y)
            {
                return -1;
            }
            else if (x.transform.position.y < y.transform.position.y)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// For each shown node with preLevel entries, draws one road per predecessor, from the
        /// node's position to the predecessor item's position. Roads are numbered one after another
        /// from 0, and the rest of the pool is hidden. Example: a node with two predecessors uses
        /// two consecutive roads.
        /// </summary>
        private void RefreshRoadShow(HeroLegendData data, HeroLegendDiffcultDefintion levelList)
        {
            var roadIndex = 0;
            for (var i = 0; i < levelList.nodes.Count; i++)
            {
                var level = levelList.nodes[i];
                // The open flag comes only from CanFightLevel of the target node, so a road to a
                // node shown because it was passed gets open false.
                var open = HeroLegendManager.CanFightLevel(level);
                if (level.preLevel != null && level.preLevel.Count > 0)
                {
                    var nodeDef = levelList.nodes[i];
                    var node = data.LevelDatas.Find(p => p.dupId == nodeDef.dupId);
                    // Same visibility test as RefreshNodeShow. The road's end point is the
                    // position of pooled node i.
                    if (data.curDiffcut > nodeDef.difficulty
                        || (node != null && node.isPass)
                        || HeroLegendManager.CanFightLevel(nodeDef))
                    {
                        for (var j = 0; j < level.preLevel.Count; j++)
                        {
                            var nodeItem = GetLevelNode(i);
                            var preNodeDef = level.preLevel[j];
                            // Predecessor items are matched by parm against the predecessor's
                            // dupId, not by index.
                            var preNodeItem = FindPreNodeItem(preNodeDef);
                            var road = GetLevelRoad(roadIndex);
                            road.gameObject.SetActive(true);
                            road.Init(nodeItem.transform.localPosition, preNodeItem.transform.localPosition, open);
                            roadIndex++;
                        }
                    }
                }
            }

            for (var i = roadIndex; i < allRoad.Count; i++)
            {
                allRoad[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Linear search over the whole pool, hidden items included. It returns the first item
        /// whose parm equals preNode.dupId, or null when none does.
        /// </summary>
        private HeroLegendLevelNode FindPreNodeItem(HeroLegendLevelNodeDefintion preNode)
        {
            HeroLegendLevelNode node = null;
            for (var i = 0; i < allNode.Count; i++)
            {
                if (allNode[i].parm == preNode.dupId)
                {
                    node = allNode[i];
                    break;
                }
            }
            return node;
        }

        /// <summary>
        /// Returns the pooled item at index, or clones the node template under nodeParent and
        /// appends it. clickCallback is attached only at creation, so a reused item keeps a single
        /// subscription.
        /// </summary>
        public HeroLegendLevelNode GetLevelNode(int index)
        {
            if (allNode.Count > index)
            {
                return allNode[index];
            }

            var level = HotfixUIUtil.GetOrAddHotfixItemComponent<HeroLegendLevelNode>(nodeParent.AddChild(_heroLegendLevelNode).transform);
            level.clickCallback += OnClickLevelNode;
            allNode.Add(level);
            return level;
        }

        /// <summary>
        /// Same pooling as GetLevelNode, using the road template under nodeParent and without any
        /// callback.
        /// </summary>
        public HeroLegendLevelRoad GetLevelRoad(int index)
        {
            if (allRoad.Count > index)
            {
                return allRoad[index];
            }
            var level = HotfixUIUtil.GetOrAddHotfixItemComponent<HeroLegendLevelRoad>(nodeParent.AddChild(_heroLegendMapRoad).transform);
            allRoad.Add(level);
            return level;
        }

        /// <summary>
        /// Same pooling, cloning the story template under the story grid.
        /// </summary>
        public HeroLegendStoryItem GetStoryButton(int index)
        {
            if (storyBtns.Count > index)
            {
                return storyBtns[index];
            }

            var level = HotfixUIUtil.GetOrAddHotfixItemComponent<HeroLegendStoryItem>(_scrollViewGrid.transform.AddChild(_heroLegendStoryChooseItem).transform);
            storyBtns.Add(level);
            return level;
        }

        /// <summary>
        /// Same pooling, cloning the detail template under the detail grid.
        /// </summary>
        public HeroLegendLevelDetialItem GetLevelDetailItem(int index)
        {
            if (detailItems.Count > index)
            {
                return detailItems[index];
            }

            var level = HotfixUIUtil.GetOrAddHotfixItemComponent<HeroLegendLevelDetialItem>(_ScrollViewGrid.transform.AddChild(_heroLegendLevelDetail).transform);
            detailItems.Add(level);
            return level;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Adds click handlers, manager events, the module-hide event and the per-second tick.
        /// OnDisable removes the same set, so each enable/disable pair leaves no handler behind.
        /// The alert's confirm button and its mask both close it through OnClickAlert.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_leftArrowBtn).onClick += OnClickLeftBtn;
            UIEventListener.Get(_RightArrowBtn).onClick += OnClickRightBtn;
            UIEventListener.Get(_mapBtn).onClick += OnClickMap;
            UIEventListener.Get(_heroStateBtn).onClick += OnClickHeroState;
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            UIEventListener.Get(alertConfirmBtn).onClick += OnClickAlert;
            UIEventListener.Get(aleratMask).onClick += OnClickAlert;
            UIEventListener.Get(_allMapBtn).onClick += OnClickAllMapBtn;
            UIEventListener.Get(_shopBtn).onClick += OnClickShop;

            HeroLegendManager.OnFightEnd += OnFightEnd;
            HeroLegendManager.OnSelectInfoRefresh += OnInitInfoBack;
            HeroLegendManager.NextDay += RefreshByDayUpdate;
            HeroLegendManager.OnSelectDataRevive += OnReqRevive;
            HeroLegendManager.OnReqCloseShop += OnCloseShop;
            HeroLegendManager.OnReqBuyShopItem += OnShopBuyItem;
            HeroLegendManager.OnReqRefreshShop += OnReqRefreshShop;
            UIManager.OnModuleHide += OnAdventureResultHide;
            Tick.AddSecondsInvoke(TimeScondsTick);
        }


        public override void OnDisable()
        {
            UIEventListener.Get(_leftArrowBtn).onClick -= OnClickLeftBtn;
            UIEventListener.Get(_RightArrowBtn).onClick -= OnClickRightBtn;
            UIEventListener.Get(_mapBtn).onClick -= OnClickMap;
            UIEventListener.Get(_heroStateBtn).onClick -= OnClickHeroState;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(alertConfirmBtn).onClick -= OnClickAlert;
            UIEventListener.Get(aleratMask).onClick -= OnClickAlert;
            UIEventListener.Get(_allMapBtn).onClick -= OnClickAllMapBtn;
            UIEventListener.Get(_shopBtn).onClick -= OnClickShop;
            HeroLegendManager.NextDay -= RefreshByDayUpdate;
            HeroLegendManager.OnFightEnd -= OnFightEnd;
            HeroLegendManager.OnSelectInfoRefresh -= OnInitInfoBack;
            HeroLegendManager.OnSelectDataRevive -= OnReqRevive;
            HeroLegendManager.OnReqCloseShop -= OnCloseShop;
            HeroLegendManager.OnReqBuyShopItem -= OnShopBuyItem;
            HeroLegendManager.OnReqRefreshShop -= OnReqRefreshShop;
            UIManager.OnModuleHide -= OnAdventureResultHide;
            Tick.RemoveSecondsInvoke(TimeScondsTick);
        }

        /// <summary>
        /// Hides the shop button once the manager's curOtherData has no shop items left. This reads
        /// curOtherData rather than the selected data's otherData.
        /// </summary>
        private void OnShopBuyItem()
        {
            if (HeroLegendManager.curOtherData.shopInfo.Count == 0)
            {
                _shopBtn.gameObject.SetActive(false);
            }
        }

        private void OnCloseShop()
        {
            RefreshUI();
        }

        /// <summary>
        /// Runs every second while enabled. When curOtherData has shop items, it counts down from
        /// the selected data's ShopLastTime plus heroLegend_shopDuration. For example, with a
        /// duration of 3600 and 600 seconds elapsed, it shows 3000 seconds through TimeUtil.Format.
        /// </summary>
        private void TimeScondsTick()
        {
            if (HeroLegendManager.curOtherData.shopInfo.Count > 0)
            {
                var createTime = HeroLegendManager.GetSelectData().otherData.ShopLastTime;

                var timeSpen = createTime.AddSeconds(HotProjectDefined.heroLegend_shopDuration) - TimeManager.GetServerLocalDateTime();
                // The negative check comes first, so the uint cast below only receives zero or
                // more seconds. A hidden button keeps its last label text.
                if (timeSpen.TotalSeconds < 0)
                {
                    _shopBtn.gameObject.SetActive(false);
                    return;
                }
                _shopTime.text = (string.Format(LangDefined.GetText("{0}后关闭"), TimeUtil.Format((uint)timeSpen.TotalSeconds, true, false)));
            }
        }

        private void OnReqRevive()
        {
            RefreshRed();
        }

        private void OnClickAllMapBtn(GameObject go)
        {
            UIManager.ShowModule(typeof(HeroLegendWorldMapPanel).Name);
        }

        private void RefreshByDayUpdate()
        {
            RefreshUI();
        }

        private void OnClickHelp(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("HeroLegend"));
        }

        /// <summary>
        /// Steps one depth deeper and rebuilds the detail list with dupId 0, so the node remembered
        /// for that depth is centred. The arrows are then recomputed for the new depth.
        /// </summary>
        private void OnClickRightBtn(GameObject go)
        {
            _curDeep++;
            RefreshDetailGroup(_curDeep);
            RefreshLeftRightBtn(_curDeep);
        }

        /// <summary>
        /// The left arrow is hidden at depth 0, so this button cannot take _curDeep below 0.
        /// </summary>
        private void OnClickLeftBtn(GameObject go)
        {
            _curDeep--;
            RefreshDetailGroup(_curDeep);
            RefreshLeftRightBtn(_curDeep);
        }

        /// <summary>
        /// Receives a dupId from a node's clickCallback and opens the first matching definition in
        /// levelDef.allNodes. Nothing happens when no definition matches.
        /// </summary>
        private void OnClickLevelNode(uint obj)
        {
            var levels = HeroLegendManager.GetSelectData().levelDef.allNodes;
            foreach (var item in levels)
            {
                if (item.dupId == obj)
                {
                    ShowDetail(item);
                    return;
                }
            }
        }

        private void OnClickHeroState(GameObject go)
        {
            var curLevel = HeroLegendManager.GetSelectData();
            // Passes the selected TimeId so the hero list opens for this time.
            UIManager.ShowModule(typeof(HeroLegendHeroListPanel).Name, curLevel.TimeId);
        }

        private void OnClickMap(GameObject go)
        {
            ShowMapGroup();
        }

        /// <summary>
        /// When the manager reports refreshed selection info, rebuilds the header, story list and
        /// map. It then applies the same once-per-TimeId first-story rule as Init.
        /// </summary>
        private void OnInitInfoBack()
        {
            RefreshUI();
            RefreshStoryList();
            ShowMapGroup();
            var selectData = HeroLegendManager.GetSelectData();

            //第二次初始化打第一个剧情
            if (!HotfixPlayerPrefsUtil.GetHeroLegendDialog(selectData.TimeId))
            {
                if (selectData.curDiffcut == 1 && selectData.LevelDatas.Count == 0)
                {
                    HotfixPlayerPrefsUtil.SetHeroLegendDialog(selectData.TimeId);
                    HotDialogManager.StartDialogCantSkip(HeroLegendManager.GetSelectData().storyDef.storys[0].diaLogId);
                }
            }
        }

        private void OnFightEnd(bool isSkipFight)
        {
            RefreshUI();
        }

        private void OnReqRefreshShop()
        {
            RefreshUI();
        }

        /// <summary>
        /// Consumes HeroLegendManager.storyPlayTemp: a non-zero id plays that dialog and is then
        /// reset to 0, so it plays once. With DiffcultChange set, the label first shows the
        /// previous difficulty. The alert is then handed to the dialog as its callback, or opened
        /// straight away when there is no dialog.
        /// </summary>
        private void CheckPlayDialogAndDifficultChange()
        {
            if (HeroLegendManager.storyPlayTemp != 0)
            {
                if (HeroLegendManager.DiffcultChange)
                {
                    ShowDiffcultChangeBefore();
                    // ShowDiffcultChange is passed to StartDialogCantSkip as its callback instead
                    // of being called here.
                    HotDialogManager.StartDialogCantSkip(HeroLegendManager.storyPlayTemp, ShowDiffcultChange);
                }
                else
                {
                    HotDialogManager.StartDialogCantSkip(HeroLegendManager.storyPlayTemp);
                }
                HeroLegendManager.storyPlayTemp = 0;
            }
            else
            {
                if (HeroLegendManager.DiffcultChange)
                {
                    ShowDiffcultChangeBefore();
                    ShowDiffcultChange();
                }
            }
        }

        /// <summary>
        /// Labels difficulty curDiffcut - 1 from levelDef.diffcultDic. For example, curDiffcut 3
        /// shows difficulty 2's number and name. A missing key leaves the label unchanged.
        /// </summary>
        public void ShowDiffcultChangeBefore()
        {
            diffcultChangeShow.gameObject.SetActive(false);
            var data = HeroLegendManager.GetSelectData();
            HeroLegendDiffcultDefintion diffcultDef;
            if (data.levelDef.diffcultDic.TryGetValue(data.curDiffcut - 1, out diffcultDef))
            {
                _difficutLabel.text = string.Format(LangDefined.GetText("难度{0} {1}"), diffcultDef.difficulty, diffcultDef.difficultyName);
            }
        }

        /// <summary>
        /// Clears DiffcultChange first, so later checks do not reopen the alert, then opens it.
        /// When curDiffcut equals the loaded difficulty, the text names both levels; for example, 3
        /// reads as cleared 2 and raised to 3. Otherwise it shows a plain congratulation.
        /// </summary>
        public void ShowDiffcultChange()
        {
            HeroLegendManager.DiffcultChange = false;
            diffcultchangeAlert.gameObject.SetActive(true);
            var diffculty = HeroLegendManager.GetSelectData().curDiffcut;
            if (diffculty == HeroLegendManager.GetSelectData().diffcultDef.difficulty)
            {
                _difficutChangleDesLabel.text = LangDefined.GetText(string.Format("恭喜通关难度等级:{0},难度将提升至等级:{1}", diffculty - 1, diffculty));
            }
            else
            {
                _difficutChangleDesLabel.text = LangDefined.GetText("恭喜通关");
            }
        }

        private void OnClickShop(GameObject go)
        {
            var curLevel = HeroLegendManager.GetSelectData();
            UIManager.ShowModule(typeof(HeroLegendShopPanel).Name, curLevel.otherData.shopInfo);
        }

        /// <summary>
        /// Closes the alert. When curDiffcut matches the loaded difficulty, it swaps the plain
        /// difficulty widget for difficutShow and labels it with curDiffcut's entry from
        /// diffcultDic.
        /// </summary>
        private void OnClickAlert(GameObject go)
        {
            diffcultchangeAlert.gameObject.SetActive(false);
            var data = HeroLegendManager.GetSelectData();

            if (data.curDiffcut == data.diffcultDef.difficulty)
            {
                nomalDifficultShow.gameObject.SetActive(false);
                diffcultChangeShow.gameObject.SetActive(true);

                HeroLegendDiffcultDefintion diffcultDef;
                if (data.levelDef.diffcultDic.TryGetValue(data.curDiffcut, out diffcultDef))
                {
                    _difficutLabel2.text = string.Format(LangDefined.GetText("难度{0} {1}"), diffcultDef.difficulty, diffcultDef.difficultyName);
                }
            }
        }

        /// <summary>
        /// Only hiding AdventureResultPanel re-runs the pending dialog and difficulty check; the
        /// bool argument is not read.
        /// </summary>
        private void OnAdventureResultHide(string arg1, bool arg2)
        {
            if (arg1 == "AdventureResultPanel")
            {
                CheckPlayDialogAndDifficultChange();
            }
        }
    }
}
