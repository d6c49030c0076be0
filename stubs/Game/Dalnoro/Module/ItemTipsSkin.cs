// Stand-in for the client's ItemTipsSkin: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: GetItemInfoList (for the sections src leaves to it, the client lists a box's contents on the tips: drawing).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ItemTipsSkin : BaseTipsSkin
    {
        private ItemDefinition itemDef;
        private UILabel _desLabel;
        private List<BagInformationBoxInfo> _infoList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void GetItemInfoList()
        {
        }

        // Opened with an item's definition or the item (alone or first in an array): keeps its definition, shows its
        // description and lists what it holds.
        public override void Init(object obj = null, bool isResume = false)
        {
            object arg = obj is object[] args && args.Length > 0 ? args[0] : obj;
            itemDef = arg as ItemDefinition ?? (arg is ItemInfo info ? info.definition : null);
            _desLabel.text = itemDef != null ? itemDef.des : string.Empty;
            _infoList.Clear();
            GetItemInfoList();
        }
    }
}
