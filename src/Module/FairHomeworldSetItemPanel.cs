/*
 * Lets the player choose fair arena furniture for one hero, with one furniture type per tab. Init
 * takes an object array holding a unit id, a 1-based furniture type and the equipped furniture id.
 * It stores these in static fields that FairFurnitureSetItem reads, then selects the matching tab.
 * Picking a tab looks up the hero's equipped piece of that type and rebuilds the list from
 * FairArenaDefined furniture whose HomeworldDefined type matches. The list is sorted with the
 * equipped piece first and handed to the loop scroll view. CloseEvent is raised when the panel
 * closes.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using System.Collections.Generic;
using UnityEngine;
using hot;
using Dalnoro.Enums;
using Dalnoro.App.FairArena;

namespace Dalnoro.Module
{
    public class FairHomeworldSetItemPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Raised from OnClose. Because it is static, subscribers stay attached across panel
        /// instances until they remove themselves.
        /// </summary>
        public static System.Action CloseEvent;
        TabBar _tabBar;
        HotfixCurrencyLoopScrollView itemSv;
        GameObject emptyFlag;
        GameObject atlasBtn;
        /// <summary>
        /// Static selection state shared with FairFurnitureSetItem. Init sets it, and items read it
        /// while drawing.
        /// </summary>
        public static uint unitId;
        public static uint curChooseFurniture;
        private PrefabMount _perfabMount;
        private GameObject _furnitureSetItem;
        private GameObject _TabBarGo;
        private UIScrollView _ItemScrollViewSv;
        private UIGrid _ItemScrollViewGrid;
        private List<HomeworldFurnitureInfo> infos = new List<HomeworldFurnitureInfo>();

        void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _furnitureSetItem = _perfabMount.GetGameObject("FairFurnitureSetItem");
            _furnitureSetItem.GetOrAddHComponent<HotfixCurrencyLoopBaseItem>().hotfixName = nameof(FairFurnitureSetItem);
            _TabBarGo = transform.Find("_TabBarGo").gameObject;
            _ItemScrollViewSv = transform.Find("_ItemScrollView").GetComponent<UIScrollView>();
            _ItemScrollViewGrid = transform.Find("_ItemScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();
            var itemLoopView = _ItemScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            itemLoopView.isImmediately = true;
            itemLoopView.immediatelyNum = 10;
            // Cell size and items per line come from the scene's grid, so the loop layout follows
            // the prefab's grid settings.
            itemLoopView.ConfigScrollView(_furnitureSetItem, ArrangeDirection.Horizontal, _ItemScrollViewGrid.cellWidth,
                _ItemScrollViewGrid.cellHeight, 0, _ItemScrollViewGrid.maxPerLine, false);
            itemSv = itemLoopView;

            _tabBar = _TabBarGo.AddComponent<TabBar>();
            _tabBar.Initialize("item");
            // Starts with no tab selected until Init picks one. OnDisable sets -1 again, so the
            // next Init assigns the index from a cleared state.
            _tabBar.SelectIndex = -1;
            emptyFlag = transform.Find("EmptyFlag").gameObject;
            atlasBtn = transform.Find("AtlasBtn").gameObject;
            SetTabLabel();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshTabState();
            // Array layout: objs[0] is the unit id, objs[1] is the 1-based furniture type and
            // objs[2] is the equipped furniture id. Each is unboxed as uint, so other boxed types
            // throw. Example: type 2 selects tab index 1.
            if (obj is object[]objs)
            {
                // unitId is assigned before the tab index; OnTabSelect uses unitId to find the
                // hero.
                unitId = (uint)objs[0];
                curChooseFurniture = (uint)objs[2];
                _tabBar.SelectIndex = (int)(uint)objs[1] - 1;
            }
            else
            {
                // Without arguments, the first tab is chosen and unitId keeps its earlier static
                // value.
                _tabBar.SelectIndex = 0;
            }
        }

        public void RefreshSv(bool InitPos = true)
        {
            infos.Clear();
            var furnitureDefList = FairArenaDefined.GetInstance().FurnitureList;
            for (int i = 0; i < furnitureDefList.Count; i++)
            {
                var def = furnitureDefList[i];
                var needDef = HomeworldDefined.GetInstance().GetFurnitureDef(def.id);
                // Tab indexes are 0-based and furniture types are 1-based, so tab 0 lists type 1.
                // Entries without a HomeworldDefined definition are skipped.
                if (needDef != null && needDef.type == _tabBar.SelectIndex + 1)
                {
                    var tempInfo = new HomeworldFurnitureInfo();
                    tempInfo.id = def.id;
                    // Every listed piece is shown at its definition's maxLevel.
                    tempInfo.level = (uint)needDef.maxLevel;
                    infos.Add(tempInfo);
                }    
            }

            //排序
            infos.Sort(FurnitureInfoSort);

            List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (var tInfo in infos)
            {
                HotfixCurrencyLoopBaseInfo rowInfo = new HotfixCurrencyLoopBaseInfo();
                rowInfo.hotfixExtendedDict = new Dictionary<string, object>();
                rowInfo.hotfixExtendedDict["info"] = tInfo;
                baseInfos.Add(rowInfo);
            }

            emptyFlag.SetActive(infos.Count == 0);

            // Passing false keeps the list at itemSv.outDataIndex instead of resetting it to the
            // start.
            if (InitPos)
            {
                itemSv.Init(baseInfos);
            }
            else
            {
                itemSv.Init(baseInfos, itemSv.outDataIndex);
            }
        }

        /// <summary>
        /// Sort order: the equipped piece first, then entries whose roomIdx is not -1, then higher
        /// Def.quality, lower roomIdx and higher level. Ascending id breaks any remaining tie.
        /// Example: two unequipped pieces with equal roomIdx and qualities 4 and 3 put the quality
        /// 4 piece first.
        /// </summary>
        public int FurnitureInfoSort(HomeworldFurnitureInfo left, HomeworldFurnitureInfo right)
        {
            if (left.id == curChooseFurniture && right.id != curChooseFurniture)
            {
                return -1;
            }
            if (right.id == curChooseFurniture && left.id != curChooseFurniture)
            {
                return 1;
            }
            if (left.roomIdx != -1 && right.roomIdx == -1)
            {
                return -1;
            }
            if (right.roomIdx != -1 && left.roomIdx == -1)
            {
                return 1;
            }

            if (left.Def.quality > right.Def.quality)
            {
                return -1;
            }
            else if (left.Def.quality < right.Def.quality)
            {
                return 1;
            }

            if (left.roomIdx < right.roomIdx)
            {
                return -1;
            }
            else if (left.roomIdx > right.roomIdx)
            {
                return 1;
            }

            if (left.level > right.level)
            {
                return -1;
            }
            else if (left.level < right.level)
            {
                return 1;
            }

            return left.id.CompareTo(right.id);
        }

        public void SetTabLabel()
        {
            for (int i = 0; i < _tabBar.transform.childCount; i++)
            {
                var tempTransform = _tabBar.transform.GetChild(i);
                // Tab child i shows the name of furniture type i+1 on both its normal and its
                // selected label.
                tempTransform.Find("NormalSprite/Label").GetComponent<UILabel>().text = FurnitureType.GetName(i + 1);
                tempTransform.Find("SelectSprite/Label").GetComponent<UILabel>().text = FurnitureType.GetName(i + 1);
            }
        }

        public override void OnClose(GameObject button = null)
        {
            CloseEvent?.Invoke();
        }
        public override void Start() { }
        public override void OnDestory() { }
        public override void OnDisable()
        {
            // Removes the handlers added in OnEnable and clears the tab selection.
            _tabBar.OnSelectChanged -= OnTabSelect;
            _tabBar.SelectIndex = -1;
            FairArenaManager.OnHeroFurnitureChange -= OnSetFairFurniture;
        }

        public override void OnEnable()
        {
            _tabBar.OnSelectChanged += OnTabSelect;
            FairArenaManager.OnHeroFurnitureChange += OnSetFairFurniture;
        }

        void OnSetFairFurniture()
        {
            // After an equip, this keeps curChooseFurniture in step with the hero's piece for the
            // current tab's type. It does not rebuild the list; items redraw through their own
            // subscription.
            curChooseFurniture = FairArenaManager.GetFairFurniture(FairArenaManager.GetHeroInfoByUnitId(unitId)).Find(p => (int)p.part == _tabBar.SelectIndex + 1).id;
        }

        public void OnTabSelect(int index)
        {
            // On a tab change, reads the hero's equipped piece for the new type first, because the
            // sort and the item markers depend on it. The list then rebuilds from its start.
            curChooseFurniture = FairArenaManager.GetFairFurniture(FairArenaManager.GetHeroInfoByUnitId(unitId)).Find(p => (uint)p.part == index + 1).id;
            RefreshSv();
        }

        public void RefreshTabState()
        {
            HomeworldManager.GetSelfInfo();
            for (int i = 0; i < _tabBar.transform.childCount; i++)
            {
                // Every tab's lock sprite is hidden, so all tabs stay available.
                _tabBar.transform.GetChild(i).Find("LockSprite").gameObject.SetActive(false);
            }
        }
    }
}
