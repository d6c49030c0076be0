// Stand-in for the client's DuplicateFixDropList: the icons of a copy's fixed drops.
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DuplicateFixDropList : MonoBehaviour
    {
        public GameObject itemObject;
        public List<DropDefinition> defines = new List<DropDefinition>();
        public Vector2 iconSize;
        private List<GameObject> _items = new List<GameObject>();

        public void InitListWithCache(List<DropDefinition> defines)
        {
            this.defines = defines;
            while (_items.Count < defines.Count)
            {
                GameObject item = new GameObject("Item" + _items.Count);
                item.transform.SetParent(transform, false);
                _items.Add(item);
            }
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].SetActive(i < defines.Count);
            }
        }

        public List<GameObject> GetItems()
        {
            return _items.GetRange(0, defines.Count);
        }

        public void SetIconSize(int width, int height)
        {
            iconSize = new Vector2(width, height);
        }
    }
}
