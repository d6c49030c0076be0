/*
 * Shows game notices in two tabs, filtered from HotTextNotifyHandler.textList by type. Selecting a
 * top tab runs RereshUI. It shows the empty group when nothing matches, or the large
 * NotifyShowItem when exactly one entry matches. Otherwise it builds a scrollable list of title
 * buttons, and the selected title fills the small NotifyShowItem. Title buttons are pooled in
 * _subItemList and reused on each refresh. A "today" toggle mirrors PrefsManager.IsTodayNotify.
 */
using System.Collections.Generic;
using Dalnoro.App.Misc;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using System;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class NotifyNewPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// These are compared with each entry's type field. Tab 0 uses type1, and every other index
        /// uses type2.
        /// </summary>
        const string type1 = "notice";
        const string type2 = "preview";

        TabBar _titleBar;
        UIScrollView _titleSubSv;
        UIGrid _titleGrid;
        TabBar _titleSybBar;
        PrefabMount _mount;
        GameObject _subTitleItem;
        List<TextNewNotifyInfo> _texList;
        List<TextNewNotifyInfo> _filterTexList;
        ToggleButton _todayToggle;
        /// <summary>
        /// Pool of title buttons in grid order. It starts with the grid's existing children, and
        /// RefreshItem grows it but never shrinks it.
        /// </summary>
        List<GameObject> _subItemList;
        GameObject _noGroup;
        GameObject _smallGroup;
        GameObject _bigGroup;

        HotfixItem _smallItem;
        HotfixItem _bigItem;
        
        public override void Awake()
        {
            this._titleBar = transform.Find("TitleToggle").gameObject.AddComponent<TabBar>();
            this._titleBar.Initialize();
            this._smallGroup = transform.Find("SmallGroup").gameObject;
            this._bigGroup = transform.Find("BigGroup").gameObject;
            this._noGroup = transform.Find("NoGroup").gameObject;
            this._titleSubSv = _smallGroup.transform.Find("TitleScrollView").GetComponent<UIScrollView>();
            this._titleGrid = _titleSubSv.transform.Find("Grid").GetComponent<UIGrid>();
            this._titleSybBar = _titleGrid.transform.AddComponent<TabBar>();
            this._mount = transform.GetComponent<PrefabMount>();
            this._subTitleItem = _mount.GetGameObject("NotifyTitleItem");
            this._todayToggle = transform.Find("TodayToggle").GetComponent<ToggleButton>();
            _subItemList = new List<GameObject>();
            // Both show items host the same hotfix type, NotifyShowItem. A HotfixItem is added
            // only when the child has none.
            _smallItem = _smallGroup.transform.Find("NotifyShowSmallItem").GetComponent<HotfixItem>();
            if (_smallItem == null)
            {
                _smallItem = _smallGroup.transform.Find("NotifyShowSmallItem").AddComponent<HotfixItem>();
            }
            _smallItem.InitWithHotfixName(typeof(NotifyShowItem).Name);
            _bigItem = _bigGroup.transform.Find("NotifyShowBigItem").GetComponent<HotfixItem>();
            if (_bigItem == null)
            {
                _bigItem = _bigGroup.transform.Find("NotifyShowBigItem").AddComponent<HotfixItem>();
            }
            _bigItem.InitWithHotfixName(typeof(NotifyShowItem).Name);
            // Seeds the pool with the buttons already in the grid, so RefreshItem reuses them
            // before cloning the prefab.
            for (int i = 0; i < _titleGrid.transform.childCount; i++)
            {
                _subItemList.Add(_titleGrid.transform.GetChild(i).gameObject);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            this._texList = HotTextNotifyHandler.textList;
            this._todayToggle.selected = PrefsManager.IsTodayNotify;
            // The panel starts on the first tab, index 0.
            this._titleBar.SelectIndex = 0;
        }

        void OnTodayClick(GameObject go)
        {
            // The toggle is flipped here and the new state is stored, so the preference follows
            // what is shown.
            this._todayToggle.selected = !this._todayToggle.selected;
            PrefsManager.IsTodayNotify = this._todayToggle.selected;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        void RereshUI(int index = 0)
        {
            this._noGroup.SetActive(false);
            this._smallGroup.SetActive(false);
            this._bigGroup.SetActive(false);
            // For example, index 0 keeps "notice" entries, while index 1 or any other value keeps
            // "preview" entries.
            string type = index == 0 ? type1 : type2;
            this._filterTexList = this._texList.FindAll(x => x.type == type);
            // With no match, only NoGroup shows, because all three groups were hidden above.
            if (this._filterTexList == null || this._filterTexList.Count <= 0)
            {
                this._noGroup.SetActive(true);
                return;
            }
            // Exactly one entry skips the title list and goes straight to the big item.
            if(this._filterTexList.Count == 1)
            {
                this._bigGroup.SetActive(true);
                (_bigItem.panel as NotifyShowItem).Init(this._filterTexList[0]);
                return;
            }
            _smallGroup.SetActive(true);
            RefreshItem(this._filterTexList);

        }

        void RefreshItem(List<TextNewNotifyInfo> list)
        {
            // Every pooled button is hidden first, so buttons beyond list.Count stay hidden. For
            // example, with 5 pooled buttons and 3 entries, the last 2 stay off.
            NGUITools.SetActiveChildren(_titleGrid.gameObject, false);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go;
                // A new button is cloned from the NotifyTitleItem prefab only when the list
                // outgrows the pool.
                if (i >= _subItemList.Count)
                {
                    go = NGUITools.AddChild(_titleGrid.gameObject, _subTitleItem);
                    _subItemList.Add(go);
                }
                else {
                    go = _subItemList[i];
                }
                
                go.SetActive(true);
                // Each button gets a UIDragScrollView pointed at the title scroll view, so
                // dragging on a button scrolls the list.
                var drag = go.GetComponent<UIDragScrollView>();
                if (drag == null)
                {
                    drag = go.AddComponent<UIDragScrollView>();
                }
                drag.scrollView = this._titleSubSv;
                go.transform.Find("Label").GetComponent<UILabel>().text = list[i].buttonName;
            }
            _titleGrid.repositionNow = true;
            _titleSubSv.ResetPosition();
            // The sub bar is reinitialised after its children change. The index then passes
            // through -1 before 0. OnSubSelectChanged ignores -1 and fills the small item for 0.
            _titleSybBar.Initialize();
            _titleSybBar.SelectIndex = -1;
            _titleSybBar.SelectIndex = 0;

        }

        public override void OnDestory()
        {

        }

        void OnSubSelectChanged(int index)
        {
            // Negative indexes, such as the -1 set in RefreshItem, are ignored, and so is an empty
            // filtered list.
            if (this._filterTexList == null || this._filterTexList.Count <= 0 || index < 0)
            {
                return;
            }
            // Indexes past the end of the filtered list are also ignored.
            if (index <= this._filterTexList.Count - 1)
            {
                (_smallItem.panel as NotifyShowItem).Init(this._filterTexList[index]);
            }
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this._todayToggle.gameObject).onClick -= OnTodayClick;
            _titleBar.OnSelectChanged -= OnSelectChanged;
            _titleSybBar.OnSelectChanged -= OnSubSelectChanged;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._todayToggle.gameObject).onClick += OnTodayClick;
            _titleBar.OnSelectChanged += OnSelectChanged;
            _titleSybBar.OnSelectChanged += OnSubSelectChanged;
        }

        private void OnSelectChanged(int index)
        {
            RereshUI(index);
        }

        public override void Start()
        {

        }
    }
}
