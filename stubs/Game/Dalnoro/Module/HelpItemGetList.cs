// Stand-in for the client's UI component HelpItemGetList: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HelpItemGetList : MonoBehaviour
    {
        public virtual void OnItemBack(HelpItemGetItem item)
        {
        }

        public virtual void RefreshItem()
        {
        }

        private List<HelpItemGetItem> _list;

        private HelpItemGetItem _selectItem;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _selectItem = transform.Find("selectItem").GetComponent<HelpItemGetItem>();
        }
    }
}
