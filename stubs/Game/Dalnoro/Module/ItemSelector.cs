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

        // Several selected at once (a list of camps): the item of each index shows, the others hide.
        public List<int> SelectIndexes = new List<int>();

        public void SelectItem(List<int> indexes)
        {
            SelectIndexes = new List<int>(indexes);
            SelectIndex = SelectIndexes.Count > 0 ? SelectIndexes[0] : -1;
            foreach (Transform child in transform)
            {
                int index;
                if (child.name.StartsWith(_prefix) && int.TryParse(child.name.Substring(_prefix.Length), out index))
                {
                    child.gameObject.SetActive(SelectIndexes.Contains(index));
                }
            }
        }

        public GameObject GetSelectItem()
        {
            return transform.Find(_prefix + SelectIndex).gameObject;
        }
    }
}
