/*
 * Horizontal looping list of pets for the gear fight setting. Init wraps each PetNewInfo in a
 * HotfixCurrencyLoopBaseInfo under the "info" key and hands them to the loop scroll view. Clicking
 * a cell calls SelectItem, which lets OnItemSelecting veto the change, then raises OnItemSelected
 * and redraws that one cell. The panel keeps no selection state of its own; it only redraws the
 * cell after the callbacks run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearPetFightSettingListPanel : IGameHotFixItemInterface
    {
        public Action<PetNewInfo> OnItemSelected;//宝可梦选择后的回调
        public Func<PetNewInfo, bool, bool> OnItemSelecting; //选择宝可梦之前的事件
        private HotfixCurrencyLoopScrollView _list;
        /// <summary>
        /// 宝可梦列表中显示的item
        /// </summary>
        public GameObject itemObject;
        private bool _isInitList;
        private List<PetNewInfo> _dataList;
        private List<HotfixCurrencyLoopBaseInfo> _showList = new List<HotfixCurrencyLoopBaseInfo>();

        public override void Awake()
        {
            _isInitList = false;

            _list = transform.Find("Scroll View").gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            // The first 6 cells are built immediately.
            _list.isImmediately = true;
            _list.immediatelyNum = 6;

            // Cells are 110 by 110 in a single horizontal row. Init configures the list again on
            // its first call.
            _list.ConfigScrollView(itemObject, ArrangeDirection.Horizontal, 110, 110, 0, 1, false);
        }

        public override void OnEnable()
        {
            _list.OnItemSelectEvent += this.OnListItemClick;
        }

        public override void OnDisable()
        {
            _list.OnItemSelectEvent -= this.OnListItemClick;
        }


        private void OnListItemClick(GameObject go, bool arg2)
        {
            // Passes the opposite of the cell's current isSelect, so a click toggles selection.
            GearPetFightSettingListItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as GearPetFightSettingListItem;
            if (item != null)
            {
                SelectItem(item.Info, !item.isSelect, true);
            }
        }

        /// <summary>
        /// 选中某个对象
        /// </summary>
        public void SelectItem(PetNewInfo info, bool value, bool needAlert = true)
        {
            // The info must be in the list last passed to Init, or the call returns without any
            // event.
            int i = _dataList.IndexOf(info);
            if (i == -1) return;

            //刷新选中状态
            var loopBaseItem = _list.GetItem(i);

            // If OnItemSelecting returns false, both OnItemSelected and the cell redraw are
            // skipped.
            if (OnItemSelecting != null) //让外部通知选中的对象是否允许改变选中状态
            {
                if (!OnItemSelecting(info, needAlert)) return;
            }

            DispatchPetSelect(info); //分发选中事件

            // GetItem can return null when that index has no cell on screen, so the redraw is
            // guarded.
            if (loopBaseItem != null)
            {
                GearPetFightSettingListItem item = loopBaseItem.panel as GearPetFightSettingListItem;
                if (item != null)
                {
                    item.RefreshUI();
                }
            }
        }

        /// <summary>
        /// 分发宝可梦被选中事件
        /// </summary>
        private void DispatchPetSelect(PetNewInfo item)
        {
            OnItemSelected?.Invoke(item);
        }

        /// <summary>
        /// 初始化数据 参数列表为未排序或者过滤的数据列表
        /// </summary>
        public void Init(List<PetNewInfo> list)
        {
            if (!_isInitList)
            {
                _list.ConfigScrollView(itemObject, ArrangeDirection.Horizontal, 110, 110, 0, 1, false);
                _isInitList = true;
            }

            _showList.Clear();

            // The caller's list is kept by reference, and SelectItem uses it for its index
            // lookups. _showList is rebuilt on every Init.
            _dataList = list;
            for (int i = 0; i < list.Count; i++)
            {
                PetNewInfo info = list[i];
                HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo();
                item.hotfixExtendedDict = new Dictionary<string, object>();
                item.hotfixExtendedDict["info"] = info;
                _showList.Add(item);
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
