// Stand-in for the client's ShopNewPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// A type item clicked is selected.
// Left empty: Init, OnEnable, OnDisable, AddBar, RefreshActivityList (src's patches replace them whole); OnSelectChanged,
// SelectItem, OnTextClick (the client's own shop tabs, items and description; src's patches read nothing after them).
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ShopNewPanel : BaseAdaptiveMaskPanel
    {
        private GameObject _resBar;
        private List<ShopNewTypeItem> _itemList;
        private UIGrid _subGrid;
        private byte _subType;
        private GameObject ShopNewTypeItem;
        private ShopNewTypeItem _selectItem;
        private ShopNewActivityPanel _shopNewActivityPanel;
        private ShopNewSubPanel _shopNewSubPanel;
        private Dictionary<ShopType, List<ActivityInfo>> _activityShopDict;
        private TabBar _typeBar;
        private UIGrid _typeGrid;

        public void AddBar(params uint[] ids)
        {
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnSelectChanged(int index)
        {
        }

        public void OnTextClick(UnityEngine.GameObject go)
        {
        }

        public void RefreshActivityList()
        {
        }

        public void SelectItem(ShopNewTypeItem item)
        {
        }

        private void OnItemClick(GameObject go)
        {
            SelectItem(go.GetComponent<ShopNewTypeItem>());
        }
    }
}
