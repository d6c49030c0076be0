/*
 * Shows the results of a quick butler run. Init expects an object[] holding a Dictionary<int,
 * QuickButlerDes> at index 1 and a List<ItemGetInfo> at index 2. It fills one pooled row per
 * dictionary entry, in enumeration order, and hides the leftover rows. It then opens ItemGetPanel
 * with the list when one is given. The OK button hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class QuickButlerPanel : IGameHotFixPanelInterface
    {

        public GameObject QuickButlerItem;
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _okButton;
        private List<QuickButlerItem> _itemList = new List<QuickButlerItem>();
        private List<ItemGetInfo> _getList;

        public override void Awake()
        {
            PrefabMount perfabMount = transform.GetComponent<PrefabMount>();
            QuickButlerItem = perfabMount.GetGameObject("QuickButlerItem");
            _okButton = transform.Find("OkButton").gameObject;
            _sv = transform.Find("Scrollview").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {

            // A non-array obj makes arg null, and the array needs at least three elements.
            var arg = obj as object[];
            var type = arg[0];
            var desDict = arg[1] as Dictionary<int, QuickButlerDes>;
            _getList = arg[2] as List<ItemGetInfo>;
            int count = 0;

            //排序是在dic里已经做了排序 获得顺序就行了
            foreach (var item in desDict)
            {
                QuickButlerItem butlerItem = GetItem(count);
                butlerItem.Init(item.Value);
                count++;
            }

            // Rows left over from an earlier, longer result are hidden; reused ones are
            // reactivated inside GetItem.
            for (int i = count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            // Repositions after the rows change and moves the scroll view back to its start.
            _grid.Reposition();
            _sv.ResetPosition();

            // A null list skips the item popup, but an empty list still opens it.
            if (_getList != null)
            {
                UIManager.ShowModule("ItemGetPanel", new object[] { string.Empty, _getList, (byte)1 });
            }
        }

        //创建面板
        QuickButlerItem GetItem(int index)
        {
            if (index < _itemList.Count)
            {
                QuickButlerItem itemTemp = _itemList[index];
                itemTemp.gameObject.SetActive(true);
                return itemTemp;
            }
            // New rows are cloned under the grid; if the HotfixItem has no panel bound yet, it is
            // bound by this class's name before being cast.
            HotfixItem item = NGUITools.AddChild(_grid.gameObject, QuickButlerItem).GetComponent<HotfixItem>();
            if (item.panel == null)
            {
                item.InitWithHotfixName(typeof(QuickButlerItem).Name);
            }
            QuickButlerItem newItem = item.panel as QuickButlerItem;
            _itemList.Add(newItem);
            return newItem;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
        }

        private void OnOkClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.QuickButlerPanel, true);
        }

        public override void Start()
        {
        }
    }
}
