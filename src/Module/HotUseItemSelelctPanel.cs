/*
 * Stands in for the Init of a UseItemSelelctPanel passed as source, and reads and writes that
 * panel's private fields by name. It sets up the panel for an ItemInfo whose definition is a
 * selectable chest in section ItemType06. The three effect arrays of that definition supply one
 * option per index, and the option count is the shortest of the three lengths. It reuses or
 * creates one list entry per option and selects the first entry. Last, it resets the count picker
 * and slider. Input that is not an ItemInfo, or that fails a check, closes the panel through
 * UIManager.HideModule, in some cases after a floating tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(UseItemSelelctPanel))]
    internal class HotUseItemSelelctPanel
    {
        [wxb.ReplaceFunction]
        public static void Init(UseItemSelelctPanel source, object obj = null, bool isResume = false)
        {
            GameObject _UseItemSelelctItem = source.UseItemSelelctItem;
            // The panel's stored selection is cleared before the loop, so the first option shown
            // below becomes the selected one.
            UseItemSelelctItem _selectItem = null;
            ClassPrivateTool.SetPrivateField(source, "_selectItem", _selectItem);
            ItemInfo _info = null;
            ItemDefinition _itemDef;
            UILabel _titleLabel = ClassPrivateTool.GetPrivateField(source, "_titleLabel") as UILabel;
            UIGrid _grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;
            List<UseItemSelelctItem> _itemList = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<UseItemSelelctItem>;
            BatchCounter _counter = ClassPrivateTool.GetPrivateField(source, "_counter") as BatchCounter;
            UISlider _slider = ClassPrivateTool.GetPrivateField(source, "_slider") as UISlider;

            // Starts at int.MaxValue so that any non-null array lowers it. It ends as the shortest
            // length: with lengths 5, 3 and 4 it becomes 3, and only three options are built.
            int _max = int.MaxValue;
            int _viewCount = Convert.ToInt32(ClassPrivateTool.GetPrivateField(source, "_viewCount"));

            UIScrollView _scrollView = ClassPrivateTool.GetPrivateField(source, "_scrollView") as UIScrollView;
            UIEventListener.VoidDelegate _onItemClick = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "OnItemClick", source.GetType(), source) as UIEventListener.VoidDelegate;


            // Anything that is not an ItemInfo, null included, skips setup and only hides the
            // panel.
            if (obj is ItemInfo)
            {
                _info = obj as ItemInfo;
                ClassPrivateTool.SetPrivateField(source, "_info", _info);
                if (_info == null)
                {
                    UIManager.HideModule("UseItemSelelctPanel", true);
                    return;
                }

                _itemDef = _info.definition;
                ClassPrivateTool.SetPrivateField(source, "_itemDef", _itemDef);

                // A missing definition, a missing effect definition or a section other than
                // ItemType06 shows a tip and closes the panel.
                if (_itemDef == null || _itemDef.effectDef == null || _itemDef.section != ItemSectionDefinition.ItemType06)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("该物品不是可选择宝箱"));
                    UIManager.HideModule("UseItemSelelctPanel", true);
                    return;
                }

                _titleLabel.text = _itemDef.name;

                bool ok = false;
                if (_itemDef.effectDef.effectArray1 != null && _itemDef.effectDef.effectArray1.Length < _max)
                {
                    ok = true;
                    _max = _itemDef.effectDef.effectArray1.Length;
                    ClassPrivateTool.SetPrivateField(source, "_max", _max);
                }
                if (_itemDef.effectDef.effectArray2 != null && _itemDef.effectDef.effectArray2.Length < _max)
                {
                    ok = true;
                    _max = _itemDef.effectDef.effectArray2.Length;
                    ClassPrivateTool.SetPrivateField(source, "_max", _max);
                }
                if (_itemDef.effectDef.effectArray3 != null && _itemDef.effectDef.effectArray3.Length < _max)
                {
                    ok = true;
                    _max = _itemDef.effectDef.effectArray3.Length;
                    ClassPrivateTool.SetPrivateField(source, "_max", _max);
                }

                // All three arrays must exist and the shortest must be non-empty. A null array or
                // a zero length closes the panel with a tip, even if another array set _max.
                if (!ok || _max == 0 || _itemDef.effectDef.effectArray1 == null || _itemDef.effectDef.effectArray2 == null || _itemDef.effectDef.effectArray3 == null)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("宝箱中可选项为空"));
                    UIManager.HideModule("UseItemSelelctPanel", true);
                    return;
                }

                //提前隐藏，避免隐藏时UIGeneGrid.reposition报错
                NGUITools.SetActiveChildren(_grid.gameObject, false);

                // Entries already in _itemList are reused. A new child is made from the
                // UseItemSelelctItem prefab only when the list is shorter than _max. Extra pooled
                // entries stay hidden by the earlier SetActiveChildren call.
                for (int i = 0; i < _max; i++)
                {
                    if (i >= _itemList.Count)
                    {
                        UseItemSelelctItem item = NGUITools.AddChild(_grid.gameObject, _UseItemSelelctItem).GetComponent<UseItemSelelctItem>();
                        _itemList.Add(item);
                    }

                    _itemList[i].gameObject.SetActive(true);
                    // Removing the handler before adding it keeps exactly one click handler on a
                    // reused entry, however often Init runs.
                    UIEventListener.Get(_itemList[i].gameObject).onClick -= _onItemClick;
                    UIEventListener.Get(_itemList[i].gameObject).onClick += _onItemClick;
                    // Each entry gets its index and the matching element of each array. The first
                    // element is cast to byte and the third to int.
                    _itemList[i].Init(i, (byte)_itemDef.effectDef.effectArray1[i], _itemDef.effectDef.effectArray2[i], (int)_itemDef.effectDef.effectArray3[i]);
                    _itemList[i].SetSelect(false);
                    // True only on the first pass, so only the first option starts selected.
                    if (_selectItem == null)
                    {
                        _selectItem = _itemList[i];
                        ClassPrivateTool.SetPrivateField(source, "_selectItem", _selectItem);
                        _selectItem.SetSelect(true);
                    }
                }
                // Repositioning waits until all options are active, so the grid lays out only the
                // visible entries.
                _grid.Reposition();
                _scrollView.ResetPosition();

                _counter.minCount = 1;
                // The upper bound is the smaller of the owned count and the definition's use
                // times. For example, 10 owned with 5 use times gives 5.
                _counter.maxCount = Mathf.Min((int)_info.count, _info.definition.GetUseTimes());
                _counter.CurrentValue = 1;

                // The slider starts at CurrentValue over maxCount, for example 1/5 = 0.2.
                _slider.value = (float)_counter.CurrentValue / _counter.maxCount;
            }
            else
            {
                UIManager.HideModule("UseItemSelelctPanel", true);
            }
        }
    }
}
