/*
 * Builds and manages the tab list for an activity container panel. Subclasses supply the
 * activities through GetActivityList and react to clicks through DispatchEvent. Each Init overload
 * refreshes the list, rebuilds the pooled tab grid, attaches click handlers and notification
 * badges, picks the tab to select and simulates a click on it. An empty list shows the "敬请期待" tip
 * instead. Tab objects in _tabList are reused across Init calls.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    class ActivityValentineDayTabGroup : IGameHotFixItemInterface
    {
        private UIScrollView _tabScrollView;
        private UIGrid _tabGrid;
        private CenterType _type;
        private List<ActivityInfo> _list;
        private List<ActivityTabItem> _tabList;
        private PrefabMount _mount;
        private GameObject _itemGo;
        /// <summary>
        /// Set by the ActivityInfo Init overloads and cleared on disable; subclasses can read it
        /// while building their list.
        /// </summary>
        protected ActivityInfo _currentCycleInfo;
        private ActivityInfo _selectInfo;
        private ActivityTabItem _lastTabItem;
        private ActivityTabItem _selectTabItem;
        
        public override void Awake()
        {
            this._tabScrollView = this.gameObject.GetComponent<UIScrollView>();
            this._tabGrid = this.gameObject.transform.Find("TabGrid").GetComponent<UIGrid>();
            this._list = new List<ActivityInfo>();
            this._tabList = new List<ActivityTabItem>();
            this._mount = this.gameObject.GetComponent<PrefabMount>();

            this._itemGo = this._mount.GetGameObject("ActivityTabItem");
        }

        /// <summary>
        /// Selects info if it is one of the listed activities, otherwise the first tab.
        /// </summary>
        public void Init(ActivityInfo info)
        {
            _currentCycleInfo = info;
            this._list = this.GetActivityList();
            if (this._list.Count > 0)
            {
                this.GridOper();
                this.TryAutoSwitchActivity(info);
            }
            else
            {
                UIManager.ShowFloatTips("敬请期待", 1f);
            }
        }
        
        /// <summary>
        /// The first argument is kept as the cycle info; the second chooses the tab.
        /// </summary>
        public void Init(ActivityInfo info,ActivityInfo currentinfo)
        {
            _currentCycleInfo = info;
            this._list = this.GetActivityList();
            if (this._list.Count > 0)
            {
                this.GridOper();
                this.TryAutoSwitchActivity(currentinfo);
            }
            else
            {
                UIManager.ShowFloatTips("敬请期待", 1f);
            }
        }

        /// <summary>
        /// The int is matched as an activity id first, then as a list index: with 3 tabs and no
        /// activity whose id is 1, passing 1 selects the second tab. If neither matches, no
        /// handlers or badges are attached and no tab is selected. This overload leaves
        /// _currentCycleInfo unchanged.
        /// </summary>
        public void Init(int index)
        {
            this._list = this.GetActivityList();
            ActivityInfo info = this._list.Find((p) => { return (int) p.id == index; });
            if (this._list.Count > 0)
            {
                this.GridOper();
                if (info != null)
                {
                    this.TryAutoSwitchActivity(info);
                }
                else if (index < _list.Count && index >= 0)
                {
                    this.TryAutoSwitchActivity(_list[index]);
                }
            }
            else
            {
                UIManager.ShowFloatTips("敬请期待", 1f);
            }
        }
        
        /// <summary>
        /// The base version returns an empty list, so Init only shows the tip.
        /// </summary>
        public virtual List<ActivityInfo> GetActivityList()
        {
            return new List<ActivityInfo>();
        }

        /// <summary>
        /// Comparer that orders activities by ascending id: 1 if a's id is larger, -1 if smaller, 0
        /// if equal.
        /// </summary>
        private static int SrotActivityId(ActivityInfo a, ActivityInfo b)
        {
            if (a.id > b.id)
            {
                return 1;
            }
            else if (a.id < b.id)
            {
                return -1;
            }

            return 0;
        }

        public virtual void DispatchEvent(ActivityTabItem item)
        {
            
        }

        /// <summary>
        /// Handlers and badges are attached to all tabs before the selection, and
        /// ShowSelectActivityInfo then clicks the chosen tab.
        /// </summary>
        private void TryAutoSwitchActivity(ActivityInfo info)
        {
            this.AddItemEvent();
            this.TryNotifyHandlerInfo();
            if (this._list.Count > 0)
            {
                _selectInfo = null;
                if (info != null)
                {
                    for (int i = 0; i < this._list.Count; i++)
                    {
                        // Compares by reference, so an equal but different ActivityInfo instance
                        // is not matched and the first tab is used.
                        if (info == this._list[i])
                        {
                            _selectInfo = this._list[i];
                        }
                    }
                }

                if (_selectInfo == null)
                {
                    _selectInfo = this._list[0];
                }
            }
            this.ShowSelectActivityInfo();
        }

        private void ShowSelectActivityInfo()
        {
            for (int i = 0; i < this._list.Count; i++)
            {
                ActivityTabItem item = this.GetItem(this._list[i]);
                // Relies on GridOper having initialised a tab for each list entry.
                if (item.Info == _selectInfo)
                {
                    this.OnTabClick(item.gameObject);
                    return;
                }
            }
        }

        private void AddItemEvent()
        {
            for (int i = 0; i < this._tabList.Count; i++)
            {
                ActivityTabItem item = this._tabList[i];
                // Removing before adding keeps repeated Init calls from stacking handlers.
                UIEventListener.Get(item).onClick -= this.OnTabClick;
                UIEventListener.Get(item).onClick += this.OnTabClick;
                item.Hide();
            }
        }

        private void OnTabClick(GameObject go)
        {
            // If _lastTabItem is set and ActivityManager.isOperation is false, the click is
            // refused with a wait tip.
            if (_lastTabItem != null && !ActivityManager.isOperation)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请稍后"), 1f);
                return;
            }
            
            var item = go.GetComponent<ActivityTabItem>();
            _selectTabItem = item;
            // Every tab is hidden, and SelectItem then shows only the clicked one.
            for (int i = 0; i < _tabList.Count; i++)
            {
                _tabList[i].Hide();
            }

            SelectItem(_selectTabItem);
        }

        private void SelectItem(ActivityTabItem item)
        {
            _selectTabItem.Show();
            // The subclass decides what the click means; the container panels raise an event that
            // opens the matching page.
            DispatchEvent(item);
        }

        private void TryNotifyHandlerInfo()
        {
            for (int i = 0; i < this._list.Count; i++)
            {
                var item = this.GetItem(this._list[i]);
                // Naming the tab object after the definition id makes each tab identifiable by
                // name.
                string str = item.Info.definition.id.ToString();
                item.name = str;
                int type = ActivityManager.GetNotifyType(item.Info.definition);

                NotifyInfo notify = new NotifyInfo();
                AddNotifyInfoItem(notify, item, type);
            }
        }

        private void AddNotifyInfoItem(NotifyInfo info, ActivityTabItem item, int type)
        {
            info.attachObject = item.gameObject;
            info.offsetX = 67;
            info.offsetY = 17;
            info.type = type;
            item.notifyType = type;
            // The widget key is the notify type followed by the activity id; for example, type 3
            // and id 1205 give "31205".
            UIManager.ShowWidget("NotifyRoundTip", info.type.ToString() + item.Info.id.ToString(),
                new object[] {item.Info.id, info}, "c");
        }

        private ActivityTabItem GetItem(ActivityInfo info)
        {
            for (int i = 0; i < this._tabList.Count; i++)
            {
                // Linear search by reference; returns null when no tab holds this activity.
                if (this._tabList[i].Info == info)
                {
                    return this._tabList[i];
                }
            }

            return null;
        }

        private void GridOper()
        {
            if (!_tabScrollView.gameObject.activeInHierarchy)
            {
                // A hidden scroll view is switched on at alpha 0, so it becomes active while
                // staying invisible.
                _tabScrollView.GetComponent<UIPanel>().alpha = 0;
                _tabScrollView.gameObject.SetActive(true);
            }
            
            // Every pooled tab is deactivated, and the loop reactivates the first _list.Count of
            // them. With 5 pooled tabs and 3 activities, tabs 0 to 2 are reused and tabs 3 and 4
            // stay hidden.
            NGUITools.SetActiveChildren(_tabGrid.gameObject, false);
            int nowCount = 0;
            for (int i = 0; i < _list.Count; i++)
            {
                ActivityTabItem item = null;
                // nowCount always equals i, so a new tab is instantiated only when the list is
                // longer than the pool.
                if (nowCount >= this._tabList.Count)
                {
                    GameObject titleGo = NGUITools.AddChild(this._tabGrid.gameObject, this._itemGo);
                    item = titleGo.GetComponent<ActivityTabItem>();
                    if (item == null)
                    {
                        item = titleGo.AddComponent<ActivityTabItem>();
                    }

                    this._tabList.Add(item);
                }
                else
                {
                    item = this._tabList[i];
                    item.gameObject.SetActive(true);
                }
                
                // The tab's Init is called by name through CallPublicMethod with the activity for
                // this slot.
                item.CallPublicMethod(typeof(ActivityTabItem),"Init",this._list[i]);
                nowCount++;
            }

            // The grid is repositioned and the scroll reset after the set of children changes, so
            // the tabs are laid out from the top.
            this._tabGrid.Reposition();
            this._tabScrollView.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Cleared so a later Init(int) does not keep a cycle info from a previous opening.
            _currentCycleInfo = null;
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
