// Stand-in for the client's HotfixList: a scroll list that keeps one cell per data entry, made from itemObject and reused.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class HotfixList : MonoBehaviour
    {
        public GameObject itemObject;
        private readonly List<HotfixListItem> _items = new List<HotfixListItem>();

        public UIScrollView scrollPanel
        {
            get { return GetComponentInChildren<UIScrollView>(); }
        }

        public void InitListWithCache(IList list)
        {
            int count = list != null ? list.Count : 0;
            UIGrid grid = GetComponentInChildren<UIGrid>();
            Transform parent = grid != null ? grid.transform : transform;
            for (int i = 0; i < count; i++)
            {
                if (i == _items.Count)
                {
                    if (itemObject == null)
                    {
                        break;
                    }
                    GameObject go = Instantiate(itemObject, parent);
                    go.SetActive(true);
                    HotfixListItem created = go.GetComponent<HotfixListItem>();
                    if (created == null)
                    {
                        created = go.AddComponent<HotfixListItem>();
                    }
                    if (created._item == null)
                    {
                        created.Bind(string.IsNullOrEmpty(created.hotfixName) ? itemObject.name : created.hotfixName);
                    }
                    _items.Add(created);
                }
                HotfixListItem item = _items[i];
                item.gameObject.SetActive(true);
                item.SetData(list[i], i);
            }
            for (int i = count; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        public HotfixListItem GetItem(object info)
        {
            foreach (HotfixListItem item in _items)
            {
                if (item.gameObject.activeSelf && item._item != null && Equals(item._item.info, info))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
