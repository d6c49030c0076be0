// Stand-in for the client's UI component HelpItemGetList: kept to what the hot-fix uses.
// Left empty: RefreshItem (layout on screen of the unfolded entry).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HelpItemGetList : MonoBehaviour
    {
        // Another entry unfolds in place of the open one: the entries after each move by its added height.
        public virtual void OnItemBack(HelpItemGetItem item)
        {
            if (_selectItem != null)
            {
                _selectItem.Close();
                Shift(_selectItem, _selectItem.addHight);
            }
            item.Open();
            Shift(item, -item.addHight);
            _selectItem = item;
        }

        private void Shift(HelpItemGetItem item, int dy)
        {
            for (int i = item.dataIndex + 1; i < _list.Count; i++)
            {
                _list[i].transform.localPosition += new Vector3(0, dy);
            }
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

        // The list's entries; none is unfolded at first.
        private void InitFields()
        {
            _list = new List<HelpItemGetItem>();
            _selectItem = null;
        }
    }
}
