/*
 * Shows the legend world map as pages of difficulty points, showDifficultCount to a page, with a
 * drop-down that lists the pages. Init derives the 1-based page from the selected legend data's
 * current difficulty and builds the map points once from anchor children. RefreshUI then numbers
 * the points for that page and scrolls to the current one. The drop-down is a loop scroll view of
 * HeroLegendWorldMenuItem rows, and a row's 0-based uid maps to selectIndex = uid + 1. Clicking a
 * point closes the panel only when it is the current difficulty, and choosing a page beyond the
 * current difficulty is refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using hot;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroLegendWorldMapPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Map points, created once by LoadMapPoint and reused for every page.
        /// </summary>
        List<HeroLegendWorldMapItem> _items = new List<HeroLegendWorldMapItem>();

        UIScrollView _scrollView;
        GameObject itemPerfab;
        PrefabMount _prefabMount;

        public GameObject dropBtn;
        public GameObject dropMenu;
        public UILabel dropSelectLabel;
        public GameObject dropMask;
        public UIWidget dropBg;
        public GameObject dropItemPerfab;
        public UIGrid dropGrid;
        public UIScrollView dropSv;
        public HotfixCurrencyLoopScrollView sv;

        /// <summary>
        /// 1-based page number: page p covers difficulties (p-1)*showDifficultCount+1 through
        /// p*showDifficultCount.
        /// </summary>
        public uint selectIndex;
        Coroutine coroutine;
        /// <summary>
        /// Page size shared with HeroLegendMapDifficultItem, whose lock check uses the same value.
        /// </summary>
        public static int showDifficultCount = 10;
        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            itemPerfab = _prefabMount.GetGameObject("HeroLegendWorldMapSectionItem");
            Transform _tTitle = transform.Find("Title");
            _scrollView = transform.Find("Content").GetComponent<UIScrollView>();
            DropMenuAwake();
        }
        private void DropMenuAwake()
        {
            dropMenu = transform.Find("BtttomLeft/areaDropMenu/Container").gameObject;
            dropBtn = transform.Find("BtttomLeft/areaDropMenu").gameObject;
            dropSelectLabel = transform.Find("BtttomLeft/areaDropMenu/selectLabel").GetComponent<UILabel>();
            dropGrid = transform.Find("BtttomLeft/areaDropMenu/Container/Scroll View/Grid").GetComponent<UIGrid>();
            dropSv = transform.Find("BtttomLeft/areaDropMenu/Container/Scroll View").GetComponent<UIScrollView>();
            dropBg = transform.Find("BtttomLeft/areaDropMenu/Container/dropBg").GetComponent<UIWidget>();

            dropItemPerfab = transform.GetComponent<PrefabMount>().GetGameObject("DropMenuItem");
            // Tags the menu row prefab so the loop scroll view hosts a HeroLegendWorldMenuItem in
            // each row.
            dropItemPerfab.transform.GetOrAddHComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(HeroLegendWorldMenuItem).Name;

            sv = dropSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            // Rows stack top to bottom using the grid's cell size, and selecting a row calls
            // OnSelectArea.
            sv.ConfigScrollView(dropItemPerfab, ArrangeDirection.TopToDown, dropGrid.cellWidth, dropGrid.cellHeight, 0, 1, false);
            sv.OnItemSelectEvent += OnSelectArea;

            // The drop-down scroll view gets order 4, above the bottom-left panel's order 3.
            UIUtil.UpdatePanelOrder(transform.Find("BtttomLeft").GetComponent<UIPanel>(), 3);
            UIUtil.UpdatePanelOrder(transform.Find("BtttomLeft/areaDropMenu/Container/Scroll View").GetComponent<UIPanel>(), 4);
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            HeroLegendData _data = HeroLegendManager.GetSelectData();


            //当前总难度数量
            var _totalDiffCount = _data.levelDef.diffcults.Count;

            GameObject _tMap = transform.Find("Content/map").gameObject;
            LoadMapPoint(_tMap);

            //当前难度ID
            var _curDiffId = _data.diffcultDef;
            //当前战斗进度难度ID
            var _progressDiffId = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();

            // Page from difficulty: difficulty 23 gives (23-1)/10+1 = 3. Difficulty 30 still gives
            // page 3, while 31 gives page 4.
            int _index = (int)(_curDiffId.difficulty - 1) / showDifficultCount + 1;
            if (selectIndex != _index)
            {
                selectIndex = (uint)_index;
            }
            // Closing the menu here also rewrites the range label for the new page.
            SetMenu(false);

            //设置默认选择的难度
            RefreshUI();
        }

        /// <summary>
        /// Builds points only on the first call; later calls just redraw the current page.
        /// </summary>
        private void LoadMapPoint(GameObject obj)
        {
            if (_items.Count == 0)
            {
                Transform _itemGrp = obj.transform.Find("ItemGroup");
                if (_itemGrp != null)
                {
                    for (int i = 0; i < _itemGrp.childCount; i++)
                    {
                        // Anchors must be named Item0, Item1 and so on in child order. Each new
                        // point copies its anchor's world position but is parented to the scroll
                        // view, so it moves with scrolling.
                        Transform _item = _itemGrp.transform.Find("Item" + i);
                        GameObject go = NGUITools.AddChild(_scrollView.gameObject, itemPerfab);
                        HeroLegendWorldMapItem _it = go.transform.GetOrAddHotfixItemComponent<HeroLegendWorldMapItem>();
                        go.transform.position = _item.position;
                        _items.Add(_it);
                        // Registered here at creation and again in OnEnable, which removes the
                        // handler before adding it so only one stays attached.
                        UIEventListener.Get(go).onClick += OnItemClick;
                    }

                    // Queues a second refresh one frame later; the coroutine handle is kept so
                    // OnDisable can stop it.
                    if (gameObject.activeInHierarchy)
                    {
                        coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(DelayRefershUI());
                    }
                }
            }
            else
            {
                RefreshUI();
            }
        }
        public void SetMenu(bool isOpen)
        {
            var _data = HeroLegendManager.GetSelectData();
            var n = selectIndex - 1;
            // For selectIndex 3, n is 2, first is 21 and last is 30.
            int first = (int)n * showDifficultCount + 1;
            int last = (int)(n + 1) * showDifficultCount;
            dropSelectLabel.text = $"难度{first}--难度{last}";
            dropMenu.gameObject.SetActive(isOpen);
            // Page count rounds up: 25 difficulties give (25-1)/10+1 = 3 pages, 30 give 3 and 31
            // give 4.
            var _count = (_data.levelDef.diffcults.Count - 1) / showDifficultCount + 1;
            if (isOpen)
            {


                List<HotfixCurrencyLoopBaseInfo> totalInfo = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < _count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    // uid is the 0-based page number, read back in OnSelectArea.
                    info.uid = (uint)i;
                    totalInfo.Add(info);
                }
                sv.Init(totalInfo, -1, false);

                // The background fits the rows plus 10, capped at the scroll panel's height plus
                // 10, so a long list scrolls instead of growing.
                if (dropGrid.cellHeight * totalInfo.Count > dropSv.panel.height)
                {
                    dropBg.height = (int)dropSv.panel.height + 10;
                }
                else
                {
                    dropBg.height = (int)dropGrid.cellHeight * totalInfo.Count + 10;
                }
            }
        }
        void RefreshUI()
        {
            if (_items.Count == 0)
            {
                return;
            }

            var n = selectIndex - 1;
            HeroLegendWorldMapItem target = null;
            var loopIndex = 0;
            HeroLegendData _data = HeroLegendManager.GetSelectData();

            int first = (int)n * showDifficultCount + 1;
            int last = showDifficultCount;
            // Walks at most ten points, stopping early if fewer exist; point k shows difficulty
            // first + k. With page 3 and 25 difficulties, points 0 to 4 show 21–25 and points 5 to
            // 9 are hidden.
            for (int index = 0; index < 10; index++)
            {
                if (loopIndex >= _items.Count)
                {
                    break;
                }
                _items[loopIndex].gameObject.SetActive(first + index <= _data.levelDef.diffcults.Count);

                HeroLegendDiffcultDefintion _diffcult;
                // A point whose difficulty is missing from diffcultDic keeps whatever its last
                // Init set.
                if (_data.levelDef.diffcultDic.TryGetValue((uint)(first + index), out _diffcult))
                {
                    _items[loopIndex].Init((uint)(first + index), _diffcult.difficultyName);
                }
                if (_data.diffcultDef.difficulty == first + index)
                {
                    target = _items[loopIndex];
                }
                loopIndex++;
            }
            // Falls back to the first point when the current difficulty is not on this page, so
            // the view still scrolls to a known spot.
            if (target == null && _items.Count > 0)
            {
                target = _items[0];
            }
            // Resets first so the move is measured from the start position. The view then shifts
            // left by the target's x in root space and is clamped horizontally to its bounds.
            _scrollView.ResetPosition();
            if (target != null)
            {
                Vector3 p = UIManager.WorldToRootPoint(new Vector3(target.transform.position.x, 0, 0));
                _scrollView.MoveRelative(new Vector3(-p.x, 0, 0));
                _scrollView.RestrictWithinBounds(true, true, false);
            }
        }

        public IEnumerator DelayRefershUI()
        {
            yield return null;
            RefreshUI();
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
        public override void OnEnable()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                UIEventListener.Get(_items[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_items[i].gameObject).onClick += OnItemClick;
            }

            UIEventListener.Get(dropMenu).onClick += OnClickCloseMenu;
            UIEventListener.Get(dropBtn).onClick += OnClickAreaBtn;
        }
        public override void OnDisable()
        {
            // Stops the delayed refresh if one was started, so it does not run after the panel is
            // disabled.
            if (coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(coroutine);
            }

            for (int i = 0; i < _items.Count; i++)
            {
                UIEventListener.Get(_items[i].gameObject).onClick -= OnItemClick;
            }
            UIEventListener.Get(dropMenu).onClick -= OnClickCloseMenu;
            UIEventListener.Get(dropBtn).onClick -= OnClickAreaBtn;
        }
        private void OnClickAreaBtn(GameObject go)
        {
            SetMenu(true);
        }
        private void OnClickCloseMenu(GameObject go)
        {
            SetMenu(false);
        }
        private void OnItemClick(GameObject go)
        {
            HeroLegendWorldMapItem target = go.transform.GetHotfixItemComponent<HeroLegendWorldMapItem>();
            if (target != null)
            {
                HeroLegendData _data = HeroLegendManager.GetSelectData();
                if (_data != null)
                {
                    // Only the current difficulty can be entered, which closes this panel. A lower
                    // difficulty shows the already-cleared tip, and a higher one shows the
                    // not-unlocked tip.
                    if (target.Difficult == _data.curDiffcut)
                    {
                        UIManager.HideModule(typeof(HeroLegendWorldMapPanel).Name, true);
                    }
                    else if (target.Difficult < _data.curDiffcut)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("地域已通关"), 1f);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("地域未解锁"), 1f);
                    }
                }
            }
        }

        private void OnSelectArea(GameObject arg1, bool arg2)
        {
            Debug.Log(arg1.name);
            HeroLegendWorldMenuItem p = arg1.GetComponent<HotfixCurrencyLoopBaseItem>().panel as HeroLegendWorldMenuItem;
            bool isLock = false;
            HeroLegendData _data = HeroLegendManager.GetSelectData();
            // In this check, page uid starts at difficulty uid*showDifficultCount. With current
            // difficulty 15, uid 1 (10) opens, while uid 2 (20) is refused with a tip and the page
            // and menu stay as they were.
            if (p._info.uid * showDifficultCount > _data.diffcultDef.difficulty)
            {
                isLock = true;
            }

            if (isLock)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当前难度未解锁！"), 1f);
                return;
            }
            // Converts the 0-based row uid to the 1-based page, then redraws the points and closes
            // the menu, which also updates its range label.
            selectIndex = p._info.uid + 1;

            RefreshUI();
            SetMenu(false);
        }
    }
}
