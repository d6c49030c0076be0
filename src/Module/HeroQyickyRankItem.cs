/*
 * One row of the quick-rank list, showing one group of hero slots. On first use, the private Init
 * walks the grid children and collects three things: hero icons (every child except the last two),
 * bar labels (from the second child on) and arrow buttons (from the fourth child on). Refresh
 * places the heroes of each data entry into the matching child's icon and label. A click on an
 * arrow, or on any icon after the first two, opens HeroRankSelectPanel for that entry. A click on
 * the first two icons toggles the row's selection flag.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Effect;
using Dalnoro.App.Guide;
using Dalnoro.App.Item;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class HeroQyickyRankItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Hero icons in child order: icon i belongs to grid child i.
        /// </summary>
        private ListCache<CommonIcon> _list;

        private UIGrid _grid;

        private HeroSelectInfo _info;

        private ToggleButton _btn;

        /// <summary>
        /// Bar labels: label i - 1 belongs to grid child i, so the first child has no label.
        /// </summary>
        private List<UILabel> _labelList;

        /// <summary>
        /// Arrow buttons: button j belongs to grid child j + 3.
        /// </summary>
        private List<GameObject> _listGo;

        public override void Awake()
        {
            _list = new ListCache<CommonIcon>(null);
            _labelList = new List<UILabel>();
            _grid = gameObject.transform.Find("UIGrid").GetComponent<UIGrid>();
            _btn = gameObject.transform.Find("SkipBtn").GetComponent<ToggleButton>();
            _listGo = new List<GameObject>();
        }

        private void Init()
        {
            // Setup runs only while no icon has been collected, so it happens once per row. For
            // example, with 6 children it collects icons for children 0 to 3, labels for 1 to 5
            // and arrows for 3 to 5.
            if (_list.Count == 0)
            {
                Transform iconTran;
                for (int i = 0; i < _grid.transform.childCount; i++)
                {
                    if (i < _grid.transform.childCount - 2)
                    {
                        iconTran = _grid.transform.GetChild(i).Find("CommonIcon");
                        var icon = iconTran.GetComponent<CommonIcon>();
                        if (icon == null)
                        {
                            icon = iconTran.AddComponent<CommonIcon>();
                        }

                        // The handler is removed before it is added, so repeated setup never
                        // attaches it twice.
                        UIEventListener.Get(icon).onClick -= OnIconClick;
                        UIEventListener.Get(icon).onClick += OnIconClick;
                        // Icons and arrows forward drags to the parent scroll view, so dragging on
                        // them still scrolls the list.
                        icon.AddComponent<UIDragScrollView>().scrollView = gameObject.transform.GetComponentInParent<UIScrollView>();
                        icon.isTrigger = true;
                        icon.numLabel = "";
                        _list.Add(icon);
                    }
                    if (i >= 1)
                    {
                        _labelList.Add(_grid.transform.GetChild(i).Find("Bar/Label").GetComponent<UILabel>());
                    }
                    if (i >= 3)
                    {
                        // The arrow is the first grandchild of the child's first child.
                        GameObject arrowBtn = _grid.transform.GetChild(i).GetChild(0).GetChild(0).gameObject;
                        arrowBtn.AddComponent<UIDragScrollView>().scrollView = gameObject.transform.GetComponentInParent<UIScrollView>();
                        UIEventListener.Get(arrowBtn).onClick -= OnIconClick;
                        UIEventListener.Get(arrowBtn).onClick += OnIconClick;
                        _listGo.Add(arrowBtn);
                    }
                }
            }
            
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// The data entry is read from the "info" key of the loop descriptor; if that key is
        /// missing, the previous _info is kept and redrawn.
        /// </summary>
        public override void Init(object obj)
        {
            Init();
            var baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object infoObj;
            if (baseInfo != null && baseInfo.hotfixExtendedDict.TryGetValue("info", out infoObj))
            {
                _info = infoObj as HeroSelectInfo;
            }
            Refresh();
        }

        public override void RefreshUI()
        {
            
        }

        private void Refresh()
        {
            // Every icon is hidden first, and only those whose entry has a hero are shown again.
            _list.SetUnActive();

            for (int i = 0; i < _info.data.Count; i++)
            {
                if (i < _grid.transform.childCount)
                {
                    // Entries are read by the key (uint)i, and only while i is within the number
                    // of grid children.
                    int count = _info.data[(uint)i].heroList.Count;
                    HeroInfo hero = _info.data[(uint)i].heroInfo;
                    if (hero != null)
                    {
                        if (i < _list.Count)
                        {
                            _list[i].gameObject.SetActive(true);
                            _list[i].Init(hero);
                            _list[i].numLabel = hero.level.ToString();
                            // The icon is moved back under its own grid child and centred there.
                            _list[i].transform.parent = _grid.transform.GetChild(i);
                            _list[i].transform.localPosition = Vector3.zero;
                        }
                    }
                    if (i >= 1 && i <= _labelList.Count)
                    {
                        // The bar shows the group's hero count as count/count. For example, 3
                        // heroes show "3/3".
                        _labelList[i - 1].text = count.ToString() + "/" + count.ToString();
                    }
                }
            }
            _btn.selected = _info.isSelect;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_btn).onClick -= OnSelectClick;
            for (int i = 0; i < _list.Count; i++)
            {
                UIEventListener.Get(_list[i]).onClick -= OnIconClick;
            }
            for (int i = 0; i < _listGo.Count; i++)
            {
                UIEventListener.Get(_listGo[i]).onClick -= OnIconClick;
            }
            _list.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_btn).onClick += OnSelectClick;
            for (int i = 0; i < _list.Count; i++)
            {
                // Icons are detached and attached again so that they keep a single click handler,
                // since setup already attached one.
                UIEventListener.Get(_list[i]).onClick -= OnIconClick;
                UIEventListener.Get(_list[i]).onClick += OnIconClick;
            }
            for (int i = 0; i < _listGo.Count; i++)
            {
                UIEventListener.Get(_listGo[i]).onClick += OnIconClick;
            }
        }

        void OnIconClick(GameObject go)
        {
            var icon = go.GetComponent<CommonIcon>();
            int index;
            if (icon == null)
            {
                // Arrows have no CommonIcon, so the click is matched through _listGo. Arrow index
                // j opens entry j + 3, and only if that entry exists.
                index = _listGo.IndexOf(go);
                if (index != -1 && (index + 3) < _info.data.Count)
                {
                    UIManager.ShowModule(HotfixUIModuleName.HeroRankSelectPanel, _info.data[(uint)(index + 3)]);
                }
            }
            else
            {
                index = _list.IndexOf(icon);
                if (index != -1)
                {
                    // The first two icons do not open a selection panel; a click on them acts like
                    // the toggle button.
                    if (index == 0 || index == 1)
                    {
                        OnSelectClick(go);
                    }
                    else
                    {
                        UIManager.ShowModule(HotfixUIModuleName.HeroRankSelectPanel, _info.data[(uint)index]);
                    }   
                }
            }
            
        }

        void OnSelectClick(GameObject go)
        {
            // The flag lives on the shared HeroSelectInfo, so the choice is kept when the row is
            // recycled and redrawn.
            _info.isSelect = !_info.isSelect;
            _btn.selected = _info.isSelect;
        }

        public override void Start()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }
    }
}
