// Stand-in for the client's HotfixCurrencyLoopScrollView: a scroll view that makes one hot-fix cell per data entry from a prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class HotfixCurrencyLoopScrollView : MonoBehaviour
    {
        public GameObject itemPrefab;
        public bool isImmediately;
        public int immediatelyNum;
        public List<HotfixCurrencyLoopBaseInfo> datasList = new List<HotfixCurrencyLoopBaseInfo>();
        public List<List<HotfixCurrencyLoopBaseItem>> itemsList = new List<List<HotfixCurrencyLoopBaseItem>>();
        public event Action<GameObject, bool> OnItemSelectEvent;
        public event Action OnAppInitCompleteHandler;
        public float subTweenDelay;
        public int outDataIndex = -1;

        private ArrangeDirection _direction;
        private float _cellWidth = 100f;
        private float _cellHeight = 100f;
        private float _spacing;
        private int _constraintCount = 1;
        private HotfixCurrencyLoopBaseItem _selected;

        public float cellWidth
        {
            get { return _cellWidth; }
        }

        public HotfixCurrencyLoopBaseInfo selectInfo
        {
            get { return _selected != null ? _selected.Info : null; }
        }

        public UIScrollView scrollView
        {
            get
            {
                UIScrollView sv = GetComponent<UIScrollView>();
                return sv != null ? sv : GetComponentInChildren<UIScrollView>();
            }
        }

        // Callers name some settings differently: width/height for the cell size, gap for the
        // spacing, maxPerLine/maxNum for the cells on one line; a named one overrides its default.
        public void ConfigScrollView(GameObject prefab, ArrangeDirection direction, float cellWidth = 100f, float cellHeight = 100f, float spacing = 0f, int constraintCount = 1, bool initialCenter = false,
            bool autoSiblingIndex = false, int maxPerLine = 0, bool isNoLayout = false, int indexSpace = 0, int count = 0, float gap = 0f, float startGap = 0f, float width = 0f, float height = 0f, int maxNum = 0)
        {
            itemPrefab = prefab;
            _direction = direction;
            _cellWidth = width > 0f ? width : cellWidth;
            _cellHeight = height > 0f ? height : cellHeight;
            _spacing = gap > 0f ? gap : spacing;
            if (maxPerLine > 0)
            {
                constraintCount = maxPerLine;
            }
            else if (maxNum > 0)
            {
                constraintCount = maxNum;
            }
            _constraintCount = constraintCount < 1 ? 1 : constraintCount;
            if (prefab != null)
            {
                prefab.SetActive(false);
            }
        }

        private bool horizontal
        {
            get
            {
                string name = _direction.ToString().ToUpperInvariant();
                return name.Contains("HORIZONTAL") || name.Contains("LEFT") || name.Contains("RIGHT") || name.Contains("ROW");
            }
        }

        // With no list, the current data is shown again.
        public void Init(List<HotfixCurrencyLoopBaseInfo> list = null, int selectIndex = -1, bool keepPosition = false, bool showMax = true)
        {
            if (list == null)
            {
                list = datasList;
            }
            foreach (List<HotfixCurrencyLoopBaseItem> line in itemsList)
            {
                foreach (HotfixCurrencyLoopBaseItem old in line)
                {
                    if (old != null)
                    {
                        Destroy(old.gameObject);
                    }
                }
            }
            itemsList.Clear();
            _selected = null;
            outDataIndex = -1;
            datasList = list ?? new List<HotfixCurrencyLoopBaseInfo>();
            Transform parent = scrollView != null ? scrollView.transform : transform;
            for (int i = 0; i < datasList.Count && itemPrefab != null; i++)
            {
                GameObject go = Instantiate(itemPrefab, parent);
                go.name = i.ToString();
                int line = i / _constraintCount;
                go.transform.localPosition = CellPosition(i);
                go.SetActive(true);
                HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
                if (item == null)
                {
                    continue;
                }
                if (line == itemsList.Count)
                {
                    itemsList.Add(new List<HotfixCurrencyLoopBaseItem>());
                }
                itemsList[line].Add(item);
                item.Init(datasList[i], i);
                UIEventListener.Get(go).onClick += Select;
            }
            if (selectIndex >= 0 && selectIndex < datasList.Count)
            {
                Select(FindItem(selectIndex));
            }
            if (!keepPosition)
            {
                ResetPosition();
            }
            if (OnAppInitCompleteHandler != null)
            {
                OnAppInitCompleteHandler();
            }
        }

        private Vector3 CellPosition(int index)
        {
            int line = index / _constraintCount;
            int cell = index % _constraintCount;
            return horizontal
                ? new Vector3(line * (_cellWidth + _spacing), -cell * _cellHeight, 0f)
                : new Vector3(cell * _cellWidth, -line * (_cellHeight + _spacing), 0f);
        }

        // Every cell is made in Init, so the check of the cells in view only puts each at its data's place.
        private void Validate()
        {
            foreach (List<HotfixCurrencyLoopBaseItem> line in itemsList)
            {
                foreach (HotfixCurrencyLoopBaseItem item in line)
                {
                    item.transform.localPosition = CellPosition(item.dataIndex);
                }
            }
        }

        private GameObject FindItem(int index)
        {
            foreach (List<HotfixCurrencyLoopBaseItem> line in itemsList)
            {
                foreach (HotfixCurrencyLoopBaseItem item in line)
                {
                    if (item.dataIndex == index)
                    {
                        return item.gameObject;
                    }
                }
            }
            return null;
        }

        private void Select(GameObject go)
        {
            HotfixCurrencyLoopBaseItem item = go != null ? go.GetComponent<HotfixCurrencyLoopBaseItem>() : null;
            if (item == null)
            {
                return;
            }
            if (_selected != null && _selected != item)
            {
                if (_selected.panel != null)
                {
                    _selected.panel.OnItemSelected(false);
                }
                if (OnItemSelectEvent != null)
                {
                    OnItemSelectEvent(_selected.gameObject, false);
                }
            }
            _selected = item;
            outDataIndex = item.dataIndex;
            foreach (List<HotfixCurrencyLoopBaseItem> line in itemsList)
            {
                foreach (HotfixCurrencyLoopBaseItem other in line)
                {
                    other.isSelect = other == item;
                }
            }
            if (item.panel != null)
            {
                item.panel.OnItemSelected(true);
            }
            if (OnItemSelectEvent != null)
            {
                OnItemSelectEvent(go, true);
            }
        }

        public void SelectIndex(int index)
        {
            Select(FindItem(index));
        }

        // The cell showing the given data (or the data whose uid is the given key).
        public HotfixCurrencyLoopBaseItem GetItem(object key)
        {
            foreach (List<HotfixCurrencyLoopBaseItem> line in itemsList)
            {
                foreach (HotfixCurrencyLoopBaseItem item in line)
                {
                    if (item.Info != null && (ReferenceEquals(item.Info, key) || (key is IConvertible && !(key is string) && item.Info.uid == Convert.ToInt64(key))))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public void UpdateSingleItem(HotfixCurrencyLoopBaseInfo info)
        {
            HotfixCurrencyLoopBaseItem item = GetItem(info);
            if (item != null)
            {
                item.Init(info, item.dataIndex);
            }
        }

        public void UpdateAllItem()
        {
            foreach (List<HotfixCurrencyLoopBaseItem> line in itemsList)
            {
                foreach (HotfixCurrencyLoopBaseItem item in line)
                {
                    if (item.panel != null)
                    {
                        item.panel.RefreshUI();
                    }
                }
            }
        }

        public void UpdateAllItemInfo()
        {
            foreach (List<HotfixCurrencyLoopBaseItem> line in itemsList)
            {
                foreach (HotfixCurrencyLoopBaseItem item in line)
                {
                    item.Init(item.Info, item.dataIndex);
                }
            }
        }

        // Shows another list and keeps the scroll position.
        public void ChangeListNoInit(List<HotfixCurrencyLoopBaseInfo> list, object arg = null)
        {
            Init(list, outDataIndex, true);
        }

        public void RemoveInfo(HotfixCurrencyLoopBaseInfo info)
        {
            datasList.Remove(info);
            Init(datasList, -1, false);
        }

        public void RemoveIntoNoInit(HotfixCurrencyLoopBaseInfo info)
        {
            datasList.Remove(info);
            Init(datasList, -1, true);
        }

        public List<HotfixCurrencyLoopBaseItem> GetFirstItemList()
        {
            return itemsList.Count > 0 ? itemsList[0] : null;
        }

        public void ResetPosition()
        {
            UIScrollView sv = scrollView;
            if (sv != null)
            {
                sv.ResetPosition();
            }
        }
    }
}
