/*
 * Shows a list of pets in a looping scroll view and passes selection through two callbacks set by
 * the owner. Init wraps each PetNewInfo in a loop info under the key "info" and hands the list to
 * the scroll view. A row click resolves the row's hotfix item and calls SelectItem. SelectItem
 * asks OnItemSelecting for permission, fires OnItemSelected and redraws the visible row; this
 * class keeps no selection state itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Dalnoro.App.UI;
using Dalnoro.Utils;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class TopPetFightSettingListSubPanel : IGameHotFixItemInterface
    {
        public Action<PetNewInfo> OnItemSelected;
        /// <summary>
        /// Receives the pet and the needAlert flag. Returning false stops the selection before
        /// OnItemSelected fires or the row redraws.
        /// </summary>
        public Func<PetNewInfo, bool,bool> OnItemSelecting;
        private HotfixCurrencyLoopScrollView _list;
        public GameObject itemObject;
        private bool _isInitList;
        private List<HotfixCurrencyLoopBaseInfo> _showList = new List<HotfixCurrencyLoopBaseInfo>();
        private List<PetNewInfo> _dataList;

        public override void Awake()
        {
            _isInitList = false;
            _list = transform.Find("Scroll View").gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _list.isImmediately = true;
            _list.immediatelyNum = 6;
            // Configured here and once more on the first Init, which _isInitList tracks for each
            // instance.
            _list.ConfigScrollView(itemObject, ArrangeDirection.TOP_TO_BOTTOM, 110, 110, 0, 1,false);
        }

        public override void OnEnable()
        {
            _list.OnItemSelectEvent += OnListItemClick;
        }

        public override void OnDisable()
        {
            _list.OnItemSelectEvent -= OnListItemClick;
        }

        private void OnListItemClick(GameObject go, bool arg2)
        {
            TopPetFightSettingListItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as TopPetFightSettingListItem;
            if (item != null)
            {
                SelectItem(item.Info, !item.isSelect);
            }
        }

        public void SelectItem(PetNewInfo info, bool value,bool needAlert = true)
        {
            // Pets not in the list from the last Init are ignored. Because the lookup uses
            // IndexOf, a pet listed twice resolves to its first position.
            int index = _dataList.IndexOf(info);
            if (index == -1)
                return;

            // A null row is allowed, and in that case only the callbacks run without a redraw.
            HotfixCurrencyLoopBaseItem gridItem = _list.GetItem(index);
            if (OnItemSelecting != null && !OnItemSelecting(info, needAlert))
                return;
            DispatchPetSelect(info);
            if (gridItem != null)
            {
                TopPetFightSettingListItem item = gridItem.panel as TopPetFightSettingListItem;
                if (item != null)
                {
                    item.RefreshUI();
                }
            }
            
        }

        void DispatchPetSelect(PetNewInfo item)
        {
            if (OnItemSelected != null)
            {
                OnItemSelected(item);
            }
        }


        /// <summary>
        /// Replaces the previous rows and keeps the list reference, so SelectItem's index lookup
        /// matches the rows now shown.
        /// </summary>
        public void Init(List<PetNewInfo> list)
        {

            if (!_isInitList)
            {
                _list.ConfigScrollView(itemObject, ArrangeDirection.TOP_TO_BOTTOM, 110, 110, 0, 1,false);
                _isInitList = true;
            }

            _showList.Clear();
            _dataList = list;
            for (int i = 0; i < list.Count; ++i)
            {
                PetNewInfo info = list[i];
                var UIInfo = new HotfixCurrencyLoopBaseInfo
                {
                    hotfixExtendedDict = new Dictionary<string, object> { { "info", info } }
                };
                _showList.Add(UIInfo);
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
