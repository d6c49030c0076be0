/*
 * A picker that lists every floating-bottle text definition for one slot (0, 1 or 2) of the
 * message and returns the chosen one to the caller. FloatingSelectItem shows only the phrase field
 * for that slot and can be highlighted. The panel builds or reuses one item per definition from a
 * prefab and keeps exactly one item highlighted. The select button sends {slot index, chosen
 * definition} through the caller's AlertInfo.OnConfirm and then hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class FloatingSelectItem : IGameHotFixItemInterface
{
        private UILabel _desLabel;
        private GameObject _select;
        /// <summary>
        /// Read by the panel when confirming, so it must be the definition this item last
        /// displayed.
        /// </summary>
        public SnowZoneTextDefinition def;
        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _select = transform.Find("Select").gameObject;
        }
        /// <summary>
        /// Clears the highlight on every Init. The slot index chooses des1, des2 or des3; any other
        /// index leaves the label unchanged.
        /// </summary>
        public void Init(SnowZoneTextDefinition def, int index)
        {
            this.def = def;
            _select.SetActive(false);
            switch (index)
            {
                case 0:
                    _desLabel.text = string.Format(LangDefined.GetText("[714028][c]吾自[4ca108][c]{0}[714028][c]来"), this.def.des1);
                    break;
                case 1:
                    _desLabel.text = string.Format(LangDefined.GetText("[714028][c]增您[4ca108][c]{0}[714028][c]念力"), this.def.des2);
                    break;
                case 2:
                    _desLabel.text = string.Format(LangDefined.GetText("[714028][c]愿萌主今日[4ca108][c]{0}[714028][c]"), this.def.des3);
                    break;
                default:
                    break;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

        public void Select(bool v)
        {
            _select.SetActive(v);
        }
    }

    public class FloatingBottleSelectPanel : IGameHotFixPanelInterface
    {
        private GameObject FloatingSelectItem;
        private GameObject _selectButton;
        private UIScrollView _sv;
        private UIGrid _grid;

        /// <summary>
        /// Supplied by the caller. Its extraData is the slot index stored in _index and echoed back
        /// on confirm.
        /// </summary>
        private AlertInfo _alertInfo;
        private int _index;

        List<FloatingSelectItem> _itemList = new List<FloatingSelectItem>();
        FloatingSelectItem _selectItem;

        private PrefabMount _prefabMount;
        public override void Awake()
        {
            _selectButton = transform.Find("SelectButton").gameObject;
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            FloatingSelectItem = _prefabMount.GetGameObject("FloatingSelectItem");
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-AlertInfo argument leaves _alertInfo null, so no items are built and the
            // select button does nothing.
            _alertInfo = obj as AlertInfo;
            _selectItem = null;
            if (_alertInfo != null)
            {
                // extraData must hold a boxed int; unboxing any other type throws
                // InvalidCastException.
                _index = (int)_alertInfo.extraData;
                var dict = SnowZoneDefined.GetInstance().textDict;
                int i = 0;
                // One item per dictionary entry, in enumeration order. The first item becomes the
                // default selection.
                foreach (var pair in dict)
                {
                    FloatingSelectItem item;
                    if (i < _itemList.Count)
                    {

                        item = _itemList[i];
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A prefab whose HotfixItem has no panel is bound by class name, so panel
                        // casts to FloatingSelectItem. The click handler is attached once, at
                        // creation.
                        var hotfix = NGUITools.AddChild(_grid.gameObject, FloatingSelectItem).GetComponent<HotfixItem>();
                        if (hotfix.panel == null)
                        {
                            hotfix.InitWithHotfixName(typeof(FloatingSelectItem).Name);
                        }
                        item = hotfix.panel as FloatingSelectItem;
                        UIEventListener.Get(item.gameObject).onClick += OnItemClick;
                        _itemList.Add(item);
                    }
                    item.Init(pair.Value, _index);
                    if(_selectItem == null)
                    {
                        _selectItem = item;
                    }
                    i++;
                }
                // Hides items left over from a longer earlier list. For example, five existing
                // items and three definitions hide items 3 and 4.
                for(int j= i;j< _itemList.Count; j++)
                {
                    _itemList[j].gameObject.SetActive(false);
                }
                // Re-lays out the grid and scrolls back to the start after items are shown or
                // hidden.
                _grid.Reposition();
                _sv.ResetPosition();
                if (_selectItem != null)
                {
                    _selectItem.Select(true);
                }
            }
        }

        /// <summary>
        /// Moves the highlight to the clicked item. Clicking the item that is already selected does
        /// nothing.
        /// </summary>
        void OnItemClick(GameObject go)
        {
            var hotfix = go.GetComponent<HotfixItem>();
            if (hotfix != null)
            {
                var item = hotfix.panel as FloatingSelectItem;
                if(item != null && _selectItem != item)
                {
                    if(_selectItem != null)
                    {
                        _selectItem.Select(false);
                    }
                    _selectItem = item;
                    _selectItem.Select(true);
                }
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
            for(int i =0;i<_itemList.Count;i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
            UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
        }

        public override void OnEnable()
        {
            // Removing the handler before adding it keeps each item at one handler, even for items
            // already subscribed when they were created.
            for (int i = 0; i < _itemList.Count; i++)
            {
                var item = _itemList[i];
                UIEventListener.Get(item.gameObject).onClick -= OnItemClick;
                UIEventListener.Get(item.gameObject).onClick += OnItemClick;
            }
            UIEventListener.Get(_selectButton).onClick += OnSelectClick;
        }
        void OnSelectClick(GameObject go)
        {
            if (_selectItem != null && _alertInfo != null)
            {
                // The receiver compares the first element with its own slot index before it
                // applies the definition.
                _alertInfo.OnConfirm(new object[2] { _index, _selectItem.def});
                UIManager.HideModule("FloatingBottleSelectPanel");
            }   
        }

        public override void Start()
        {
        }

        
    }
}
