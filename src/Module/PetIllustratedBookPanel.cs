/*
 * Pet illustrated book window: a row of season tabs above a scroll list of group rows. Awake
 * builds one tab per season entry, reusing the tab grid's existing children and cloning the first
 * one for the rest, then sets up the TabBar at index 0. Selecting a tab calls RefreshUI, which
 * fills the list with one PetIllustratedBookItem per cultivate group that passes the season
 * filter. The close button and tab events are bound in OnEnable and unbound in OnDisable.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Utils;
using System.Collections.Generic;
using Dalnoro.App.Util;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Award;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class PetIllustratedBookPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Pool of group rows, reused by position across tab changes.
        /// </summary>
        List<HotfixItem> _list;
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _itemGo;

        private TabBar _bar;
        private GameObject _barItem;
        private UIGrid _tabGrid;
        private GameObject _closeBtn;

        public override void Awake()
        {
            _list = new List<HotfixItem>();
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("UIGrid").GetComponent<UIGrid>();
            _itemGo = transform.GetComponent<PrefabMount>().GetGameObject(typeof(PetIllustratedBookItem).Name);
            _tabGrid = transform.Find("Tab").GetComponent<UIGrid>();
            if (_tabGrid.transform.childCount > 0)
            {
                // The first tab child serves as the template for extra tabs.
                _barItem = _tabGrid.transform.GetChild(0).gameObject;
            }
            NGUITools.SetActiveChildren(_tabGrid.gameObject, false);
            var seasonDic = PetUpgradeDefined.GetInstance().GetSeasonList;
            if (seasonDic != null && seasonDic.Count > 0)
            {
                int index = 0;

                // Tabs follow the dictionary's enumeration order. Each entry's value is the tab
                // label, written on both the selected and the normal sprite.
                foreach (var item in seasonDic)
                {
                    GameObject tabItem;
                    if (index >= _tabGrid.transform.childCount)
                    {
                        tabItem = NGUITools.AddChild(_tabGrid.gameObject, _barItem);
                    }
                    else
                    {
                        tabItem = _tabGrid.transform.GetChild(index).gameObject;
                    }
                    tabItem.SetActive(true);
                    tabItem.transform.Find("SelectSprite/Label").GetComponent<UILabel>().text = item.Value;
                    tabItem.transform.Find("NormalSprite/Label").GetComponent<UILabel>().text = item.Value;
                    index++;
                }
            }
            _bar = _tabGrid.GetComponent<TabBar>();
            if (_bar == null)
            {
                _bar = _tabGrid.transform.AddComponent<TabBar>();
            }
            // The bar starts at index 0, and with forcedSelect set it is told to keep a tab
            // selected.
            _bar.Initialize(0);
            _bar.forcedSelect = true;
            _closeBtn = transform.Find("CloseButton").gameObject;

            maskClickClose = false;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Starts on the first tab each time the panel opens; the list is filled only through
            // OnSelectChanged, which OnEnable subscribes.
            _bar.SelectIndex = 0;
        }

        private void RefreshUI(int index)
        {
            var cultivateGroups = PetUpgradeDefined.GetInstance().GetCultivateList;
            if (cultivateGroups == null || cultivateGroups.Count <= 0)
            {
                return;
            }
            int count = 0;
            NGUITools.SetActiveChildren(_grid.gameObject, false);

            foreach (var item in cultivateGroups)
            {
                var petList = item.Value;
                if (petList != null && petList.Count > 0)
                {
                    // Index 0 shows every group; any other index shows only groups whose first
                    // pet's seasonId equals it, so index 2 keeps groups with seasonId 2. Groups
                    // with a null or empty list are skipped and take no row.
                    if (index != 0 && index != (int)petList[0].seasonId)
                    {
                        continue;
                    }
                    HotfixItem hotFItem = null;
                    // count tracks shown rows only, so filtered-out groups do not leave gaps in
                    // the pool.
                    if (count >= _list.Count)
                    {
                        GameObject goJiangLi = NGUITools.AddChild(_grid.gameObject, _itemGo);
                        hotFItem = goJiangLi.GetComponent<HotfixItem>();
                        if (hotFItem == null)
                        {
                            hotFItem = goJiangLi.AddComponent<HotfixItem>();
                        }
                        hotFItem.InitWithHotfixName(typeof(PetIllustratedBookItem).Name);
                        _list.Add(hotFItem);
                    }
                    else
                    {
                        hotFItem = _list[count];
                    }
                    hotFItem.gameObject.SetActive(true);
                    (hotFItem.panel as PetIllustratedBookItem).Init(petList);
                    count++;
                }
            }
            _grid.Reposition();
            // Returns the scroll view to its start, so a new tab's list is not shown partway
            // scrolled.
            _sv.ResetPosition();
        }

        public override void OnClose(GameObject button = null)
        {

        }
        public override void OnDestory()
        {

        }
        private void OnSelectChanged(int index)
        {
            RefreshUI(index);
        }

        public override void OnDisable()
        {

            UIEventListener.Get(_closeBtn).onClick -= OnCloseClick;
            _bar.OnSelectChanged -= OnSelectChanged;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_closeBtn).onClick += OnCloseClick;
            _bar.OnSelectChanged += OnSelectChanged;
        }

        private void OnCloseClick(GameObject go)
        {
            // Closes the window by hiding its module by class name.
            UIManager.HideModule(typeof(PetIllustratedBookPanel).Name);

        }
        public override void Start()
        {
        }
    }
}
