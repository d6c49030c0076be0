/*
 * Drives a picker of three fight-event cards. Init rebuilds the cards, then finds the definition
 * whose id matches the head of the fight info's idList. When the state isn't 1, that event appears
 * on the first card without animation, the other cards are hidden and the state becomes -1. When
 * the state is 1, the cards wait for a click: OnItemClick flips the clicked card to the same
 * event, sets the state to -1 and dispatches the set event. A state of -1 makes every later click
 * return early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Utils;
using Dalnoro.App.Property;
using Dalnoro.App.TaixuMirage;

using Dalnoro.Defined;
using Dalnoro.Enums;

using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TaixuMirageFightEvent : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab cloned under the grid for each new card; RefreshItemList expects a HotfixItem
        /// component on it.
        /// </summary>
        public GameObject TaixuMirageFightEventItem;
        private UIScrollView _sv;
        private UIGrid _grid;
        private TaixuMirageFightInfo _fightInfo;
        /// <summary>
        /// Reused across Init calls: RefreshItemList only appends to it, up to three cards.
        /// </summary>
        private List<TaixuMirageFightEventItem> _itemList = new List<TaixuMirageFightEventItem>();
        private List<TaixuMirageEventDefinition> _showList = new List<TaixuMirageEventDefinition>();
        private System.Random _random = new System.Random();
        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void Init(TaixuMirageFightInfo fightInfo)
        {
            _fightInfo = fightInfo;
            RefreshItemList();
            // Cleared after the cards are rebuilt, so a previous event doesn't linger when the new
            // idList is empty or has no match.
            _showList.Clear();
            if (_fightInfo.idList.Count > 0)
            {
                // Only the first id counts: an idList of [7, 3] shows event 7 alone.
                uint eventId = (uint)_fightInfo.idList[0];
                List<TaixuMirageEventDefinition> otherList = new List<TaixuMirageEventDefinition>();
                List<TaixuMirageEventDefinition> allList = TaixuMirageFightDefined.GetInstance().eventList;
                

                int weight = 0;
                for (int i = 0; i < allList.Count; i++)
                {
                    TaixuMirageEventDefinition def = allList[i];
                    if (eventId == def.id)
                    {
                        _showList.Add(def);
                    }
                    else
                    {
                        weight += def.weight;
                        otherList.Add(def);
                    }
                }
            }

            if (_fightInfo.state != 1)
            {
                TaixuMirageFightEventItem itemChoose = _itemList[0];
                itemChoose.SetSelect(true);
                // This needs a matching definition from the block above; with an empty idList or
                // no match, no event is shown.
                if (_showList.Count > 0)
                {
                    itemChoose.Show(_showList[0], false);
                }
                _fightInfo.state = -1;

                for (int i = 1; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }
                _grid.Reposition();
                _sv.ResetPosition();
            }
        }

        private void RefreshItemList()
        {
            // Keeps exactly three cards. Existing ones are reactivated, and missing ones are
            // cloned, given a click handler and an index. Each card's Init then returns it to the
            // animation's first frame, unselected.
            for (int i = 0; i < 3; i++)
            {
                TaixuMirageFightEventItem item = null;
                if (i < _itemList.Count)
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, TaixuMirageFightEventItem).GetComponent<HotfixItem>();
                    // A HotfixItem whose panel is already set is used as it is; otherwise it is
                    // bound to the TaixuMirageFightEventItem script by type name.
                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(TaixuMirageFightEventItem).Name);
                    }
                    item = hotfixItem.panel as TaixuMirageFightEventItem;
                    UIEventListener.Get(item.gameObject).onClick += OnItemClick;
                    _itemList.Add(item);
                    item.transform.name = "TaixuMirageFightEventItem" + i;
                    item.index = i;
                }
                item.Init();
            }
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            for (int i = 0, count = _itemList.Count; i < count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
        }

        public override void OnEnable()
        {
            for (int i = 0, count = _itemList.Count; i < count; i++)
            {
                // Removing the handler before adding it means a card never holds it twice, even if
                // RefreshItemList already attached it.
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        private void OnItemClick(GameObject go)
        {
            if (_fightInfo.state == -1)
            {
                return;
            }
            TaixuMirageFightEventItem item = go.GetComponent<HotfixItem>().panel as TaixuMirageFightEventItem;
            item.SetSelect(true);
            // The clicked card shows the event Init found, this time with the animation played.
            item.Show(_showList[0], true);
            _fightInfo.state = -1;
            TaixuMirageManager.DispatchSetEvent();
        }

        public override void Start()
        {
        }
    }
}
