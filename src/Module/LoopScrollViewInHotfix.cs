/*
 * Shows a long data list in an NGUI UIScrollView using a small set of item objects, laid out as
 * rows of maxPerLine items and recycled through a queue. ConfigScrollView must run first: it finds
 * the scroll view and the Grid child, stores the cell sizes, computes how many rows fit and sets
 * isConfig. Init then takes the data list and the selected index. It either reuses the current
 * item objects at once, or returns them to the pool and lets Validate build rows. Validate runs on
 * each Update while enabled, adding a row at either end that is visible and pooling an end row
 * once it and its neighbour are both hidden. The NoInit methods change the data in place and remap
 * existing items by their dataIndex, while AddInfo and RemoveInfo call Init again.
 */
namespace Dalnoro.Module
{
    using Dalnoro.App.UI;
    using Dalnoro.App.Util;
    using Dalnoro.App.Utils;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// T is the item component placed on each instantiated prefab and U is the data it shows; the
    /// class relies on the items' dataIndex, Info, itemVisible and selection calls, and on U's
    /// DataId for lookups by id.
    /// </summary>
    public class LoopScrollViewInHotfix<T, U> : IGameHotFixItemInterface where T: LoopBaseItemInHotfix<U> where U: ILoopItemInfoInHotfix
    {
        /// <summary>
        /// BOTTOMTOTOP and TOPTOBOTTOM give vertical scrolling and any other value horizontal; the
        /// value also sets the sign of the row step in AddToFront and AddToBack.
        /// </summary>
        public ArrangeDirection arrangeDirection = ArrangeDirection.BOTTOMTOTOP;
        public Dictionary<string, object> emptyDict;
        /// <summary>
        /// Copied to each item only when CreateItem makes it, so it must be set before items are
        /// first created to reach them.
        /// </summary>
        public Action<LoopBaseItemInHotfix<U>> OnItemBack;
        [HideInInspector]
        public GameObject itemPrefab;
        /// <summary>
        /// The built rows in display order from front to back; each inner list holds maxPerLine
        /// items, and _firstGroupItems and _lastGroupItems are its first and last entries.
        /// </summary>
        [HideInInspector]
        public List<List<T>> itemsList;
        /// <summary>
        /// Init stores the caller's list reference rather than a copy, so the NoInit, AddInfo and
        /// RemoveInfo methods change the caller's list.
        /// </summary>
        [HideInInspector]
        public List<U> datasList;
        [HideInInspector]
        public UIScrollView scrollView;
        [HideInInspector]
        public GameObject itemParent;
        /// <summary>
        /// Ends of itemsList; Validate grows and trims only at these two rows.
        /// </summary>
        protected List<T> _firstGroupItems;
        protected List<T> _lastGroupItems;
        /// <summary>
        /// Items per row; it is also the number each group helper fetches and the step used when
        /// rounding indices down to row starts.
        /// </summary>
        public int maxPerLine = 1;
        /// <summary>
        /// Called with each item and its data before the item is activated and filled, from
        /// InitItemFront and InitItemBack.
        /// </summary>
        public DelegateHandler OnItemInit;
        public Action OnAppInitCompleteHandler;
        /// <summary>
        /// Position each item is set to before InitItem, AddToFront or AddToBack moves it to its
        /// row slot.
        /// </summary>
        [HideInInspector]
        public Vector3 itemStartPos = Vector3.zero;
        public float cellHeight = 20f;
        public float cellWidth = 20f;
        /// <summary>
        /// Added to cellHeight or cellWidth to give the step between rows and between items in a
        /// row.
        /// </summary>
        public float gapDis;
        /// <summary>
        /// The item object currently highlighted; because objects are reused, its dataIndex can
        /// stop matching outDataIndex after scrolling.
        /// </summary>
        protected T _lastSelectItem;
        [HideInInspector]
        public int outDataIndex;
        private int _outSelectIndex;
        public bool isImmediately = true;
        /// <summary>
        /// Cap, in items, on how many InitItemListImmediately rebuilds at once; CalcuViewCount sets
        /// it to _viewCount when it is 0, and Init takes the immediate path only when it is above
        /// 1.
        /// </summary>
        public int immediatelyNum;
        /// <summary>
        /// Rows that fit in the view; rows are recycled only while itemsList holds more than this.
        /// </summary>
        protected int _initCount;
        /// <summary>
        /// Items that fit in the view (rows times maxPerLine); the initFirstIndex setter uses it so
        /// that a full view of data follows the start index.
        /// </summary>
        protected int _viewCount;
        private bool _isInitComplete;
        /// <summary>
        /// Most items the pool keeps; PutItemToLoop destroys any item beyond it.
        /// </summary>
        private int _cacheCount;
        /// <summary>
        /// Pool of hidden items with dataIndex -1, filled by PutItemToLoop and drained by
        /// GetItemFromLoop before any new object is instantiated.
        /// </summary>
        private Queue<T> itemLoop = new Queue<T>();
        /// <summary>
        /// Set at the end of ConfigScrollView; Validate does nothing until it is true.
        /// </summary>
        public bool isConfig;
        protected bool isAutoSelectItem = true;
        /// <summary>
        /// While true, each filled item plays its start tween; InitComplete clears it, so only
        /// items built before the first fill completes animate.
        /// </summary>
        public bool isStartTween = true;
        /// <summary>
        /// Time.time at the last Init, passed with subTweenDelay to each item's start tween.
        /// </summary>
        public float startTime;
        public float subTweenDelay;
        /// <summary>
        /// Extra length added to the panel's view size in CalcuViewCount; kept so ConfigScrollView
        /// can recompute with the same values.
        /// </summary>
        private float _yAdd;
        private float _xAdd;
        private Coroutine _restrictWithinBoundsCoroutine;
        [HideInInspector]
        public event Action<GameObject, bool> OnItemSelectEvent;
        /// <summary>
        /// Raised only by RemoveIntoNoInit and ChangeListNoInit, with the data selected after the
        /// change.
        /// </summary>
        public event Action<U> OnSelectChangeEvent;

        public delegate void DelegateHandler(T item, U data);

        public LoopScrollViewInHotfix()
        {
        }

        /// <summary>
        /// The setter clamps the value so that _viewCount items follow it, then raises it to at
        /// least 0. With Count 25 and _viewCount 10, 20 becomes 15 and -1 becomes 0. When datasList
        /// is null the old value is kept.
        /// </summary>
        [HideInInspector]
        protected int initFirstIndex
        {
            get
            {
                return _outSelectIndex;
            }
            set
            {
                if (datasList != null)
                {
                    if (value + _viewCount > datasList.Count)
                    {
                        _outSelectIndex = datasList.Count - _viewCount;
                    }
                    else
                    {
                        _outSelectIndex = value;
                    }
                    if (_outSelectIndex < 0)
                    {
                        _outSelectIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Data at outDataIndex, or default when nothing is selected or the index lies past the end
        /// of the list.
        /// </summary>
        public U selectInfo
        {
            get
            {
                if (outDataIndex != -1 && datasList.Count > outDataIndex)
                {
                    return datasList[outDataIndex];
                }
                return default(U);
            }
        }

        /// <summary>
        /// Must be called before Init has any effect. It needs a UIScrollView on this object and a
        /// child named Grid; if either is missing it logs and returns with isConfig still false.
        /// </summary>
        public virtual void ConfigScrollView(GameObject itemObj,
            ArrangeDirection dir, float w, float h, float gap, int lines, bool isAutoSelect = true)
        {
            scrollView = transform.GetComponent<UIScrollView>();
            if (scrollView == null)
            {
                Qingame.Utils.Debugger.Log("配置有误，必须要有UIScrollView组件");
                return;
            }
            if (transform.Find("Grid") == null)
            {
                Qingame.Utils.Debugger.Log("配置有误，必须要有Grid子级容器");
                return;
            }
            // NGUI's UIGrid lays out the children of its object itself, so it is removed to leave
            // item placement to this class alone.
            UIGrid grid = transform.Find("Grid").GetComponent<UIGrid>();
            if (grid != null)
            {
                UnityEngine.Object.Destroy(grid);
            }
            itemParent = transform.Find("Grid").gameObject;
            itemPrefab = itemObj;
            arrangeDirection = dir;
            cellHeight = UIData.GetValue(transform, UIDataType.loopWidth, h);
            cellWidth = UIData.GetValue(transform, UIDataType.loopWidth, w);
            gapDis = gap;
            maxPerLine = (int)UIData.GetValue(transform, UIDataType.loopLine, lines);
            isAutoSelectItem = isAutoSelect;
            // Must follow the size assignments above, because the row counts are derived from
            // cellHeight, cellWidth, gapDis and maxPerLine; the extra view lengths stored earlier
            // are reused.
            CalcuViewCount(_xAdd, _yAdd);
            // Only the end lists are renewed; itemsList is left as it is.
            _firstGroupItems = new List<T>();
            _lastGroupItems = new List<T>();
            isConfig = true;
        }

        /// <summary>
        /// Counts the rows that fit along the scroll axis, rounding up so a partly shown row
        /// counts. For example, a view height of 300 with yAdd 0, cellHeight 60 and gapDis 10 gives
        /// 300 / 70 = 4.29, so _initCount is 5. With maxPerLine 2, _viewCount is then 10 and
        /// _cacheCount is (5 + 4) * 2 = 18.
        /// </summary>
        public void CalcuViewCount(float xAdd, float yAdd)
        {
            _xAdd = xAdd;
            _yAdd = yAdd;
            // Before ConfigScrollView has set scrollView, only the extra lengths are stored.
            if (scrollView == null)
            {
                return;
            }
            UIPanel panel = scrollView.GetComponent<UIPanel>();
            float viewMaxCount = 1f;
            if (arrangeDirection == ArrangeDirection.BOTTOMTOTOP || arrangeDirection == ArrangeDirection.TOPTOBOTTOM)
            {
                scrollView.movement = UIScrollView.Movement.Vertical;
                viewMaxCount = (panel.GetViewSize().y + _yAdd) / (cellHeight + gapDis);
            }
            else
            {
                scrollView.movement = UIScrollView.Movement.Horizontal;
                viewMaxCount = (panel.GetViewSize().x + _xAdd) / (cellWidth + gapDis);
            }
            _initCount = (int)Math.Ceiling(viewMaxCount);
            _viewCount = _initCount;
            _cacheCount = (_viewCount + 4) * maxPerLine;
            _viewCount *= maxPerLine;
            // immediatelyNum is only filled in when it is 0, so a value set beforehand is kept.
            if (immediatelyNum == 0)
            {
                immediatelyNum = _viewCount;
            }
        }

        /// <summary>
        /// Runs Validate each time it is invoked; OnEnable passes it to Tick.AddFrameInvoke.
        /// </summary>
        protected virtual void Update()
        {
            Validate();
        }

        public override void OnEnable()
        {
            Qingame.Utils.Tick.AddFrameInvoke(Update);
        }

        /// <summary>
        /// Removes the frame callback and stops a pending restrict coroutine through the HotfixItem
        /// host. It detaches the click handler from pooled items only; items still in rows keep
        /// theirs.
        /// </summary>
        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveFrameInvoke(Update);
            if (_restrictWithinBoundsCoroutine != null)
            {
                HotfixItem hfItem = gameObject.GetComponent<HotfixItem>();
                if (hfItem != null)
                {
                    hfItem.StopCoroutine(_restrictWithinBoundsCoroutine);
                }
                _restrictWithinBoundsCoroutine = null;
            }
            foreach (var item in itemLoop)
            {
                UIEventListener.Get(item.gameObject).onClick -= OnItemClickSelected;
            }
        }

        /// <summary>
        /// Only empties the pool queue; the queued objects are not destroyed here.
        /// </summary>
        private void OnDestroy()
        {
            itemLoop.Clear();
        }

        /// <summary>
        /// Builds the single first row when no rows exist, for the row holding initFirstIndex;
        /// Validate then grows the list from it. firstIndex is the last data index of that row:
        /// initFirstIndex 7 with maxPerLine 3 gives 2 * 3 + 3 - 1 = 8, so the row shows 6, 7 and 8.
        /// </summary>
        public void InitItemList()
        {
            if (itemsList == null || itemsList.Count == 0)
            {
                itemsList = new List<List<T>>();
                int firstIndex = Mathf.FloorToInt(initFirstIndex / maxPerLine) * maxPerLine + maxPerLine - 1;
                List<T> groupItems = GetGroupItemsFromLoopInit(firstIndex);
                if (groupItems.Count <= 0)
                {
                    return;
                }
                _firstGroupItems = groupItems;
                _lastGroupItems = groupItems;
                itemsList.Add(groupItems);
                InitItem(groupItems, firstIndex);
            }
        }
        /// <summary>
        /// Each call adds at most one row and recycles at most one row at each end, so filling and
        /// trimming spread over several frames. When every built item reports itemVisible false,
        /// nothing changes.
        /// </summary>
        protected void Validate()
        {
            if (datasList == null || datasList.Count == 0 || !isConfig)
            {
                return;
            }
            InitItemList();
            if (IsAllInvisible())
            {
                return;
            }
            // A visible first row with data before it gets a new row in front, whose last slot
            // takes index firstItem.dataIndex - 1.
            if (IsVisible(_firstGroupItems))
            {
                var firstItem = _firstGroupItems[0];
                if (firstItem.dataIndex > 0)
                {
                    int index = firstItem.dataIndex - 1;
                    var newList = GetGroupItemsFromLoopFront(firstItem.dataIndex);
                    AddToFront(_firstGroupItems, newList, index);
                    _firstGroupItems = newList;
                    itemsList.Insert(0, _firstGroupItems);
                }
            }
            else
            {
                // Recycling starts only above _initCount rows and needs both front rows hidden, so
                // one hidden row stays as a buffer after the first row is removed; the back end
                // below works the same way.
                if (itemsList.Count >= 2 && itemsList.Count > _initCount)
                {
                    var nearFront = itemsList[0];
                    var priorNearFront = itemsList[1];
                    if (!IsVisible(nearFront) && !IsVisible(priorNearFront))
                    {
                        itemsList.Remove(_firstGroupItems);
                        PutItemToLoop(_firstGroupItems);
                        _firstGroupItems = itemsList[0];
                    }
                }
            }

            if (IsVisible(_lastGroupItems))
            {
                var lastItem = _lastGroupItems[_lastGroupItems.Count - 1];
                // Growth stops when the last slot holds -1 or the final data index.
                if (lastItem.dataIndex != -1 && lastItem.dataIndex < datasList.Count - 1)
                {
                    int index = lastItem.dataIndex + 1;
                    var newList = GetGroupItemsFromLoopBack(lastItem.dataIndex);
                    AddToBack(_lastGroupItems, newList, index);
                    _lastGroupItems = newList;
                    itemsList.Add(_lastGroupItems);
                }
                // Ends the initial fill once the next row would reach the data end or the view
                // count. For example, with maxPerLine 2 and a last index of 7, nextIndex is 10,
                // which meets _viewCount 10.
                var nextIndex = lastItem.dataIndex + maxPerLine + 1;
                if (nextIndex >= datasList.Count - 1 || nextIndex >= _viewCount)
                {
                    InitComplete();
                }
            }
            else
            {
                // A hidden last row also counts as the view being filled.
                InitComplete();
                if (itemsList.Count >= 2 && itemsList.Count > _initCount)
                {
                    var nearBack = itemsList[itemsList.Count - 1];
                    var priorNearBack = itemsList[itemsList.Count - 2];
                    if (!IsVisible(nearBack) && !IsVisible(priorNearBack))
                    {
                        itemsList.Remove(_lastGroupItems);
                        PutItemToLoop(_lastGroupItems);
                        _lastGroupItems = itemsList[itemsList.Count - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per Init, because Init resets _isInitComplete; the first call stops start
        /// tweens and invokes OnAppInitCompleteHandler.
        /// </summary>
        private void InitComplete()
        {
            if (!_isInitComplete)
            {
                _isInitComplete = true;
                isStartTween = false;
                if (OnAppInitCompleteHandler != null)
                {
                    OnAppInitCompleteHandler();
                }
            }
        }

        /// <summary>
        /// True when no built item reports itemVisible, which includes an empty itemsList.
        /// </summary>
        private bool IsAllInvisible()
        {
            for (int i = 0; i < itemsList.Count; i++)
            {
                foreach (var item in itemsList[i])
                {
                    if (item.itemVisible)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True when any item in the row reports itemVisible; an empty row counts as hidden.
        /// </summary>
        private bool IsVisible(List<T> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].itemVisible)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the data and the selection. With index -1 and isAutoSelectItem, index 0 is
        /// selected, while initFirstIndex receives -1 and clamps it to 0 when datas is not null.
        /// The immediate path needs existing rows to reuse; otherwise every row goes back to the
        /// pool and is rebuilt.
        /// </summary>
        public virtual void Init(List<U> datas, int index = -1, bool tween = false)
        {
            isStartTween = tween;
            startTime = Time.time;
            // The old highlight is cleared first because that item object may show other data
            // after the rebuild.
            if (_lastSelectItem != null)
            {
                _lastSelectItem.OnItemSelected(false);
            }
            datasList = datas;
            outDataIndex = index;
            if (isAutoSelectItem && outDataIndex == -1)
            {
                outDataIndex = 0;
            }
            initFirstIndex = index;

            // Reset so that InitComplete fires again for this data.
            _isInitComplete = false;
            if (isImmediately && immediatelyNum > 1 && itemsList != null &&
                itemsList.Count > 0)
            {
                InitItemListImmediately(index);
            }
            else
            {
                InitItemList(index);
            }
        }

        /// <summary>
        /// Both branches start by returning every row to the pool. With a given index only the
        /// first row is built now; with -1, Validate runs once so growth also starts in this call.
        /// ResetPosition then returns the scroll view to its start.
        /// </summary>
        private void InitItemList(int index)
        {
            if (itemsList != null)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    PutItemToLoop(itemsList[i]);
                }
                itemsList.Clear();
            }
            if (index != -1)
            {
                InitItemList();
                scrollView.ResetPosition();
            }
            else
            {
                Validate();
                scrollView.ResetPosition();
            }
        }

        /// <summary>
        /// Rebuilds rows from the current item objects, starting at the row that holds
        /// initFirstIndex, without pooling and fetching them again. Old items are taken in row
        /// order; rowCount never exceeds oldItems.Count / maxPerLine, so each row is filled from
        /// them and no item is created. Leftovers go to the pool, and when no row can be built it
        /// falls back to InitItemList.
        /// </summary>
        private void InitItemListImmediately(int index)
        {
            List<T> oldItems = new List<T>();
            for (int i = 0; i < itemsList.Count; i++)
            {
                oldItems.AddRange(itemsList[i]);
            }
            int dataIndex, rowCount;
            // rowCount is the number of rows to rebuild now: no more than the old items can fill, the
            // rows in the view, the rows left in the data from startIndex, and immediatelyNum /
            // maxPerLine.
            GetInitItemNum(oldItems, out dataIndex, out rowCount);
            if (rowCount > 0)
            {
                itemsList.Clear();
                for (int i = 0; i < rowCount; i++)
                {
                    List<T> groupItems = new List<T>();
                    GetInitItemList(oldItems, dataIndex, groupItems);
                    if (groupItems.Count <= 0)
                    {
                        break;
                    }
                    if (i == 0)
                    {
                        _firstGroupItems = groupItems;
                        _lastGroupItems = groupItems;
                        // The first row is placed at the row origin by InitItem, and its last slot
                        // gets index dataIndex + maxPerLine - 1.
                        InitItem(groupItems, dataIndex + maxPerLine - 1);
                    }
                    else
                    {
                        // Later rows are placed one row step after the previous row, as in
                        // Validate.
                        AddToBack(_lastGroupItems, groupItems, dataIndex);
                        _lastGroupItems = groupItems;
                    }
                    itemsList.Add(groupItems);
                    dataIndex += maxPerLine;
                }
                PutItemToLoop(oldItems);
                scrollView.ResetPosition();
                return;
            }
            InitItemList(index);
        }

        /// <summary>
        /// startIndex rounds initFirstIndex down to the start of its row. For example,
        /// initFirstIndex 7 and maxPerLine 3 give startIndex 6. With Count 20 that leaves ceil(14 /
        /// 3) = 5 data rows, and 12 old items give 4 rows. Taking the minimum with _initCount 5 and
        /// then with immediatelyNum 9 / 3 = 3 sets line to 3.
        /// </summary>
        private void GetInitItemNum(List<T> list, out int startIndex, out int line)
        {
            startIndex = initFirstIndex / maxPerLine * maxPerLine;
            int outLines = datasList == null ? 0 : 
                (int)Math.Ceiling((float)(datasList.Count - startIndex) / maxPerLine);
            line = Math.Min(list.Count / maxPerLine, _initCount);
            line = Math.Min(outLines, line);
            if (immediatelyNum != 0)
            {
                line = Math.Min(immediatelyNum / maxPerLine, line);
            }
        }

        /// <summary>
        /// Moves maxPerLine items from the head of list into tmpList, creating one only when list
        /// is empty, and hides any whose index is at or past the data end. Reused items keep their
        /// active state; InitItemFront or InitItemBack then activates those that get data.
        /// </summary>
        private void GetInitItemList(List<T> list, int startIndex, List<T> tmpList)
        {
            for (int i = 0; i < maxPerLine; i++)
            {
                var item = default(T);
                if (list.Count > 0)
                {
                    item = list[0];
                    tmpList.Add(item);
                    list.RemoveAt(0); 
                }
                else
                {
                    item = CreateItem();
                    tmpList.Add(item);
                }
                if (startIndex >= datasList.Count)
                {
                    item.gameObject.SetActive(false);
                }
                startIndex += 1;
            }
        }

        /// <summary>
        /// Instantiates the prefab under itemParent, reuses the T component on it or adds one,
        /// hands over OnItemBack and makes sure a UIWidget exists. The object is left active;
        /// GetItemFromLoop hides it after taking it.
        /// </summary>
        private T CreateItem()
        {
            GameObject go = AddChild();
            T item = HotfixUIUtil.GetHotfixItemComponent<T>(go.transform);
            if (item == null)
            {
                item = HotfixUIUtil.AddHotfixItemComponent<T>(go.transform);
            }
            if (OnItemBack != null)
            {
                item.OnItemBack = OnItemBack;
            }
            item.uIWidget = item.gameObject.GetComponent<UIWidget>();
            if (item.uIWidget == null)
            {
                item.uIWidget = item.gameObject.AddComponent<UIWidget>();
            }
            go.SetActive(true);
            return item;
        }

        /// <summary>
        /// Override to change how item objects are instantiated; CreateItem needs a GameObject on
        /// which T can be found or added.
        /// </summary>
        protected virtual GameObject AddChild()
        {
            return NGUITools.AddChild(itemParent, itemPrefab);
        }

        /// <summary>
        /// dataIndex is the data index of the last item in the group.
        /// </summary>
        protected virtual void InitItem(List<T> groupItems, int dataIndex)
        {
            InitItemFront(groupItems, dataIndex);
            // Lays the row out across the scroll axis from the origin: along x in a vertical view
            // and along -y in a horizontal one. With cellWidth 20 and gapDis 4, the items sit at x
            // 0, 24 and 48.
            for (int i = 0; i < groupItems.Count; i++)
            {
                T item = groupItems[i];
                if (scrollView.movement == UIScrollView.Movement.Vertical)
                {
                    float posY = cellHeight + gapDis;
                    if (arrangeDirection == ArrangeDirection.TOPTOBOTTOM)
                    {
                        posY *= -1f;
                    }
                    item.transform.localPosition = new Vector3(i * (cellWidth + gapDis), 0f, 0f);
                }
                else
                {
                    float posX = cellWidth + gapDis;
                    if (arrangeDirection == ArrangeDirection.LEFTTORIGHT)
                    {
                        posX *= -1f;
                    }
                    item.transform.localPosition = new Vector3(0f, -i * (cellHeight + gapDis), 0f);
                }
            }
        }

        /// <summary>
        /// Assigns indices walking backwards from the last slot: that slot gets dataIndex, the one
        /// before it dataIndex - 1, and so on. Slots outside the data are skipped and keep the
        /// hidden state from GetItemFromLoop. Each valid slot runs BeforeDoWithItem and OnItemInit,
        /// is filled, gets its selection state and then runs DoWithItem.
        /// </summary>
        protected void InitItemFront(List<T> groupItems, int dataIndex)
        {
            int dis = 0;
            for (int i = groupItems.Count - 1; i >= 0; i--)
            {
                int index = dataIndex - dis;
                dis += 1;
                if (index < 0 || index >= datasList.Count)
                {
                    continue;
                }
                var item = groupItems[i];
                item.dataIndex = index;
                BeforeDoWithItem(item);
                if (OnItemInit != null)
                {
                    OnItemInit(item, datasList[index]);
                }
                item.gameObject.SetActive(true);
                // Reset to itemStartPos here; the caller then sets the row position.
                item.transform.localPosition = itemStartPos;
                InitItem(datasList[index], item);
                TrySelectItem(item);
                DoWithItem(item);
            }
        }

        /// <summary>
        /// Fills the item and, while start tweens are on, plays its tween timed from startTime.
        /// </summary>
        private void InitItem(U info, T item)
        {
            InitItemInfo(info, item);
            if (isStartTween)
            {
                item.PlayStartTween(subTweenDelay, startTime);
            }
        }

        /// <summary>
        /// Override to change how data reaches an item; the default calls Init and then RefreshUI.
        /// </summary>
        protected virtual void InitItemInfo(U info, T item)
        {
            item.Init(info);
            item.RefreshUI();
        }

        /// <summary>
        /// Hook run after an item is filled, from InitItemFront only.
        /// </summary>
        protected virtual void DoWithItem(T item)
        {
        }

        /// <summary>
        /// Hook run before an item is filled, from InitItemFront, InitItemBack and
        /// UpdateSingleItem.
        /// </summary>
        protected virtual void BeforeDoWithItem(T item)
        {
        }

        /// <summary>
        /// Assigns indices forward from the first slot: slot i gets dataIndex + i, and slots
        /// outside the data are skipped. Unlike InitItemFront, it does not call DoWithItem.
        /// </summary>
        protected void InitItemBack(List<T> groupItems, int dataIndex)
        {
            for (int i = groupItems.Count - 1; i >= 0; i--)
            {
                int index = dataIndex + i;
                if (index < 0 || index >= datasList.Count)
                {
                    continue;
                }
                var item = groupItems[i];
                item.dataIndex = index;
                BeforeDoWithItem(item);
                if (OnItemInit != null)
                {
                    OnItemInit(item, datasList[index]);
                }
                item.gameObject.SetActive(true);
                item.transform.localPosition = itemStartPos;
                InitItem(datasList[index], item);
                TrySelectItem(item);
            }
        }

        /// <summary>
        /// Prepends a group; newIndex is the data index of its last item, one before the first item of priorGroupItems.
        /// </summary>
        protected virtual void AddToFront(List<T> priorGroupItems, List<T> newGroupItems, int newIndex)
        {
            InitItemFront(newGroupItems, newIndex);
            // Each new item is placed one row step from the prior row's first item: y + posY in a
            // vertical view and x - posX in a horizontal one. With cellHeight 60 and gapDis 10,
            // BOTTOMTOTOP puts the new row at y + 70 and TOPTOBOTTOM at y - 70; LEFTTORIGHT flips
            // the sign of posX.
            if (scrollView.movement == UIScrollView.Movement.Vertical)
            {
                float posY = cellHeight + gapDis;
                if (arrangeDirection == ArrangeDirection.TOPTOBOTTOM)
                {
                    posY *= -1f;
                }
                for (int i = 0; i < newGroupItems.Count; i++)
                {
                    var item = newGroupItems[i];
                    var priorFirst = priorGroupItems[0];
                    item.transform.localPosition = new Vector3(i * (cellWidth + gapDis),
                        (priorFirst.transform.localPosition.y) + posY, 0f);
                }
            }
            else
            {
                float posX = cellWidth + gapDis;
                if (arrangeDirection == ArrangeDirection.LEFTTORIGHT)
                {
                    posX *= -1f;
                }
                for (int i = 0; i < newGroupItems.Count; i++)
                {
                    var item = newGroupItems[i];
                    var priorFirst = priorGroupItems[0];
                    item.transform.localPosition = new Vector3((priorFirst.transform.localPosition.x) - posX,
                        -i * (cellHeight + gapDis), 0f);
                }
            }
        }

        /// <summary>
        /// Mirrors AddToFront: the new row is placed one step on the other side of the first item
        /// of backGroupItems (y - posY or x + posX), and its slots get indices counting up from
        /// newIndex.
        /// </summary>
        protected virtual void AddToBack(List<T> backGroupItems, List<T> newGroupItems, int newIndex)
        {
            InitItemBack(newGroupItems, newIndex);
            if (scrollView.movement == UIScrollView.Movement.Vertical)
            {
                float posY = cellHeight + gapDis;
                if (arrangeDirection == ArrangeDirection.TOPTOBOTTOM)
                {
                    posY *= -1f;
                }
                for (int i = 0; i < newGroupItems.Count; i++)
                {
                    var item = newGroupItems[i];
                    var backFirst = backGroupItems[0];
                    item.transform.localPosition = new Vector3(i * (cellWidth + gapDis),
                        (backFirst.transform.localPosition.y) - posY, 0f);
                }
            }
            else
            {
                float posX = cellWidth + gapDis;
                if (arrangeDirection == ArrangeDirection.LEFTTORIGHT)
                {
                    posX *= -1f;
                }
                for (int i = 0; i < newGroupItems.Count; i++)
                {
                    var item = newGroupItems[i];
                    var backFirst = backGroupItems[0];
                    item.transform.localPosition = new Vector3((backFirst.transform.localPosition.x) + posX,
                        -i * (cellHeight + gapDis), 0f);
                }
            }
        }

        /// <summary>
        /// Clears any highlight left on a reused item, then highlights it if it holds the selected
        /// index. Automatic selection dispatches OnItemSelectEvent with isClick false, so the event
        /// can fire again each time the selected row is rebuilt.
        /// </summary>
        private void TrySelectItem(T item)
        {
            item.OnItemSelected(false);
            if (item.dataIndex == outDataIndex)
            {
                item.OnItemSelected(true);
                _lastSelectItem = item;
                if (isAutoSelectItem)
                {
                    DispatchItemSelect(item.gameObject, false);
                }
            }
        }

        /// <summary>
        /// Click handler added in GetItemFromLoop; it looks up T on the clicked object, moves the
        /// highlight and the selection to it and dispatches with isClick true.
        /// </summary>
        protected virtual void OnItemClickSelected(GameObject go)
        {
            if (_lastSelectItem != null)
            {
                _lastSelectItem.OnItemSelected(false);
            }
            _lastSelectItem = HotfixUIUtil.GetHotfixItemComponent<T>(go.transform);
            _lastSelectItem.OnItemSelected(true);
            outDataIndex = _lastSelectItem.dataIndex;
            DispatchItemSelect(go, true);
        }

        /// <summary>
        /// The index is stored even when no built item holds it, and TrySelectItem then highlights
        /// that item when its row is built. When the item is found now, the event is dispatched
        /// with isClick true.
        /// </summary>
        public void SelectIndex(int index)
        {
            outDataIndex = index;
            if (_lastSelectItem != null)
            {
                _lastSelectItem.OnItemSelected(false);
            }
            var item = GetItem(index);
            if (item != null)
            {
                _lastSelectItem = item;
                _lastSelectItem.OnItemSelected(true);
                outDataIndex = _lastSelectItem.dataIndex;
                DispatchItemSelect(_lastSelectItem.gameObject, true);
            }
        }

        /// <summary>
        /// Refreshes only a built item whose Info equals info, so data that is not on screen is
        /// ignored; the item's dataIndex is left unchanged.
        /// </summary>
        public void UpdateSingleItem(U info)
        {
            var item = GetItem(info);
            if (item != null)
            {
                BeforeDoWithItem(item);
                InitItem(info, item);
            }
        }

        /// <summary>
        /// Redraws every built item that has Info, without reading new data from datasList.
        /// </summary>
        public void UpdateAllItem()
        {
            if (itemsList != null)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    for (int j = 0; j < itemsList[i].Count; j++)
                    {
                        var item = itemsList[i][j];
                        if (item.Info != null)
                        {
                            item.RefreshUI();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads each built item's data by its dataIndex, so rows stay in place after the list
        /// changes. Items with -1 or an index past the end are hidden, and items that are hidden
        /// are not shown again here.
        /// </summary>
        public void UpdateAllItemInfo()
        {
            if (itemsList != null)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    for (int j = 0; j < itemsList[i].Count; j++)
                    {
                        var item = itemsList[i][j];
                        if (item.dataIndex < datasList.Count && item.dataIndex != -1)
                        {
                            item.Info = datasList[item.dataIndex];
                            item.RefreshUI();
                        }
                        else
                        {
                            item.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes one entry and remaps the built items instead of rebuilding. Removing the only
        /// entry, or removing while no last row exists, goes through Init. When the removed entry
        /// lay before the selection, the index shifts down: with 5 selected, removing 2 leaves 4
        /// selected. When the selected entry itself is removed the index stays, so it now points at
        /// the entry that followed.
        /// </summary>
        public void RemoveIntoNoInit(U info)
        {
            if (datasList == null)
            {
                return;
            }
            int index = datasList.IndexOf(info);
            if (index == -1)
            {
                return;
            }
            if (datasList.Count == 1)
            {
                datasList.Clear();
                Init(datasList, -1, false);
                return;
            }
            if (_lastGroupItems != null && _lastGroupItems.Count > 0)
            {
                datasList.Remove(info);
                UpdateAllItemInfo();
                if (outDataIndex >= index)
                {
                    if (outDataIndex != index)
                    {
                        outDataIndex -= 1;
                        if (outDataIndex < 0)
                        {
                            outDataIndex = 0;
                        }
                        if (_lastSelectItem != null)
                        {
                            _lastSelectItem.OnItemSelected(false);
                        }
                        var selectItem = GetItem(outDataIndex);
                        if (selectItem != null)
                        {
                            _lastSelectItem = selectItem;
                            _lastSelectItem.OnItemSelected(true);
                        }
                    }
                    // Fires whenever the selection was at or after the removed entry.
                    if (OnSelectChangeEvent != null)
                    {
                        var realInfo = datasList[outDataIndex];
                        if (realInfo != null)
                        {
                            OnSelectChangeEvent(realInfo);
                        }
                    }
                }
                // Drops the last row if the removal left it with no active item.
                TryPutLastList();
                RefreshSvInNoInit();
                return;
            }
            else
            {
                datasList.Remove(info);
                Init(datasList, -1, false);
            }
        }

        /// <summary>
        /// Returns the last row to the pool only when all of its items are inactive, and reports
        /// whether it did; callers loop on it to trim several empty rows.
        /// </summary>
        protected virtual bool TryPutLastList()
        {
            for (int i = 0; i < _lastGroupItems.Count; i++)
            {
                if (_lastGroupItems[i].gameObject.activeSelf)
                {
                    return false;
                }
            }
            itemsList.Remove(_lastGroupItems);
            PutItemToLoop(_lastGroupItems);
            _lastGroupItems = itemsList[itemsList.Count - 1];
            return true;
        }

        /// <summary>
        /// Swaps in a new list while keeping the built rows when it holds at least _viewCount
        /// items; shorter or null lists go through Init. When a different list comes without
        /// select, the data selected now is looked up in the new list so the selection follows it.
        /// A miss keeps the old index, clamped to the new last index.
        /// </summary>
        public void ChangeListNoInit(List<U> list, U select)
        {
            if (datasList != list && select == null)
            {
                select = selectInfo;
            }
            if (outDataIndex != -1)
            {
                var index = GetTrySelectNoInit(select, list);
                if (index != -1)
                {
                    outDataIndex = index;
                }
                if (list != null && outDataIndex >= list.Count)
                {
                    outDataIndex = list.Count - 1;
                }
            }
            if (list == null || list.Count < _viewCount)
            {
                Init(list, outDataIndex, false);
            }
            else
            {
                datasList = list;
                UpdateAllItemInfo();
                if (_lastSelectItem != null)
                {
                    _lastSelectItem.OnItemSelected(false);
                }
                var selectItem = GetItem(outDataIndex);
                if (selectItem != null)
                {
                    _lastSelectItem = selectItem;
                    _lastSelectItem.OnItemSelected(true);
                }
                // Trims rows from the back, stopping at the first row that still has an active
                // item.
                int count = itemsList.Count;
                for (int i = 0; i < count; i++)
                {
                    if (!TryPutLastList())
                    {
                        break;
                    }
                }
                RefreshSvInNoInit();
            }
            // Fires after both paths, with the data now at outDataIndex.
            if (OnSelectChangeEvent != null && selectInfo != null)
            {
                OnSelectChangeEvent(selectInfo);
            }
        }

        private void RefreshSvInNoInit()
        {
            ScrollViewUtil.RestrictWithinBounds(scrollView, true);
        }

        /// <summary>
        /// Finds select in list with IndexOf, returning -1 when either is null or no match exists;
        /// override to change the matching.
        /// </summary>
        protected virtual int GetTrySelectNoInit(U select, List<U> list)
        {
            if (select != null && list != null)
            {
                return list.IndexOf(select);
            }
            return -1;
        }

        /// <summary>
        /// Inserts without rebuilding rows; index -1, or an index at or past Count, appends.
        /// Inserting at or before the selection shifts it up: with 3 selected, inserting at 3
        /// selects 4, and the highlight moves to the built item showing index 4 if there is one.
        /// </summary>
        public void AddIntoNoInit(U info, int index)
        {
            if (datasList == null)
            {
                return;
            }
            int outIndex = outDataIndex;
            if (index >= datasList.Count || index == -1)
            {
                datasList.Add(info);
            }
            else
            {
                if (index <= outDataIndex)
                {
                    outDataIndex += 1;
                }
                datasList.Insert(index, info);
            }
            UpdateAllItemInfo();
            if (outIndex != outDataIndex)
            {
                if (_lastSelectItem != null)
                {
                    _lastSelectItem.OnItemSelected(false);
                }
                var selectItem = GetItem(outDataIndex);
                if (selectItem != null)
                {
                    _lastSelectItem = selectItem;
                    _lastSelectItem.OnItemSelected(true);
                }
            }
        }

        /// <summary>
        /// Ignores info whose DataId is already present; otherwise appends and rebuilds with Init,
        /// which resets the selection to -1 or 0.
        /// </summary>
        public void AddInfo(U info)
        {
            if (datasList != null && info != null)
            {
                for (int i = 0; i < datasList.Count; i++)
                {
                    if (datasList[i].DataId() == info.DataId())
                    {
                        return;
                    }
                }
                datasList.Add(info);
                Init(datasList, -1, false);
            }
        }

        /// <summary>
        /// Appends without the DataId check that AddInfo does, then rebuilds.
        /// </summary>
        public void AddInfoList(List<U> infoList)
        {
            if (datasList != null && infoList != null)
            {
                datasList.AddRange(infoList);
                Init(datasList, -1, false);
            }
        }
        
        /// <summary>
        /// Removes the first entry equal to info and rebuilds; nothing changes and no rebuild
        /// happens when none matches.
        /// </summary>
        public void RemoveInfo(U info)
        {
            for (int i = 0; i < datasList.Count; i++)
            {
                if (datasList[i].Equals(info))
                {
                    datasList.Remove(info);
                    Init(datasList, -1, false);
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds after removing each entry, even when none of them was present.
        /// </summary>
        public void RemoveInfo(List<U> infoList)
        {
            if (infoList != null && infoList.Count > 0)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    datasList.Remove(infoList[i]);
                }
                Init(datasList, -1, false);
            }
        }

        /// <summary>
        /// Searches built rows only, so an index outside the rows on screen returns null; items
        /// without Info are skipped.
        /// </summary>
        public T GetItem(int index)
        {
            if (itemsList != null && index != -1)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    for (int j = 0; j < itemsList[i].Count; j++)
                    {
                        var item = itemsList[i][j];
                        if (item.Info != null && item.dataIndex == index)
                        {
                            return item;
                        }
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Matches Info by Equals among the built items.
        /// </summary>
        public T GetItem(U info)
        {
            if (itemsList != null)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    for (int j = 0; j < itemsList[i].Count; j++)
                    {
                        var item = itemsList[i][j];
                        if (item.Info != null && item.Info.Equals(info))
                        {
                            return item;
                        }
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Matches Info by DataId among the built items.
        /// </summary>
        public T GetItem(uint id)
        {
            if (itemsList != null)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    for (int j = 0; j < itemsList[i].Count; j++)
                    {
                        var item = itemsList[i][j];
                        if (item.Info != null && item.Info.DataId() == id)
                        {
                            return item;
                        }
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Returns targetItem's Info only if the item is part of a built row.
        /// </summary>
        public U GetInfo(T targetItem)
        {
            if (itemsList != null)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    for (int j = 0; j < itemsList[i].Count; j++)
                    {
                        var item = itemsList[i][j];
                        if (item.Equals(targetItem))
                        {
                            return item.Info;
                        }
                    }
                }
            }
            return default(U);
        }

        /// <summary>
        /// Searches datasList rather than the rows, so it also finds data that is not on screen.
        /// </summary>
        public U GetInfo(uint id)
        {

            if (datasList != null)
            {
                for (int i = 0; i < datasList.Count; i++)
                {
                    if (datasList[i].DataId() == id)
                    {
                        return datasList[i];
                    }
                }
            }
            return default(U);
        }

        /// <summary>
        /// Returns the live first-row list, not a copy.
        /// </summary>
        public List<T> GetFirstItemList()
        {
            return _firstGroupItems;
        }

        private void DispatchItemSelect(GameObject go, bool isClick)
        {
            if (OnItemSelectEvent != null)
            {
                OnItemSelectEvent(go, isClick);
            }
        }

        /// <summary>
        /// Takes up to maxPerLine items for the row ending at dataIndex and stops once the indices
        /// would drop below 0: dataIndex 1 with maxPerLine 3 gives two items, for 1 and 0.
        /// </summary>
        private List<T> GetGroupItemsFromLoopInit(int dataIndex)
        {
            List<T> items = new List<T>();
            for (int i = 0; i < maxPerLine; i++)
            {
                T item = GetItemFromLoop();
                items.Add(item);
                dataIndex--;
                if (dataIndex < 0)
                {
                    break;
                }
            }
            return items;
        }

        /// <summary>
        /// Always returns maxPerLine items, for the indices just below dataIndex; slots that would
        /// be negative stay hidden.
        /// </summary>
        private List<T> GetGroupItemsFromLoopFront(int dataIndex)
        {
            List<T> items = new List<T>();
            for (int i = 0; i < maxPerLine; i++)
            {
                dataIndex--;
                var item = GetItemFromLoop();
                if (dataIndex < 0)
                {
                    item.gameObject.SetActive(false);
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Always returns maxPerLine items, for the indices just above dataIndex; slots at or past
        /// the data end stay hidden.
        /// </summary>
        private List<T> GetGroupItemsFromLoopBack(int dataIndex)
        {
            List<T> items = new List<T>();
            for (int i = 0; i < maxPerLine; i++)
            {
                dataIndex += 1;
                var item = GetItemFromLoop();
                if (dataIndex >= datasList.Count)
                {
                    item.gameObject.SetActive(false);
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Reuses a pooled item first and instantiates only when the pool is empty. The click
        /// handler is added only when onClick is null, so a reused item is not subscribed twice.
        /// Every item comes back hidden, and the init methods show the ones that get data.
        /// </summary>
        private T GetItemFromLoop()
        {
            T item;
            if (itemLoop.Count <= 0)
            {
                item = CreateItem();
            }
            else
            {
                item = itemLoop.Dequeue();
            }
            if (UIEventListener.Get(item.gameObject).onClick == null)
            {
                UIEventListener.Get(item.gameObject).onClick += OnItemClickSelected;
            }
            item.gameObject.SetActive(false);
            return item;
        }

        protected void PutItemToLoop(List<T> groupItems)
        {
            for (int i = 0; i < groupItems.Count; i++)
            {
                PutItemToLoop(groupItems[i]);
            }
        }

        /// <summary>
        /// Destroys the object once the pool holds _cacheCount items; otherwise resets dataIndex to
        /// -1 and hides it. Before CalcuViewCount has run, _cacheCount is 0, so every returned item
        /// is destroyed.
        /// </summary>
        protected void PutItemToLoop(T item)
        {
            if (itemLoop.Count >= _cacheCount)
            {
                UnityEngine.Object.Destroy(item.gameObject);
                return;
            }
            item.dataIndex = -1;
            item.gameObject.SetActive(false);
            itemLoop.Enqueue(item);
        }

        private void HideItem(T item)
        {
            item.gameObject.SetActive(false);
        }

        private void ShowItem(T item)
        {
            item.gameObject.SetActive(true);
        }

        public override void Awake()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
