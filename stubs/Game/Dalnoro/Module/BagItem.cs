// Stand-in for the client's UI component BagItem: kept to what the hot-fix uses. Init keeps the cell's entry (and the item, when
// it is one).
// Left empty: RefreshUI (drawing of the cell's icon); UpdateUI (src's patch replaces it whole); OnDisable (returns its icon:
// drawing).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public virtual void UpdateUI()
        {
        }

        public virtual void OnDisable()
        {
        }

        public int dataIndex;
        public CommonIcon Icon;
        public ILoopItemInfo Info;

        private ItemInfo _itemInfo;

        private GameObject _redPoint;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _redPoint = transform.Find("redPoint").gameObject;
        }

        public void Init(ILoopItemInfo p1)
        {
            Info = p1;
            _itemInfo = p1 as ItemInfo;
        }
    }
}
