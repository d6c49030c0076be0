/*
 * Shows a popup with one tab and one SupplyPopupGroup per supply activity that has an open sub id,
 * and keeps it in step with server pushes. Awake stores the grid and prefab in the original
 * panel's private fields and adds the TabBar. Init builds _dataList, then RefreshUI builds groups
 * and labels tabs, and OpenAnim staggers the tab tweens. OnEnable and OnDisable attach and detach
 * the push, close and tab handlers. The static panel field, set by Init and cleared by OnDisable,
 * is the only way these static handlers reach the panel.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using wxb;
using Math = System.Math;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.SupplyPopupPanel))]
    internal class HotSupplyPopupPanel
    {
        /// <summary>
        /// Panel from the latest Init; the push and select handlers do nothing while it is null.
        /// </summary>
        static Module.SupplyPopupPanel panel;

        static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(Module.SupplyPopupPanel source)
        {
            source.CallPrivateMethod(typeof(BasePanel), "BaseAwake");

            UIGrid _grid = source.transform.Find("Scroll/Grid").GetComponent<UIGrid>();
            // _grid, _itemPrefab, _dataList and _groupList live on the original panel and are read
            // back with GetPrivateField by every other method.
            source.SetPrivateField("_grid", _grid);

            PrefabMount pm = source.transform.GetComponent<PrefabMount>();
            UnityEngine.GameObject _itemPrefab = pm.GetGameObject("SupplyPopupGroup");
            source.SetPrivateField("_itemPrefab", _itemPrefab);

            // Added in Awake so it exists when OnEnable, which runs after Awake, subscribes to its
            // OnSelectChanged.
            source.transform.Find("TabBar").AddComponent<TabBar>().Initialize(0);
            var closePanelTr = source.transform.Find("ClosePanel");
            if (closePanelTr != null)
            {
                UIPanel cp = closePanelTr.GetComponent<UIPanel>();
                // The close layer sorts addOrder above the parent panel: a parent sortingOrder of
                // 10 gives 12. Without a parent UIPanel only addOrder is set.
                cp.addOrder = 2;
                UIPanel componentInParent = source.GetComponentInParent<UIPanel>();
                if (componentInParent != null)
                {
                    cp.sortingOrder = componentInParent.sortingOrder + cp.addOrder;
                }
            }
        }

        [ReplaceFunction]
        static void Init(Module.SupplyPopupPanel source, object obj, bool isResume)
        {
            panel = source;

            // Each activity adds at most one entry, from its first open sub id. E.g. open id lists
            // [5,7], [] and [9] give two entries, for 5 and 9.
            List<ActivitySupplyDataItem> _dataList = new List<ActivitySupplyDataItem>();
            var activitySupplyData = ActivityManager.activitySupplyHandler.dataList;
            for (int i = 0; i < activitySupplyData.Count; i++)
            {
                var openIds = activitySupplyData[i].GetOpenSubIds();
                if (openIds.Count > 0)
                {
                    _dataList.Add(activitySupplyData[i].GetDataItem(openIds[0]));
                }
                
                //清除new标识
                activitySupplyData[i].newOpend.Clear();
            }

            source.SetPrivateField("_dataList", _dataList);

            // RefreshUI fills groups and tabs first, so the grid lays out and the tweens play on
            // the final set of tabs.
            RefreshUI(source);
            TabGridRePosition(source);
            OpenAnim(source);
        }

        [ReplaceFunction]
        static void OnEnable(Module.SupplyPopupPanel source)
        {
            // Each enable adds these handlers once, so OnDisable must remove the same ones or they
            // would run several times per push or click.
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;

            var _tabBar = source.transform.Find("TabBar").GetComponent<TabBar>();

            // The close button sits under ClosePanel when that layer exists, otherwise directly
            // under the panel; OnDisable repeats this lookup to detach from the same object.
            var closeTr = source.transform.Find("ClosePanel/CloseButton");
            if (closeTr != null)
            {
                UIEventListener.Get(closeTr.gameObject).onClick += OnClickCloseBtn;
            }
            else
            {
                UIEventListener.Get(source.transform.Find("CloseButton").gameObject).onClick += OnClickCloseBtn;
            }

            _tabBar.OnSelectChanged += Select;
        }

        [ReplaceFunction]
        static void OnDisable(Module.SupplyPopupPanel source)
        {
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;

            var _tabBar = source.transform.Find("TabBar").GetComponent<TabBar>();
            _tabBar.OnSelectChanged -= Select;

            var closeTr = source.transform.Find("ClosePanel/CloseButton");
            if (closeTr != null)
            {
                UIEventListener.Get(closeTr.gameObject).onClick -= OnClickCloseBtn;
            }
            else
            {
                UIEventListener.Get(source.transform.Find("CloseButton").gameObject).onClick -= OnClickCloseBtn;
            }
            // Clearing to -1 makes a later assignment of 0 differ from the current value.
            _tabBar.SelectIndex = -1;
            panel = null;
        }

        /// <summary>
        /// Syncs one pushed activity id with the open panel: a listed activity with no open sub ids
        /// is removed, a listed one still open is re-initialized in place, and an unlisted one with
        /// an open sub id is appended. flag is not read.
        /// </summary>
        static void OnServicePushActivityChange(uint id, bool flag)
        {
            if (panel != null)
            {
                var data = ActivityManager.activitySupplyHandler.GetData(id);
                if (data == null)
                {
                    return;
                }
                List<ActivitySupplyDataItem> _dataList = panel.GetPrivateField("_dataList") as List<ActivitySupplyDataItem>;

                ActivitySupplyDataItem dataItem = null;
                int dataIndex = -1;
                // Matches on def.id and takes the first match; dataIndex stays -1 when the id is
                // not listed.
                for (int i = 0; i < _dataList.Count; i++)
                {
                    if (id == _dataList[i].def.id)
                    {
                        dataItem = _dataList[i];
                        dataIndex = i;
                        break;
                    }
                }

                if (dataItem != null)
                {
                    if (data.GetOpenSubIds().Count <= 0)
                    {
                        RemoveItem(dataIndex);
                        return;
                    }
                    else
                    {
                        // Re-initializes with the stored data item; it does not move to another
                        // open sub id.
                        UpdateItem(dataIndex);
                    }
                }
                else
                {
                    // Like Init, this adds one tab for the first open sub id, at the end of the
                    // list.
                    var openIds = data.GetOpenSubIds();
                    if (openIds.Count > 0)
                    {
                        AddNewItem(data.GetDataItem(openIds[0]), _dataList.Count);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the view from _dataList: reuses groups by index, instantiates the prefab for
        /// extra entries, hides surplus groups, then labels one tab per entry. E.g. 2 entries, 3
        /// groups and 4 tabs leave groups 0–1 shown, group 2 hidden, tabs 0–1 labeled and tabs 2–3
        /// hidden. An empty list hides the module before any group is touched.
        /// </summary>
        static void RefreshUI(Module.SupplyPopupPanel source)
        {
            List<ActivitySupplyDataItem> _dataList = source.GetPrivateField("_dataList") as List<ActivitySupplyDataItem>;
            if (_dataList.Count == 0)
            {
                UIManager.HideModule(typeof(Module.SupplyPopupPanel).Name, true);
                return;
            }
            List<Module.SupplyPopupGroup> _groupList = source.GetPrivateField("_groupList") as List<Module.SupplyPopupGroup>;
            UIGrid _grid = source.GetPrivateField("_grid") as UIGrid;
            UnityEngine.GameObject _itemPrefab = source.GetPrivateField("_itemPrefab") as UnityEngine.GameObject;

            for (int i = 0; i < _dataList.Count; i++)
            {
                Module.SupplyPopupGroup group = null;
                if (i < _groupList.Count)
                {
                    _groupList[i].gameObject.SetActive(true);
                    group = _groupList[i];
                }
                else
                {
                    UnityEngine.GameObject go = NGUITools.AddChild(_grid.gameObject, _itemPrefab);
                    group = go.GetComponent<Module.SupplyPopupGroup>();
                    _groupList.Add(group);
                }
                group.Init(_dataList[i]);
            }
            for (int i = _dataList.Count; i < _groupList.Count; i++)
            {
                _groupList[i].gameObject.SetActive(false);
            }
            source.SetPrivateField("_groupList", _groupList);
            source.SetPrivateField("_isTweening", false);

            var _tabBar = source.transform.Find("TabBar").GetComponent<TabBar>();
            _tabBar.Initialize(0);
            for (int i = 0; i < _tabBar.items.Count; i++)
            {
                _tabBar.items[i].isTween = false;

                if (i < _dataList.Count)
                {
                    _tabBar.GetTabTarget(i).SetActive(true);
                    _tabBar.GetTabTarget(i).transform.Find("Label").GetComponent<UILabel>().text = _dataList[i].def.name;
                }
                else
                {
                    _tabBar.GetTabTarget(i).SetActive(false);
                }
            }

            // Going through -1 reapplies tab 0 even when it was already selected.
            _tabBar.SelectIndex = -1;
            _tabBar.SelectIndex = 0;
        }

        /// <summary>
        /// Appends item to _dataList and readies its group at insertIndex, reusing one or
        /// instantiating the prefab. The group is initialized from _dataList[insertIndex], so
        /// insertIndex must equal the list length before the add, as the caller passes. The group
        /// stays hidden until its tab is selected.
        /// </summary>
        static void AddNewItem(ActivitySupplyDataItem item, int insertIndex)
        {
            var _tabBar = panel.transform.Find("TabBar").GetComponent<TabBar>();

            // The tab is only set when insertIndex is below the TabBar item count.
            if (insertIndex < _tabBar.items.Count)
            {
                _tabBar.GetTabItem(insertIndex).target.SetActive(true);
                _tabBar.GetTabTarget(insertIndex).transform.Find("Label").GetComponent<UILabel>().text = item.def.name;
            }

            List<ActivitySupplyDataItem> _dataList = panel.GetPrivateField("_dataList") as List<ActivitySupplyDataItem>;
            List<Module.SupplyPopupGroup> _groupList = panel.GetPrivateField("_groupList") as List<Module.SupplyPopupGroup>;

            _dataList.Add(item);

            Module.SupplyPopupGroup group = null;
            // With 3 groups and insertIndex 3, 3 < 4 creates a new group; with insertIndex 2,
            // group 2 is reused.
            if (_groupList.Count < insertIndex + 1)
            {
                UIGrid _grid = panel.GetPrivateField("_grid") as UIGrid;
                UnityEngine.GameObject _itemPrefab = panel.GetPrivateField("_itemPrefab") as UnityEngine.GameObject;

                UnityEngine.GameObject go = NGUITools.AddChild(_grid.gameObject, _itemPrefab);
                group = go.GetComponent<Module.SupplyPopupGroup>();
                _groupList.Add(group);
            }
            else
            {
                group = _groupList[insertIndex];
            }
            group.Init(_dataList[insertIndex]);
            group.gameObject.SetActive(false);

            TabGridRePosition(panel);
        }

        /// <summary>
        /// Removes the data entry at index, or hides the module when none remain; _groupList keeps
        /// its length and only that group is hidden. Tabs are relabeled, and the selection moves:
        /// removing the selected tab selects 0, and removing an earlier tab shifts it down. E.g.
        /// selected 3, remove 1, and the selection becomes 2.
        /// </summary>
        static void RemoveItem(int index)
        {
            List<Module.SupplyPopupGroup> _groupList = panel.GetPrivateField("_groupList") as List<Module.SupplyPopupGroup>;
            List<ActivitySupplyDataItem> _dataList = panel.GetPrivateField("_dataList") as List<ActivitySupplyDataItem>;

            _dataList.RemoveAt(index);
            if (_dataList.Count <= 0)
            {
                UIManager.HideModule(typeof(Module.SupplyPopupPanel).Name, true);
            }
            else
            {
                _groupList[index].gameObject.SetActive(false);
                
                var _tabBar = panel.transform.Find("TabBar").GetComponent<TabBar>();

                int currentIndex = _tabBar.SelectIndex;

                RefreshTabItem(_tabBar, _dataList);

                if (index == currentIndex)
                {
                    // Removing tab 0 while it is selected leaves the value at 0, so it is cleared
                    // first.
                    if(currentIndex == 0)
                    {
                        _tabBar.SelectIndex = -1;
                    }
                    _tabBar.SelectIndex = 0;
                }
                else if (index < currentIndex)
                {
                    _tabBar.SelectIndex = currentIndex - 1;
                }
            }
            TabGridRePosition(panel);
        }

        /// <summary>
        /// Tab i shows entry i's def.name and tabs past the list are hidden; unlike RefreshUI, this
        /// neither resets the bar nor touches tween flags.
        /// </summary>
        static void RefreshTabItem(TabBar tabBar, List<ActivitySupplyDataItem> _dataList)
        {
            for (int i = 0; i < tabBar.items.Count; i++)
            {
                if (i < _dataList.Count)
                {
                    tabBar.GetTabTarget(i).SetActive(true);
                    tabBar.GetTabTarget(i).transform.Find("Label").GetComponent<UILabel>().text = _dataList[i].def.name;
                }
                else
                {
                    tabBar.GetTabTarget(i).SetActive(false);
                }
            }
        }

        static void UpdateItem(int index)
        {
            List<Module.SupplyPopupGroup> _groupList = panel.GetPrivateField("_groupList") as List<Module.SupplyPopupGroup>;
            List<ActivitySupplyDataItem> _dataList = panel.GetPrivateField("_dataList") as List<ActivitySupplyDataItem>;
            _groupList[index].Init(_dataList[index]);
        }

        /// <summary>
        /// Shows and re-initializes only the group at the selected index, pairing group i with
        /// entry i. Any other index, such as -1, hides all groups.
        /// </summary>
        static void Select(int index)
        {
            if (panel != null)
            {
                List<Module.SupplyPopupGroup> _groupList = panel.GetPrivateField("_groupList") as List<Module.SupplyPopupGroup>;
                List<ActivitySupplyDataItem> _dataList = panel.GetPrivateField("_dataList") as List<ActivitySupplyDataItem>;
                for (int i = 0; i < _groupList.Count; i++)
                {
                    if (index == i)
                    {
                        _groupList[i].gameObject.SetActive(true);
                        _groupList[i].Init(_dataList[i]);
                    }
                    else
                    {
                        _groupList[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        static void OnClickCloseBtn(UnityEngine.GameObject go)
        {
            UIManager.HideModule(typeof(Module.SupplyPopupPanel).Name, true);
        }

        /// <summary>
        /// Replays each tab's tweener with staggered delays starting at 0.1 s and growing by 0.05 s
        /// per tweened tab, so three tabs start at 0.1, 0.15 and 0.2. Only min(entries, tabs) tabs
        /// are visited, and tabs without a UITweener do not advance the delay.
        /// </summary>
        static void OpenAnim(Module.SupplyPopupPanel source)
        {
            List<ActivitySupplyDataItem> _dataList = source.GetPrivateField("_dataList") as List<ActivitySupplyDataItem>;

            var _tabBar = source.transform.Find("TabBar").GetComponent<TabBar>();
            float delay = 0.1f;
            int loopNum = Math.Min(_dataList.Count, _tabBar.items.Count);
            for (int i = 0; i < loopNum; i++)
            {
                UITweener tween = _tabBar.items[i].target.GetComponent<UITweener>();
                if (tween != null)
                {
                    tween.delay = delay;
                    tween.ResetToBeginning();
                    tween.PlayForward();
                    delay += 0.05f;
                }
            }
        }

        /// <summary>
        /// Turns the UIGrid on, sets repositionNow and turns it off again, so the grid stays
        /// disabled between calls. A missing panel, TabBar child or UIGrid makes this a no-op.
        /// </summary>
        static void TabGridRePosition(Module.SupplyPopupPanel source)
        {
            if (source == null)
            {
                return;
            }

            var tabGrid = source.transform.Find("TabBar");
            if (tabGrid != null)
            {
                var tabGridCmp = tabGrid.GetComponent<UIGrid>();
                if (tabGridCmp != null)
                {
                    tabGridCmp.enabled = true;
                    tabGridCmp.repositionNow = true;
                    tabGridCmp.enabled = false;
                }
            }
        }
    }
}
