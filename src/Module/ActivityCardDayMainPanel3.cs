/*
 * Lists every visible activity that shares the given activity's type and subtype as a column of
 * tabs, and shows the selected tab's activity in an embedded detail panel. Init filters and
 * gathers the activities, RefreshList sorts them by id and binds one tab per activity, and
 * RefreshUI loads the selected tab's activity into the panel. Tab objects are created once and
 * then reused by index, and surplus tabs are hidden. Click handlers are attached during
 * RefreshList and OnEnable and removed in OnDisable. Clicking a tab moves the highlight and
 * reloads the panel. If no activity qualifies, the whole module is hidden.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCardDayMainPanel3 : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        #region variy
        /// <summary>
        /// Tabs are reused across refreshes, and only the first _list.Count of them are active at a
        /// time.
        /// </summary>
        private List<ActivityCardDayMainTab> _tabLlist = new List<ActivityCardDayMainTab>();
        /// <summary>
        /// Tab i always displays _list[i] after RefreshList has run.
        /// </summary>
        private List<ActivityInfo> _list = new List<ActivityInfo>();

        public HotfixActivityUsualPanel panel;
        private UIScrollView _sv;
        private UIGrid _grid;
        /// <summary>
        /// This is the highlighted tab, and its activityInfo is what the detail panel shows.
        /// </summary>
        private ActivityCardDayMainTab _select;
        private GameObject ActivityCardDayMainTab;
        #endregion

        public override void Awake()
        {
            // The detail panel component is attached at runtime to the child object, so Init can
            // feed it activities later.
            panel = transform.Find("ActivityCardDayPanel3").AddComponent<HotfixActivityUsualPanel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            PrefabMount prefabMount = transform.GetComponent<PrefabMount>();
            // This is the template that GetItem clones when more tabs are needed than already
            // exist.
            ActivityCardDayMainTab = prefabMount.GetGameObject("ActivityCardDayMainTab");
        }

        public override void Init(object obj = null,bool isResume=false)
        {
            // The list is cleared first so a repeated Init does not accumulate entries. An obj
            // that is not an ActivityInfo, null included, leaves the list empty and closes the
            // module.
            _list.Clear();
            if (obj is ActivityInfo)
            {
                ActivityInfo activityInfo = obj as ActivityInfo;
                List<ActivityInfo> list = ActivityManager.GetActivityListByTypeAndSubType(activityInfo.definition.type, activityInfo.definition.subType);
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (ActivityManager.IsShowActivity(list[i]) == Enums.ActivityShowState.Show)
                        {
                            _list.Add(list[i]);
                        }
                    }
                }
            }

            if (_list.Count > 0)
            {
                RefreshList();
                RefreshUI();
            }
            else
            {
                // With nothing to show, the module is closed instead of showing empty tabs.
                UIManager.HideModule("ActivityCardDayMainPanel");
            }
        }

        private void RefreshList()
        {
            _list.Sort(ActivitySort);
            // After sorting, the first tab holds the lowest id, so that tab becomes the default
            // selection.
            _select = null;

            for (int i = 0; i < _list.Count; i++)
            {
                ActivityCardDayMainTab tab = GetItem(i);
                tab.Init(_list[i]);
                // Removing the handler before adding it keeps exactly one handler on a reused tab,
                // which may still be subscribed from an earlier refresh.
                UIEventListener.Get(tab.gameObject).onClick -= OnTabClick;
                UIEventListener.Get(tab.gameObject).onClick += OnTabClick;
                if (_select == null)
                {
                    _select = tab;
                }
            }

            // If an earlier list had 5 activities and this one has 3, tabs 3 and 4 are hidden but
            // kept for reuse.
            for (int i = _list.Count; i < _tabLlist.Count; i++)
            {
                _tabLlist[i].gameObject.SetActive(false);
            }

            // The grid is relaid out after tabs were shown or hidden, and the scroll view goes
            // back to its start.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// 获取条目
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private ActivityCardDayMainTab GetItem(int index)
        {
            // Tabs are reused by index; surplus tabs from a longer earlier list are hidden in RefreshList.
            if (index < _tabLlist.Count)
            {
                var item = _tabLlist[index];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                // The tab prefab is cloned under the grid. Its hotfix logic object is reached
                // through the HotfixItem component.
                HotfixItem chartItem = NGUITools.AddChild(_grid.gameObject, ActivityCardDayMainTab).GetComponent<HotfixItem>();
                if (chartItem.panel == null)
                {
                    // The logic object is created by hotfix type name only when the clone does not
                    // already carry one.
                    chartItem.InitWithHotfixName(typeof(ActivityCardDayMainTab).Name);
                }
                ActivityCardDayMainTab item = chartItem.panel as ActivityCardDayMainTab;
                _tabLlist.Add(item);
                return item;
            }
        }

        public static int ActivitySort(ActivityInfo x, ActivityInfo y)
        {
            // This sorts ascending by id: for ids 7 and 3 it returns 1, so 3 comes first.
            if (x.id > y.id)
            {
                return 1;
            }
            else if (x.id < y.id)
            {
                return -1;
            }
            return 0;
        }

        private void RefreshUI()
        {
            if (_select != null)
            {
                _select.SetSelect(true);
                panel.Init(_select.activityInfo);
            }
        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            for (int i = 0; i < _tabLlist.Count; i++)
            {
                UIEventListener.Get(_tabLlist[i].gameObject).onClick -= OnTabClick;
            }
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _tabLlist.Count; i++)
            {
                UIEventListener.Get(_tabLlist[i].gameObject).onClick -= OnTabClick;
                UIEventListener.Get(_tabLlist[i].gameObject).onClick += OnTabClick;
            }
        }

        private void OnTabClick(GameObject go)
        {
            HotfixItem hotFixCell = go.GetComponent<HotfixItem>();
            // Clicks on objects that are not tabs are ignored.
            if (hotFixCell != null && hotFixCell.panel is ActivityCardDayMainTab)
            {
                ActivityCardDayMainTab tab = hotFixCell.panel as ActivityCardDayMainTab;
                // Clicking the tab that is already selected does nothing, which avoids reloading
                // the panel.
                if (tab != _select)
                {
                    if(_select!=null)
                    {
                        _select.SetSelect(false);
                    }
                    _select = tab;
                    RefreshUI();
                }
            }
        }

        public override void Start()
        {
        }
    }
}
