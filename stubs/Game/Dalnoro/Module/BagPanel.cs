// Stand-in for the client's BagPanel: the bag panel; its parts are filled on Awake. A tab chosen (OnTabSelect, TabSelect) lists
// the bag's items of that tab (ItemManager.GetItemsByPanelFlag), or for the god weapon tab the equipment of that tab
// (EquipListFilter, filtered by the quality chosen in its quality tabs, _tabQuality: OnQualitySelect); while enabled it follows
// the item counts (RefreshItem) and the equipment added and removed (AddEquip, RemoveEquip).
// Left empty: NoItemTip, OnClickSwitchBtn (drawing: the empty-bag tip, the quality drop-down); RefreshItem (src's patch replaces
// it whole); OnShowItemInfo (the item's tips on screen: drawing; src's patch reads only the cell clicked).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.Utils;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class BagPanel : BasePanel
    {
        public class ShowInfo
        {
            public string ShowName;
            public string ShowSpriteName;
        }

        private TabBar _tab;
        private BagScrollView _bagScrollView;
        private TabBar _tabQuality;
        private GameObject _equipmentSynthesisBtn;
        private UILabel _titleLabel;
        private ToggleButton _switchToggle;
        private GameObject _switchBtn;
        private UIWidget _closeShowBg;
        private UILabel _showLabel;
        private UISprite _uiSprite;
        private List<BagPanel.ShowInfo> _showListInfo;
        private UIGrid _tabGrid;
        private List<ILoopItemInfo> _showInBagEqpList;
        private List<EquipInfo> _equipList;
        private GameObject _closeShowBtn;
        private BagPanelFlag _currentFlag;
        private int _closeShowHight;

        public void Awake()
        {
            ViewParts.Fill(this);
            _tabQuality.OnSelectChanged += OnQualitySelect;
        }

        private void NoItemTip()
        {
        }

        public void RefreshItem(uint id, long count)
        {
        }

        public void OnTabSelect(int index)
        {
            TabSelect(index);
        }

        public void TabSelect(int index)
        {
            _currentFlag = (BagPanelFlag)index;
            if (_currentFlag == BagPanelFlag.GodWeapon)
            {
                EquipListFilter(_currentFlag);
                return;
            }
            List<ItemInfo> items = ItemManager.GetItemsByPanelFlag(_currentFlag);
            items.Sort(EquipSortUtil.ItemIdSortUp);
            _bagScrollView.Init(new List<ILoopItemInfo>(items));
        }

        public void OnClickSwitchBtn(GameObject go)
        {
        }

        // The equipment of the tab, of the quality chosen (0: all).
        public void EquipListFilter(BagPanelFlag showFlag)
        {
            _equipList.Clear();
            _showInBagEqpList.Clear();
            foreach (EquipInfo equip in EquipManager.list)
            {
                if (equip.definition.panelFlag == showFlag)
                {
                    _equipList.Add(equip);
                }
            }
            foreach (EquipInfo equip in _equipList)
            {
                if (_tabQuality.SelectIndex == 0 || equip.quality == _tabQuality.SelectIndex)
                {
                    _showInBagEqpList.Add(equip);
                }
            }
            _bagScrollView.Init(_showInBagEqpList);
        }

        public void OnQualitySelect(int index)
        {
            _tabQuality.ChangeIndex(index);
            if (_currentFlag == BagPanelFlag.GodWeapon)
            {
                EquipListFilter(_currentFlag);
            }
        }

        public void OnEnable()
        {
            ItemManager.OnCountChange += RefreshItem;
            EquipManager.OnEquipAddEvent += AddEquip;
            EquipManager.OnEquipRemoveEvent += RemoveEquip;
        }

        public void OnDisable()
        {
            ItemManager.OnCountChange -= RefreshItem;
            EquipManager.OnEquipAddEvent -= AddEquip;
            EquipManager.OnEquipRemoveEvent -= RemoveEquip;
        }

        public void OnShowItemInfo(GameObject go, bool isClick)
        {
        }

        public void RemoveEquip(EquipInfo info)
        {
            _equipList.Remove(info);
            if (_showInBagEqpList.Remove(info))
            {
                _bagScrollView.Init(_showInBagEqpList);
            }
        }

        // Equipment of the tab shown joins its list.
        public void AddEquip(EquipInfo info, bool isUnload)
        {
            if (info.definition.panelFlag == _currentFlag && !_equipList.Contains(info))
            {
                _equipList.Add(info);
                if (_tabQuality.SelectIndex == 0 || info.quality == _tabQuality.SelectIndex)
                {
                    _showInBagEqpList.Add(info);
                    _bagScrollView.Init(_showInBagEqpList);
                }
            }
        }
    }
}
