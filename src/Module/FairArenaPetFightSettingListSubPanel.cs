/*
 * Hosts a horizontal looping scroll list of pets and turns taps into select or deselect requests.
 * Init wraps each PetNewInfo in a HotfixCurrencyLoopBaseInfo under the "info" key, which
 * FairArenaPetFightSettingListItem reads back. A tap goes through SelectItem, which first lets
 * OnItemSelecting veto, then raises OnItemSelected and redraws the one affected row. itemObject
 * must be set before Awake, which configures the view with it, and Init must run before any
 * selection, because SelectItem searches _dataList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class FairArenaPetFightSettingListSubPanel : IGameHotFixItemInterface
    {
        public Action<PetNewInfo> OnItemSelected;
        public Func<PetNewInfo,bool, bool> OnItemSelecting;
        public GameObject itemObject;
        private HotfixCurrencyLoopScrollView _list;
        private bool _isInitList;
        private List<PetNewInfo> _dataList;
        private List<HotfixCurrencyLoopBaseInfo> _showList = new List<HotfixCurrencyLoopBaseInfo>();

        public override void Awake()
        {
            _isInitList = false;
            _list = transform.Find("Scroll View").gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _list.isImmediately = true;
            _list.immediatelyNum = 6;
            // Cells are 110 by 110 and laid out horizontally. Init applies this same configuration
            // once more on its first call.
            _list.ConfigScrollView(itemObject, ArrangeDirection.Horizontal, 110, 110);
        }

        public override void OnEnable()
        {
            // Subscribing on enable and unsubscribing on disable keeps a single click handler
            // attached while the panel is visible.
            _list.OnItemSelectEvent += OnListItemClick;
        }

        public override void OnDisable()
        {
            _list.OnItemSelectEvent -= OnListItemClick;
        }

        void OnListItemClick(GameObject go, bool arg2)
        {
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            var listItem = item.panel as FairArenaPetFightSettingListItem;
            if (listItem != null)
            {
                // Passes the opposite of the pet's current state, so tapping a selected pet asks
                // to deselect it.
                SelectItem(listItem.Info, !listItem.isSelect);
            }
        }

        public void SelectItem(PetNewInfo info,bool value,bool needAlert = true)
        {
            // Pets not in the current data list are ignored. OnItemSelecting receives needAlert so
            // it can decide whether to warn, and with no handler set the selection always
            // proceeds.
            int index = _dataList.IndexOf(info);
            if (index == -1)
            {
                return;
            }
            var item = _list.GetItem(index);

            if (OnItemSelecting !=null && !OnItemSelecting(info, needAlert))
            {
                return;
            }
            DispatchPetSelect(info);
            // When GetItem yields no row, the event has still fired and only the redraw is
            // skipped. Dispatching before the redraw lets the flag show what the OnItemSelected
            // handler changed.
            if (item != null)
            {
                var listItem = item.panel as FairArenaPetFightSettingListItem;
                if (listItem != null)
                {
                    listItem.RefreshUI();
                }
            }
        }

        private void DispatchPetSelect(PetNewInfo item)
        {
            if (this.OnItemSelected != null)
            {
                this.OnItemSelected(item);
            }
        }

        public void Init(List<PetNewInfo> list)
        {
            if (!_isInitList)
            {
                _list.ConfigScrollView(itemObject, ArrangeDirection.Horizontal, 110, 110);
                this._isInitList = true;
            }
            // _showList is reused, so old wrappers are dropped before rebuilding. _dataList keeps
            // the caller's list itself, so SelectItem's IndexOf sees later changes to it. For
            // example, three pets give three wrappers, and pet index 2 maps to _list.GetItem(2).
            _showList.Clear();
            this._dataList = list;
            for (int i = 0; i < list.Count; ++i)
            {
                var item = list[i];
                var data = new HotfixCurrencyLoopBaseInfo();
                data.hotfixExtendedDict = new Dictionary<string, object>();
                data.hotfixExtendedDict["info"] = item;
                this._showList.Add(data);
            }
            _list.Init(_showList);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
