/*
 * Modal address picker that lists AddressManager's stored addresses as pooled AddressItem rows,
 * lets the user pick one, and reports the chosen id through the OnConfirm of the AlertInfo passed
 * to Init. It hosts a NewAddressPanel child for adding or editing. After a save, AddressManager
 * raises OnAddressSaveBack and the panel updates or adds a single row instead of rebuilding the
 * whole list. In _itemList the first n rows show the first n addresses, and surplus rows are
 * hidden with a null addressInfo so that RefreshItem can reuse them. Handlers for rows, buttons
 * and the save event are attached only while the panel is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Address;


namespace Dalnoro.Module
{
    public class AddressPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Row prefab taken from the PrefabMount; because the field and the type share a name,
        /// nameof(AddressItem) below yields "AddressItem" either way.
        /// </summary>
        private GameObject AddressItem;
        private UIScrollView _sv;
        private UIGrid _grid;
        private PrefabMount _prefabMount;
        private GameObject _addButton;
        /// <summary>
        /// Pool of row instances in grid order; while active, the row at index i shows
        /// addressList[i].
        /// </summary>
        private List<AddressItem> _itemList = new List<AddressItem>();
        private GameObject _okButton;
        /// <summary>
        /// Row currently highlighted; it is written to AddressManager.selectId only on OK, or when
        /// RefreshList falls back to the first row.
        /// </summary>
        private AddressItem _selectItem;
        private NewAddressPanel _newAddress;
        private AlertInfo _alertInfo;
        
        public override void Awake()
        {        
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            AddressItem = _prefabMount.GetGameObject("AddressItem");

            _sv = transform.Find("Sv").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _addButton = transform.Find("AddButton").gameObject;

            // The editor child is driven through a HotfixItem added at runtime and bound by the
            // NewAddressPanel type name, and its panel instance is kept for later Init calls.
            HotfixItem _newAddressHotfixItem = transform.Find("NewAddressPanel").AddComponent<HotfixItem>();
            _newAddressHotfixItem.InitWithHotfixName(nameof(NewAddressPanel));
            _newAddress = _newAddressHotfixItem.panel as NewAddressPanel;

            _okButton = transform.Find("OkButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Only an AlertInfo argument resets the panel; null or any other object leaves the
            // rows and the selection as they were.
            _alertInfo = obj as AlertInfo;
            if (_alertInfo != null)
            {
                // Cleared so that RefreshList chooses the selection again from
                // AddressManager.selectId.
                _selectItem = null;
                _newAddress.gameObject.SetActive(false);
                // The add button hides once the list reaches MaxCount; for example, with MaxCount
                // 5 and 5 stored addresses it is hidden.
                _addButton.SetActive(AddressManager.addressList.Count < AddressManager.MaxCount);
                RefreshList();
            }

        }

        /// <summary>
        /// Reuses pooled rows for each address and creates new rows only past the end of the pool;
        /// rows beyond the list are hidden and their info cleared. The selection follows
        /// AddressManager.selectId, falling back to the first address, which is then also written
        /// to selectId. With 2 addresses and 4 pooled rows, rows 0 and 1 show data and rows 2 and 3
        /// are hidden.
        /// </summary>
        private void RefreshList()
        {
           var list = AddressManager.addressList;
            for (int i = 0; i < list.Count; i++)
            {
                AddressItem _addressItem = null;
                if (i < _itemList.Count)
                {
                    _addressItem = _itemList[i];
                    _addressItem.gameObject.SetActive(true);
                }
                else
                {
                    GameObject _itemGo = NGUITools.AddChild(_grid.gameObject, AddressItem);
                    HotfixItem hotfix = _itemGo.GetComponent<HotfixItem>();
                    // A prefab instance may already carry a panel, so the hotfix class is bound
                    // only when it has none.
                    if (hotfix.panel == null)
                    {
                        hotfix.InitWithHotfixName(nameof(AddressItem));
                    }
                    _addressItem = hotfix.panel as AddressItem;
                    _itemList.Add(_addressItem);
                    _addressItem.onModifyBack = OnModifyBack;
                    // New rows get their click handler here, because OnEnable wires only the rows
                    // that already exist.
                    UIEventListener.Get(_addressItem.gameObject).onClick += OnItemClick;
                }
                _addressItem.Init(list[i]);
                // Every row is unhighlighted first, so at most one row ends up highlighted.
                _addressItem.Select(false);
                if ( AddressManager.selectId == list[i].id)
                {
                    _selectItem = _addressItem;
                }
            }
            for (int i = list.Count; i < _itemList.Count; i++)
            {
                _itemList[i].addressInfo = null;
                _itemList[i].gameObject.SetActive(false);
            }
            // If selectId matches none of the addresses, the first row is selected; an empty list
            // leaves nothing selected.
            if (_selectItem == null && list.Count > 0)
            {
                AddressManager.selectId = list[0].id;
                _selectItem = _itemList[0];
            }
            if (_selectItem != null)
                _selectItem.Select(true);
            // The grid is laid out again after rows were shown or hidden, and then the scroll view
            // returns to its start.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// Called by a row after its modify confirm; the info is looked up again by id, so an
        /// address that has since gone opens no editor.
        /// </summary>
        private void OnModifyBack(uint id)
        {
            var info = AddressManager.addressList.Find(p => p.id == id);
            if (info != null)
            {
                _newAddress.gameObject.SetActive(true);
                _newAddress.Init(info);
            }
        }
        /// <summary>
        /// Clicks arrive on the row's GameObject, so the row is recovered through its HotfixItem
        /// panel; clicking the already selected row changes nothing.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            var hotfix = go.GetComponent<HotfixItem>();
            if (hotfix != null && hotfix.panel is AddressItem)
            {
                var item = hotfix.panel as AddressItem;
                if (item != _selectItem)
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
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].onModifyBack = null;
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
            UIEventListener.Get(_addButton).onClick -= OnAddClick;
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            AddressManager.OnAddressSaveBack -= OnAddressSaveBack;
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].onModifyBack = OnModifyBack;
                // Removing before adding keeps exactly one handler per row, even for a row that
                // RefreshList already wired while the panel was enabled.
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
            UIEventListener.Get(_addButton).onClick += OnAddClick;
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            AddressManager.OnAddressSaveBack += OnAddressSaveBack;
        }

        private void OnOkClick(GameObject go)
        {
            // A hidden row has a null addressInfo, so it counts as no selection and the tip is
            // shown.
            if (_selectItem != null && _selectItem.addressInfo != null)
            {
                AddressManager.selectId = _selectItem.addressInfo.id;
                // Without an OnConfirm the id is still stored, but the panel stays open.
                if (_alertInfo != null && _alertInfo.OnConfirm != null)
                {
                    _alertInfo.OnConfirm(AddressManager.selectId);
                    UIManager.HideModule("AddressPanel");
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("您未选择地址"));
            }
        }

        /// <summary>
        /// Raised after an add or an edit is saved; the add button is checked again because an add
        /// may reach MaxCount.
        /// </summary>
        private void OnAddressSaveBack(uint id)
        {
            var info = AddressManager.addressList.Find(p => p.id == id);
            _addButton.SetActive(AddressManager.addressList.Count < AddressManager.MaxCount);
            if (info != null)
                RefreshItem(info);
        }

        private void OnAddClick(GameObject go)
        {
            if (AddressManager.addressList.Count < AddressManager.MaxCount)
            {
                _newAddress.gameObject.SetActive(true);
                _newAddress.Init(null);
            }
        }

        /// <summary>
        /// Redraws the row whose info has the saved id, using the info that row holds; otherwise
        /// the address goes into the first hidden row, or into a new row when none is free. The
        /// scan stops at the first hidden row, which relies on active rows always coming before
        /// hidden ones, as RefreshList arranges. For rows [A, B, hidden], a newly saved C reuses
        /// index 2 and is not selected.
        /// </summary>
        private void RefreshItem(AddressInfo info)
        {
            int vacateIndex = -1;
            for (int i = 0; i < _itemList.Count; i++)
            {
                var item = _itemList[i];
                if (item.addressInfo == null)
                {
                    vacateIndex = i;
                    break;
                }
                else if (item.addressInfo.id == info.id)
                {
                    item.Init(item.addressInfo);
                    return;
                }
            }

            AddressItem _addressItem = null;
            if (vacateIndex == -1)
            {
                GameObject _itemGo = NGUITools.AddChild(_grid.gameObject, AddressItem);
                HotfixItem hotfix = _itemGo.GetComponent<HotfixItem>();
                if (hotfix.panel == null)
                {
                    hotfix.InitWithHotfixName(nameof(AddressItem));
                }
                _addressItem = hotfix.panel as AddressItem;
                _itemList.Add(_addressItem);
                _addressItem.onModifyBack = OnModifyBack;
                UIEventListener.Get(_addressItem.gameObject).onClick += OnItemClick;
            }
            else
            {
                _addressItem = _itemList[vacateIndex];
                _addressItem.gameObject.SetActive(true);
            }
            _addressItem.Init(info);
            _grid.Reposition();
        }

        public override void Start()
        {
        }
    }
}
