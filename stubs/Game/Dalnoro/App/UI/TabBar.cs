// Stand-in for the client's TabBar: tabs made from its children; clicking one selects it and tells the listeners.
// Left empty: the TabButton constructor without a target (a tab made bare, its parts set after; nothing to keep).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class TabBar : MonoBehaviour
    {
        public class TabButton
        {
            public GameObject target;
            public GameObject normalTarget;
            public GameObject selectTarget;
            public bool isTween;
            public readonly List<GameObject> selectObjects = new List<GameObject>();

            public TabButton()
            {
            }

            public TabButton(GameObject target)
            {
                this.target = target;
            }

            public void AddSelectObject(GameObject go)
            {
                selectObjects.Add(go);
            }
        }

        public List<TabButton> items;
        public bool forcedSelect;
        public bool allowCancel = true;
        public event Action<int> OnSelectChanged;
        public Func<int, bool> OnSelectChanging;
        private int _selectIndex = -1;
        private bool _hooked;

        public int SelectIndex
        {
            get { return _selectIndex; }
            set { ChangeIndex(value); }
        }

        public GameObject SelectTarget
        {
            get { return _selectIndex >= 0 && items != null && _selectIndex < items.Count ? items[_selectIndex].target : null; }
        }

        public TabButton SelectItem
        {
            get { return GetTabItem(_selectIndex); }
        }

        // The given tabs, in order.
        public void Initialize(IEnumerable<TabButton> tabs, int index = 0)
        {
            items = new List<TabButton>(tabs);
            _hooked = false;
            AddEvent();
            _selectIndex = -1;
            ChangeIndex(index);
        }

        // Tabs are the children whose names start with itemName.
        public void Initialize(string itemName)
        {
            Initialize(0, itemName);
        }

        public void Initialize(int index = 0)
        {
            Initialize(index, null);
        }

        public void Initialize(string itemName, int index)
        {
            Initialize(index, itemName);
        }

        private void Initialize(int index, string itemName)
        {
            items = new List<TabButton>();
            foreach (Transform child in transform)
            {
                if (itemName != null && !child.name.StartsWith(itemName))
                {
                    continue;
                }
                Transform normal = child.Find("Normal");
                Transform select = child.Find("Select");
                items.Add(new TabButton
                {
                    target = child.gameObject,
                    normalTarget = normal != null ? normal.gameObject : null,
                    selectTarget = select != null ? select.gameObject : null,
                });
            }
            _hooked = false;
            AddEvent();
            _selectIndex = -1;
            ChangeIndex(index);
        }

        public void AddEvent()
        {
            if (_hooked || items == null)
            {
                return;
            }
            _hooked = true;
            foreach (TabButton item in items)
            {
                TabButton tab = item;
                UIEventListener.Get(tab.target).onClick += go => OnTabClick(items.IndexOf(tab));
            }
        }

        private void OnTabClick(int index)
        {
            if (index == _selectIndex && !forcedSelect)
            {
                if (allowCancel)
                {
                    ChangeIndex(-1);
                }
                return;
            }
            ChangeIndex(index);
        }

        public void ChangeIndex(int index)
        {
            if (index == _selectIndex && !forcedSelect)
            {
                return;
            }
            if (index >= 0 && OnSelectChanging != null && !OnSelectChanging(index))
            {
                return;
            }
            _selectIndex = index;
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    foreach (GameObject go in items[i].selectObjects)
                    {
                        go.SetActive(i == index);
                    }
                    if (items[i].selectTarget != null)
                    {
                        items[i].selectTarget.SetActive(i == index);
                    }
                    if (items[i].normalTarget != null)
                    {
                        items[i].normalTarget.SetActive(i != index);
                    }
                }
            }
            if (OnSelectChanged != null)
            {
                OnSelectChanged(index);
            }
        }

        public GameObject GetTabTarget(int index)
        {
            TabButton item = GetTabItem(index);
            return item != null ? item.target : null;
        }

        public TabButton GetTabItem(int index)
        {
            return items != null && index >= 0 && index < items.Count ? items[index] : null;
        }

        public int GetTabIndex(TabButton item)
        {
            return items != null ? items.IndexOf(item) : -1;
        }
    }
}
