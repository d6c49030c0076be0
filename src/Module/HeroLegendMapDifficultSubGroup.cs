/*
 * One expandable difficulty sub-group: a header item showing its first step, plus a list of items
 * that are each bound to one step of the range set by Init. Item clicks must pass a lock test and
 * then raise OnSelectChanged with the item's step. Header clicks raise OnGroupChanged with this
 * sub-group, and the owner handles expanding and collapsing through OpenSelect. SelectIndex shows
 * on the header which item, if any, holds the current selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroLegendMapDifficultSubGroup : IGameHotFixItemInterface
    {
        public List<HeroLegendMapDifficultItem> itemList = new List<HeroLegendMapDifficultItem>();
        public Action<int> OnSelectChanged;
        public Action<HeroLegendMapDifficultSubGroup> OnGroupChanged;
        public int selectIndex = 0;
        public int index = 0;
        /// <summary>
        /// index and maxIndex bound the steps this group covers. Before Init, maxIndex -1 makes
        /// SelectIndex clear the header for any non-negative step.
        /// </summary>
        public int maxIndex = -1;

        GameObject _arrow;
        UIGrid _grid;

        public HeroLegendMapDifficultItem item;

        public override void Awake()
        {
            _arrow = transform.Find("Arrow").gameObject;
            _grid = transform.Find("ListGroup").GetComponent<UIGrid>();
            // Children are found by the names Tab1 to TabN, where N is the child count, so
            // itemList follows those numbers rather than sibling order.
            for (int i = 1; i <= _grid.transform.childCount; i++)
            {
                var grid = _grid.transform.Find("Tab" + i);
                itemList.Add(grid.AddHotfixItemComponent<HeroLegendMapDifficultItem>());
            }
            item = transform.Find("Tab").AddHotfixItemComponent<HeroLegendMapDifficultItem>();
        }

        public void Init(int startStep, int endStep)
        {
            index = startStep;
            maxIndex = endStep;
            item.Init(startStep);

            for (int i = 0; i < itemList.Count; i++)
            {
                // Items past endStep are hidden. For example, startStep 11, endStep 12 and five
                // items show steps 11 and 12 and hide the other three.
                int value = startStep + i;
                if (value > endStep)
                {
                    itemList[i].gameObject.SetActive(false);
                }
                else
                {
                    itemList[i].gameObject.SetActive(true);
                    itemList[i].Init(value);
                }
            }
        }

        public void ShowItem(GameObject gameObject, int difficult)
        {
        }

        public void SelectItem(GameObject tab, GameObject subTab)
        {
        }

        public void SelectIndex(int select)
        {
            // A step outside this group's range clears the header's selection; a step inside it
            // gives the header the item whose index matches.
            if (select < index || select > maxIndex)
            {
                item.SelectIndex(null);
            }
            else
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i].index == select)
                    {
                        item.SelectIndex(itemList[i]);
                        break;
                    }
                }
            }
        }

        public void OpenSelect(bool v)
        {
            _grid.gameObject.SetActive(v);
            _arrow.SetActive(!v);
            // Reposition runs only when the list is being shown, after it has been made active.
            if (v)
            {
                _grid.Reposition();
            }
        }

        public override void OnDisable()
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                UIEventListener.Get(itemList[i].gameObject).onClick -= OnItemClick;
            }
            UIEventListener.Get(item.gameObject).onClick -= OnGroupClick;
        }

        public override void OnEnable()
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                UIEventListener.Get(itemList[i].gameObject).onClick += OnItemClick;
            }
            UIEventListener.Get(item.gameObject).onClick += OnGroupClick;
        }

        private void OnGroupClick(GameObject go)
        {
            if (OnGroupChanged != null)
                OnGroupChanged(this);
        }

        private void OnItemClick(GameObject go)
        {
            // Clicks are ignored when the object lacks the item component or no trial data is
            // selected.
            var gItem = go.transform.GetHotfixItemComponent<HeroLegendMapDifficultItem>();

            var data = HeroLegendManager.GetSelectData();
            if (gItem != null && data != null)
            {
                bool locked = false;
                // Uses the same lock formula as the owner's header test, applied to the clicked
                // item's step.
                if ((gItem.index - 1) * HeroLegendWorldMapPanel.showDifficultCount > data.diffcultDef.difficulty)
                    locked = true;

                if (locked)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前难度未解锁！"));
                    return;
                }

                if (OnSelectChanged != null)
                    OnSelectChanged(gItem.index);
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
