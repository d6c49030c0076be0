/*
 * Lists the player's furniture for one room, filtered by the selected type tab, and starts batch
 * breaking of furniture. The static curRoomIndex holds the room being edited; Init sets it, and
 * the FurnitureSetItem cells and the sort read it. RefreshSv gets the pieces of type tab index +
 * 1, sorts them, wraps each one for the loop scroll view, and passes them in. Manager events that
 * change the furniture set run RefreshSv again while keeping the scroll position, and they update
 * the lock state of the tabs. Batch breaking builds a selection list, opens the break panel with
 * OnSelect and OnSelectedConfirm as callbacks, and sends the break request once confirmed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using hot;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class HomeworldSetItemPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Invoked from OnClose with no arguments, if anything has subscribed.
        /// </summary>
        public static Action CloseEvent;

        //内部数据
        public static uint curRoomIndex = 0;
        TabBar _tabBar;
        /// <summary>
        /// Reused between refreshes; RefreshSv clears it before filling it again.
        /// </summary>
        List<HomeworldFurnitureInfo> infos = new List<HomeworldFurnitureInfo>();

        //外部引用
        HotfixCurrencyLoopScrollView itemSv;
        GameObject emptyFlag;
        GameObject atlasBtn;
        GameObject batchBreakBtn;
        PrefabMount _perfabMount;
        GameObject _furnitureSetItem;
        GameObject _TabBarGo;
        UIScrollView _ItemScrollViewSv;
        UIGrid _ItemScrollViewGrid;

        /// <summary>
        /// Xml生成,Do not modify
        /// </summary>
        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _furnitureSetItem = _perfabMount.GetGameObject("FurnitureSetItem");
            // Ties the item prefab to the FurnitureSetItem type by its name, so each cell of the
            // scroll view runs that class.
            _furnitureSetItem.GetOrAddHComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(FurnitureSetItem).Name;
            _TabBarGo = transform.Find("_TabBarGo").gameObject;
            _ItemScrollViewSv = transform.Find("_ItemScrollView").GetComponent<UIScrollView>();
            _ItemScrollViewGrid = transform.Find("_ItemScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();
            //主动拍分页的数据
            HotfixCurrencyLoopScrollView _scrollview = _ItemScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _scrollview.isImmediately = true;
            _scrollview.immediatelyNum = 6;
            _scrollview.ConfigScrollView(
                _furnitureSetItem,
                ArrangeDirection.Horizontal,
                _ItemScrollViewGrid.cellWidth,
                _ItemScrollViewGrid.cellHeight,
                0,
                _ItemScrollViewGrid.maxPerLine);
            itemSv = _scrollview;
            _tabBar = _TabBarGo.AddComponent<TabBar>();
            // Tab index i stands for furniture type i + 1 throughout this panel: in RefreshSv,
            // SetTabLabel, RefreshTabState and in Init's tab argument.
            _tabBar.Initialize("item", 0);
            _tabBar.SelectIndex = 0;
            emptyFlag = transform.Find("EmptyFlag").gameObject;
            atlasBtn = transform.Find("AtlasBtn").gameObject;
            batchBreakBtn = transform.Find("BatchBreakBtn").gameObject;
            // Called after the tab bar exists, because it labels the tab bar's children.
            SetTabLabel();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A bare uint only changes the room and keeps the current tab. Any other argument,
            // null included, keeps the previous curRoomIndex.
            if (obj is uint)
            {
                curRoomIndex = (uint)obj;
            }
            else if (obj is object[])
            {
                // The array must be {uint room, int type}. Unboxing any other element type throws
                // InvalidCastException. For example, {2u, 3} selects room 2 and tab 2.
                object[] p = obj as object[];
                curRoomIndex = (uint)p[0];
                _tabBar.SelectIndex = (int)p[1] - 1;
            }
            RefreshTabState();
            RefreshSv(true);
        }

        /// <summary>
        /// With InitPos true the view starts over. With false it is given itemSv.outDataIndex and
        /// false, which the event callbacks use so the list keeps its place after data changes.
        /// </summary>
        public void RefreshSv(bool InitPos = true)
        {
            infos.Clear();
            HomeworldManager.GetFurnitureByType(_tabBar.SelectIndex + 1, infos);
            infos.Sort(FurnitureInfoSort);
            var lst = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (var item in infos)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = item;
                lst.Add(info);
            }
            // The empty marker shows only when the selected type has no pieces.
            emptyFlag.SetActive(infos.Count == 0);
            if (InitPos)
                itemSv.Init(lst);
            else
                itemSv.Init(lst, itemSv.outDataIndex, false);
        }

        /// <summary>
        /// Order: pieces in the current room first, then pieces placed in other rooms, then
        /// unplaced pieces (roomIdx -1). Ties are broken by higher quality, lower room index,
        /// higher level, then id. If both pieces are in the current room, the tie-breakers decide
        /// their order.
        /// </summary>
        public int FurnitureInfoSort(HomeworldFurnitureInfo left, HomeworldFurnitureInfo right)
        {
            // Current-room pieces come first. With curRoomIndex 2, a piece in room 2 sorts before
            // one in room 5, and one in room 5 sorts before an unplaced one at -1.
            if (left.roomIdx == curRoomIndex && right.roomIdx != curRoomIndex)
                return -1;
            if (right.roomIdx == curRoomIndex && left.roomIdx != curRoomIndex)
                return 1;
            if (left.roomIdx != -1 && right.roomIdx == -1)
                return -1;
            if (right.roomIdx != -1 && left.roomIdx == -1)
                return 1;
            if (left.Def.quality > right.Def.quality)
                return -1;
            if (left.Def.quality < right.Def.quality)
                return 1;
            if (left.roomIdx < right.roomIdx)
                return -1;
            if (left.roomIdx > right.roomIdx)
                return 1;
            if (left.level > right.level)
                return -1;
            if (left.level < right.level)
                return 1;
            return left.id.CompareTo(right.id);
        }

        //设置Tab标题
        public void SetTabLabel()
        {
            // Each tab child i gets the name of type i + 1 on both its normal label and its
            // selected label.
            for (int i = 0; i < _tabBar.transform.childCount; i++)
            {
                var tab = _tabBar.transform.GetChild(i);
                tab.Find("NormalSprite/Label").GetComponent<UILabel>().text = FurnitureType.GetName(i + 1);
                tab.Find("SelectSprite/Label").GetComponent<UILabel>().text = FurnitureType.GetName(i + 1);
            }
        }

        public override void OnClose(GameObject button = null)
        {
            CloseEvent?.Invoke();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes exactly the subscriptions made in OnEnable.
        /// </summary>
        public override void OnDisable()
        {
            _tabBar.OnSelectChanged -= OnTabSelect;
            HomeworldManager.OnFurnitureBreak -= OnBreakCallback;
            HomeworldManager.OnFurnitureLevelUp -= OnLevelUpCallback;
            HomeworldManager.OnfurnitureFallback -= OnFallbackCallback;
            HomeworldManager.OnSetFurniture -= OnSetFurnitureCallback;
            HomeworldManager.OnfurnitureMergeUp -= OnMergeUpCallback;
            UIEventListener.Get(atlasBtn).onClick -= OnClickAtlasBtn;
            UIEventListener.Get(batchBreakBtn).onClick -= OnBatchBreakBtn;
            HomeworldItemAtlasPanel.TabChanged -= OnAtlasChangeTab;

        }

        public override void OnEnable()
        {
            //添加切换的UI事件
            _tabBar.OnSelectChanged += OnTabSelect;
            HomeworldManager.OnFurnitureBreak += OnBreakCallback;
            HomeworldManager.OnFurnitureLevelUp += OnLevelUpCallback;
            HomeworldManager.OnfurnitureFallback += OnFallbackCallback;
            HomeworldManager.OnSetFurniture += OnSetFurnitureCallback;
            HomeworldManager.OnfurnitureMergeUp += OnMergeUpCallback;
            UIEventListener.Get(atlasBtn).onClick += OnClickAtlasBtn;
            UIEventListener.Get(batchBreakBtn).onClick += OnBatchBreakBtn;
            HomeworldItemAtlasPanel.TabChanged += OnAtlasChangeTab;
        }

        /// <summary>
        /// Merging, falling back, levelling up and breaking change the list of pieces, so each of
        /// these reloads the view at its current position and updates the tab locks.
        /// </summary>
        private void OnMergeUpCallback(uint obj)
        {
            RefreshSv(false);
            RefreshTabState();
        }

        /// <summary>
        /// Keeps this panel's tab in step with the tab chosen in the atlas panel.
        /// </summary>
        private void OnAtlasChangeTab(int index)
        {
            _tabBar.SelectIndex = index;
        }

        private void OnClickAtlasBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.HomeworldItemAtlasPanel, _tabBar.SelectIndex);
        }

        /// <summary>
        /// Only the tab locks are refreshed here, because each cell subscribes to the same event
        /// and refreshes itself.
        /// </summary>
        private void OnSetFurnitureCallback(uint arg1, int arg2, int type)
        {
            RefreshTabState();
        }

        private void OnFallbackCallback(uint obj)
        {
            RefreshSv(false);
            RefreshTabState();
        }

        private void OnLevelUpCallback(uint obj)
        {
            RefreshSv(false);
            RefreshTabState();
        }

        private void OnBreakCallback(List<HomeworldFurnitureInfo> breakInfos)
        {
            RefreshSv(false);
            RefreshTabState();
            PropertyManager.ShowItemList("", 1);
        }

        public void OnTabSelect(int index)
        {
            RefreshSv();
        }

        /// <summary>
        /// Only the Ex tab can show its lock sprite, and only while the current room's score is
        /// below house_unlockDecorate. For example, with a threshold of 100 and a score of 80 the
        /// Ex tab shows locked, while all other tabs hide the sprite.
        /// </summary>
        public void RefreshTabState()
        {
            var mInfo = HomeworldManager.GetSelfInfo();
            for (int i = 0; i < _tabBar.transform.childCount; i++)
            {
                var tab = _tabBar.transform.GetChild(i);
                if (i + 1 == FurnitureType.Ex)
                {
                    tab.Find("LockSprite").gameObject.SetActive(HomeworldManager.GetRoomScore(mInfo, curRoomIndex, true) < HotProjectDefined.house_unlockDecorate);
                }
                else
                {
                    tab.Find("LockSprite").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// _selectTemp and _selectPanelParm.list point to the same list, which OnSelectedConfirm
        /// reads after the player has made a choice.
        /// </summary>
        private FunitureSelectPanelOpenParm _selectPanelParm;
        List<FurnitureSelectInfo> _selectTemp;

        // 批量分解按钮
        private void OnBatchBreakBtn(GameObject go)
        {
            _selectPanelParm = new FunitureSelectPanelOpenParm();
            // The selection cap is the total number of pieces, locked ones included.
            _selectPanelParm.count = HomeworldManager.GetSelfInfo()._AllFurnitureInfos.Count;
            _selectPanelParm.list = new List<FurnitureSelectInfo>();
            var self = HomeworldManager.GetSelfInfo();
            _selectTemp = _selectPanelParm.list;
            foreach (var info in self._AllFurnitureInfos)
            {
                // Locked pieces never appear in the break list.
                if (info.isLock)
                    continue;
                FurnitureSelectInfo breakinfo = new FurnitureSelectInfo();
                breakinfo.source = info;
                breakinfo.isSelect = false;
                // 未锁定 && 未布置
                breakinfo.isLock = !(info.roomIdx == -1);
                _selectPanelParm.list.Add(breakinfo);
            }
            //排序
            _selectPanelParm.list.Sort(BrekSort);
            _selectPanelParm.submitCallback = OnSelectedConfirm;
            _selectPanelParm.selectCallback = OnSelect;
            UIManager.ShowModule(HotfixUIModuleName.FurnitureBatchBreakPanel, _selectPanelParm);
        }

        //分解的排序规则
        private int BrekSort(FurnitureSelectInfo x, FurnitureSelectInfo y)
        {
            //房间里面的物品排序 在后面.同时条件满足也是
            if (x.source.roomIdx > 0 && y.source.roomIdx == -1)
            {
                // Pieces with roomIdx above zero sort after unplaced ones. Ties then go by lower
                // quaility, lower level, lower id and lower uid, in that order. A piece with
                // roomIdx 0 skips the placement rule and is ordered by quality.
                return 1;
            }
            else
            if (x.source.roomIdx == -1 && y.source.roomIdx > 0)
            {
                return -1;
            }
            //品质进行排序//
            if (x.source.quaility < y.source.quaility)
            {
                return -1;
            }
            else
            if (x.source.quaility > y.source.quaility)
            {
                return 1;
            }
            //等级进行排序
            if (x.source.level < y.source.level)
            {
                return -1;
            }
            else
            if (x.source.level > y.source.level)
            {
                return 1;
            }
            //家具id进行排序
            if (x.source.id < y.source.id)
            {
                return -1;
            }
            else
            if (x.source.id > y.source.id)
            {
                return 1;
            }
            //uid的排序最低
            if (x.source.uid < y.source.uid)
            {
                return -1;
            }
            return 1;
        }

        ///批量选择每个格子
        private void OnSelect(FurnitureSelectInfo obj)
        {
            // Deselecting is always allowed. Selecting counts the entries already chosen and
            // refuses once one more would go over the cap. With a cap of 10 and 10 chosen, the
            // eleventh is refused.
            if (!obj.isSelect)
            {
                //选择最多
                int selectCount = 0;
                foreach (var item in _selectPanelParm.list)
                {
                    if (item.isSelect)
                        selectCount++;
                }
                if (selectCount + 1 > _selectPanelParm.count)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("选择数量已经达到要求"));
                    return;
                }
            }
            obj.isSelect = !obj.isSelect;
        }


        /// <summary>
        /// Collects the chosen pieces and notes whether any is placed (roomIdx &gt; 0), rare
        /// (quality 6 or more) or upgraded (level above 1 with isMergeUp). If any of these holds, a
        /// confirmation alert lists every matching label before anything is broken. If none holds,
        /// the break request goes out at once. An empty selection only shows a tip.
        /// </summary>
        private void OnSelectedConfirm()
        {
            List<HomeworldFurnitureInfo> breakItems = new List<HomeworldFurnitureInfo>();
            breakItems.Clear();
            int _selectValue = 0;
            bool containSetted = false;
            bool containSRare = false;
            bool containLevelup = false;
            if (_selectTemp.Count > 0)
            {
                foreach (var item in _selectTemp)
                {
                    if (item.isSelect)
                    {
                        breakItems.Add(item.source);
                        if (item.source.Def.quality >= 6)
                        {
                            containSRare = true;
                        }
                        if (item.source.roomIdx > 0)
                        {
                            containSetted = true;
                        }
                        if (item.source.level > 1 && item.source.Def.isMergeUp)
                        {
                            containLevelup = true;
                        }
                        _selectValue++;
                    }
                }
                if (breakItems.Count == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未选择家具"));
                    return;
                }
                if (containSetted || containSRare || containLevelup)
                {
                    string content = "";
                    if (containSetted)
                    {
                        content += LangDefined.GetText(" 已布置");
                    }
                    if (containSRare)
                    {
                        content += LangDefined.GetText(" 稀有");
                    }
                    if (containLevelup)
                    {
                        content += LangDefined.GetText(" 升星/升品质");
                    }

                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format("选择的家具中包含{0}的家具，是否继续分解？", content),
                        q =>
                        {
                            // The confirmed path and the direct path both run these three steps in
                            // the same order: OpenGet, then the break request, then hiding the
                            // break panel.
                            PropertyManager.OpenGet();
                            HomeworldManager.ReqBreakFurniture(breakItems);
                            UIManager.HideModule(HotfixUIModuleName.FurnitureBatchBreakPanel);
                        }, null);
                    return;
                }
                PropertyManager.OpenGet();
                HomeworldManager.ReqBreakFurniture(breakItems);
                UIManager.HideModule(HotfixUIModuleName.FurnitureBatchBreakPanel);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选择家具"));
                return;
            }
        }
    }
}
