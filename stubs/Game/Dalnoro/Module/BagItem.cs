// Stand-in for the client's UI component BagItem: kept to what the hot-fix uses.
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
        }
    }
}
