// Stand-in for the client's BagPanel: the bag panel; its patched methods have plain bodies.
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
        public void Awake()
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
