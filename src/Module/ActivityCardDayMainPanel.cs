/*
 * Shows a vertical list of icon tabs, one for each visible activity that shares the type and
 * subtype of the activity passed to Init, and one detail panel for whichever tab is selected. Init
 * filters and collects the activities. RefreshList sorts them by id and binds them to pooled tabs.
 * RefreshUI then highlights the selected tab and passes its activity to the detail panel. Tabs are
 * created once and reused across Init calls, and their click handlers are detached on disable and
 * reattached on enable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityCardDayMainPanel : IGameHotFixPanelInterface
    {
        private GameObject ActivityCardDayMainTab;
        public ActivityCardDayPanel panel;
        /// <summary>
        /// Pool of tab items in grid order; entries past the current activity count stay in the
        /// list but are deactivated.
        /// </summary>
        private List<ActivityCardDayMainTab> _tabLlist = new List<ActivityCardDayMainTab>();
        private List<ActivityInfo> _list=new List<ActivityInfo>();

        private UIScrollView _sv;
        private UIGrid _grid;
        
        public override void Awake()
        {
            panel = transform.Find("ActivityCardDayPanel").AddComponent<ActivityCardDayPanel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _sv.movement = UIScrollView.Movement.Vertical;
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            PrefabMount mount = GetComponent<PrefabMount>();
            ActivityCardDayMainTab = mount.GetGameObject("ActivityCardDayMainTab");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Cleared first so a repeated Init rebuilds from scratch; a non-ActivityInfo argument
            // leaves the list empty and closes the module.
            _list.Clear();
            if (obj is ActivityInfo)
            {
                var main = obj as ActivityInfo;
                var list = ActivityManager.GetActivityListByTypeAndSubType(main.definition.type, main.definition.subType, true);
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Only activities whose show state is Show become tabs; any other state is
                        // skipped.
                        if (ActivityManager.IsShowActivity(list[i])==ActivityShowState.Show)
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
                // With nothing to show, the module hides itself instead of opening an empty panel.
                UIManager.HideModule("ActivityCardDayMainPanel", true);
            }
        }

        void RefreshList()
        {
            _list.Sort(ActivitySort);
            // Reset so the first tab after sorting, the lowest id, becomes the selection; each
            // tab's Init clears its own highlight, so no earlier selection stays lit.
            _select = null;
            for (int i = 0; i < _list.Count; i++)
            {
                var item = GetItem(i);
                item.Init(_list[i]);
                // Removing before adding keeps a single handler per reused tab, however often
                // RefreshList runs.
                UIEventListener.Get(item.gameObject).onClick -= OnTabClick;
                UIEventListener.Get(item.gameObject).onClick += OnTabClick;
                if (_select == null)
                {
                    _select = item;
                }
            }
            // Example: 2 activities with 4 pooled tabs deactivates tabs 2 and 3.
            for (int i = _list.Count; i < _tabLlist.Count; i++)
            {
                _tabLlist[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
            _sv.ResetPosition();
        }

        ActivityCardDayMainTab GetItem(int index)
        {
            if (index < _tabLlist.Count)
            {
                var item = _tabLlist[index];
                item.gameObject.SetActive(true);
                return item;
            }
            // A new tab is instantiated from the mounted prefab under the grid; its HotfixItem is
            // initialised with the tab type name only if its panel is not set yet, and that panel
            // is then cast to the tab type.
            var hot = NGUITools.AddChild(_grid.gameObject, ActivityCardDayMainTab).GetComponent<HotfixItem>();
            if (hot.panel == null)
            {
                hot.InitWithHotfixName(typeof(ActivityCardDayMainTab).Name);
            }

            var newTab = hot.panel as ActivityCardDayMainTab;
            _tabLlist.Add(newTab);
            return newTab;
        }

        /// <summary>
        /// Ascending order by id for List.Sort: ids 7 and 3 return 1, so 3 is placed first.
        /// </summary>
        public static int ActivitySort(ActivityInfo x, ActivityInfo y)
        {
            if (x.id > y.id)
            {
                return 1;
            }

            if (x.id < y.id)
            {
                return -1;
            }

            return 0;
        }

        void RefreshUI()
        {
            if (_select != null)
            {
                _select.SetSelect(true);
                // The detail panel shows the activity of the highlighted tab.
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
        private ActivityCardDayMainTab _select;

        void OnTabClick(GameObject go)
        {
            var hot = go.GetComponent<HotfixItem>();
            if (hot != null && hot.panel is ActivityCardDayMainTab)
            {
                var item = hot.panel as ActivityCardDayMainTab;
                // Clicking the current tab does nothing; otherwise the old tab is dimmed before
                // the new one is highlighted and shown.
                if (item != _select)
                {
                    if (_select != null)
                    {
                        _select.SetSelect(false);
                    }
                    _select = item;
                    RefreshUI();
                }
            }
        }

        public override void Start()
        {
        }
    }
}
