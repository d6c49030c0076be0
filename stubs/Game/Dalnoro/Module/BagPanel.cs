// Stand-in for the client's BagPanel: the bag panel; its patched methods have plain bodies.
// Left empty: NoItemTip (drawing).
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
        }

        private void NoItemTip()
        {
        }

        public void RefreshItem(uint id, long count)
        {
        }

        public void OnTabSelect(int index)
        {
        }

        public void TabSelect(int index)
        {
        }

        public void OnClickSwitchBtn(GameObject go)
        {
        }

        public void EquipListFilter(BagPanelFlag showFlag)
        {
        }

        public void OnQualitySelect(int index)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void OnShowItemInfo(GameObject go, bool isClick)
        {
        }

        public void RemoveEquip(EquipInfo info)
        {
        }

        public void AddEquip(EquipInfo info, bool isUnload)
        {
        }
    }
}
