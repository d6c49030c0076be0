// Stand-in for the client's ItemSelector: a row of child items (prefix + index) of which one is selected.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ItemSelector : MonoBehaviour
    {
        public int itemNum;
        public int SelectIndex;

        private string _prefix = "Item";
        private int _state;

        public void Init(string prefix, int num = 0)
        {
            _prefix = prefix;
            itemNum = num;
            InitItem();
        }

        public void Init(int num)
        {
            Init(_prefix, num);
        }

        public void InitItem()
        {
            for (int i = 0; i < itemNum; i++)
            {
                transform.Find(_prefix + i).gameObject.SetActive(true);
            }
        }

        public void SelectItem(int index, int state = 0)
        {
            SelectIndex = index;
            _state = state;
        }

        public GameObject GetSelectItem()
        {
            return transform.Find(_prefix + SelectIndex).gameObject;
        }
    }
}
