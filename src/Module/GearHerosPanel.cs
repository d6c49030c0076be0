/*
 * Shows a grid of team entries in two tabs and lets the player assign one of them to the
 * GearTeamInfo passed to Init. Tab 0 lists the player's own formations from
 * GearManager.formationIds, and other tabs list the other users in GearManager.roomInfo; leaving
 * tab 0 requires that room info exists. A click copies the clicked item's userId and fightType
 * into the team info, swapping values with any entry in GearManager.temporaryList that already
 * held them. Tab and click handlers are attached in OnEnable and detached in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearHerosPanel : IGameHotFixPanelInterface
    {
        private TabBar _tab;
        private UIGrid _grid;
        /// <summary>
        /// One entry per child that exists under the grid in Awake; that child count caps how many
        /// entries either tab can show.
        /// </summary>
        private List<GearHerosItem> _itemList = new List<GearHerosItem>();
        /// <summary>
        /// Team entry being edited; OnItemClick changes its userId and fightType in place.
        /// </summary>
        private GearTeamInfo _teamInfo;
        private GearHerosItem _selectItem;

        public override void Awake()
        {
            maskClickClose = false;
            _tab = transform.Find("TabBar").AddComponent<TabBar>();
            _tab.Initialize(0);

            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            // Each grid child gets a HotfixItem running GearHerosItem, and its panel is kept so
            // clicks and tab changes can reach it directly.
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                HotfixItem item = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(GearHerosItem).Name);
                _itemList.Add(item.panel as GearHerosItem);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Clearing the remembered item means the first click after Init always takes the
            // assignment path below.
            _selectItem = null;
            _teamInfo = obj as GearTeamInfo;
            _tab.SelectIndex = 0;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            _tab.OnSelectChanged -= OnSelectChanged;
            _tab.OnSelectChanging -= OnSelectChanging;
            // The handlers are removed before the index is reset to -1, so no handler runs for the
            // reset, and a later assignment of 0 starts from a different index.
            _tab.SelectIndex = -1;
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
        }

        public override void OnEnable()
        {
            _tab.OnSelectChanged += OnSelectChanged;
            _tab.OnSelectChanging += OnSelectChanging;
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        private void OnItemClick(GameObject go)
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem.panel is GearHerosItem)
            {
                GearHerosItem temporaryItem = hotfixItem.panel as GearHerosItem;
                // Clicking the item that is already selected does nothing.
                if (_selectItem != temporaryItem)
                {
                    if (_selectItem != null)
                    {
                        _selectItem.Select(false);
                    }
                    _selectItem = temporaryItem;
                    _selectItem.Select(true);
                    // Looks for another entry that already uses the clicked userId and fightType,
                    // so that one pair is never held by two entries.
                    GearTeamInfo other = GearManager.temporaryList.Find(p => p.userId == _selectItem.userId&& p.fightType == _selectItem.fightType);
                    if(other != null)
                    {
                        if(_teamInfo != other)
                        {
                            // Swap: if _teamInfo holds (A, 1), the clicked item is (B, 2) and
                            // another entry holds (B, 2), that entry becomes (A, 1) and _teamInfo
                            // becomes (B, 2). When the match is _teamInfo itself nothing changes
                            // and no refresh runs.
                            other.userId = _teamInfo.userId;
                            other.fightType = _teamInfo.fightType;
                            _teamInfo.userId = _selectItem.userId;
                            _teamInfo.fightType = _selectItem.fightType;
                            RefreshStare();
                        }
                    }
                    else
                    {
                        _teamInfo.userId = _selectItem.userId;
                        _teamInfo.fightType = _selectItem.fightType;
                        RefreshStare();
                    }

                }
            }
        }

        /// <summary>
        /// Asks every item, shown or hidden, to redraw its state after an assignment has changed.
        /// </summary>
        private void RefreshStare()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].RefreshStare();
            }
        }

        private bool OnSelectChanging(int index)
        {
            // Tab 0 only needs local data, so it is always accepted; other tabs return false with
            // a float tip while GearManager.roomInfo is null.
            if (index == 0)
            {
                return true;
            }
            if (GearManager.roomInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未加入房间"), 1f);
                return false;
            }

            return true;
        }

        private void OnSelectChanged(int index)
        {
            if (index == 0)
            {
                for (int i = 0; i < GearManager.formationIds.Count; i++)
                {
                    // Formation ids past the number of grid items are not shown.
                    if (i < _itemList.Count)
                    {
                        _itemList[i].gameObject.SetActive(true);
                        _itemList[i].Init(UserManager.roleId, GearManager.formationIds[i]);
                    }
                }
            }
            else
            {
                if (GearManager.roomInfo != null)
                {
                    // otherIndex counts only other users, so the player's own entry leaves no gap in
                    // the grid.
                    int otherIndex = 0;
                    // With a room list of [self, B, C], item 0 gets B, item 1 gets C, and the loop
                    // below hides items 2 onward.
                    for (int i = 0; i < GearManager.roomInfo.list.Count; i++)
                    {
                        GearRoomUserInfo roomUserInfo = GearManager.roomInfo.list[i];
                        if (roomUserInfo.userId != UserManager.roleId)
                        {
                            if(otherIndex < _itemList.Count)
                            {
                                _itemList[otherIndex].gameObject.SetActive(true);
                                _itemList[otherIndex].Init(roomUserInfo.userId, roomUserInfo.fightType);
                            }
                            otherIndex++;
                        }
                    }
                    for (int i = otherIndex; i < _itemList.Count; i++)
                    {
                        _itemList[i].gameObject.SetActive(false);
                    }
                }
            }
            // Lays the grid out again after the active states above have changed.
            _grid.Reposition();
        }

        public override void Start()
        {

        }
    }
}
