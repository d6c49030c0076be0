/*
 * Titled popup that lists awards with ItemListItem cells. Awake stops background clicks from
 * closing it. It builds the loop scroll view from the layout of the UIGrid in the prefab and
 * raises the scroll panel's draw order. Init keeps an ItemListInfo, and RefreshUI sets the title
 * and wraps each list entry under "Info" for the cells.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 物品列表界面
    /// </summary>
    class ItemListPanel : IGameHotFixPanelInterface
    {
        GameObject _itemPerfab;
        UIScrollView _sv;
        UIGrid _grid;

        HotfixCurrencyLoopScrollView _loopSv;

        // 标题
        UILabel titleLabel;
        ItemListInfo Info;

        public override void Awake()
        {
            maskClickClose = false; // 点击背景不关闭面板
            titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
            var moun = transform.GetComponent<PrefabMount>();
            _itemPerfab = moun.GetGameObject("ItemListItem");
            // Added only when the prefab has no loop item yet, so a repeated Awake reuses the
            // existing one.
            var loopItem = _itemPerfab.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (loopItem == null)
                loopItem = _itemPerfab.AddComponent<HotfixCurrencyLoopBaseItem>();
            loopItem.hotfixName = typeof(ItemListItem).Name;
            _grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();

            _loopSv = _sv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            // Cell width, height and items per line are read from the prefab's UIGrid, so layout
            // changes are made on that grid.
            _loopSv.ConfigScrollView(_itemPerfab, ArrangeDirection.Vertical, _grid.cellWidth, _grid.cellHeight, 0, _grid.maxPerLine,false);
            UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 2);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument sets Info to null without redrawing, so rows from an earlier Init
            // stay until RefreshUI is called.
            if (obj != null && obj is ItemListInfo)
            {
                Info = obj as ItemListInfo;
                RefreshUI();
            }
            else
            {
                Info = null;
            }
        }

        public void RefreshUI()
        {
            // Passing null to the loop view clears the rows. The title is left as it was.
            if (Info == null)
            {
                _loopSv.Init(null);
                return;
            }
            titleLabel.text = Info.title;
            List<HotfixCurrencyLoopBaseInfo> infos = null;
            // A null or empty list also reaches the loop view as null, but the title is still
            // updated.
            if (Info.list != null && Info.list.Count > 0)
            {
                infos = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < Info.list.Count; i++)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    // The entry is added before its dictionary is filled; it is the same object,
                    // so the order does not matter.
                    infos.Add(info);
                    info.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                    info.hotfixExtendedDict["Info"] = Info.list[i];
                }
            }
            _loopSv.Init(infos);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnEnable()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnDestory()
        {

        }

        public override void Start()
        {
        }
    }
}
