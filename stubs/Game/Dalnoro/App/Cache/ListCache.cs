// Stand-in for the client's ListCache: a list of pooled UI items under one parent, hidden and released together.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Cache
{
    public class ListCache<T> : List<T> where T : Component
    {
        public GameObject parent;

        public ListCache()
        {
        }

        public ListCache(GameObject parent)
        {
            this.parent = parent;
        }

        // A hidden item is shown again if there is one; otherwise a new one is made under the parent.
        public T Get(GameObject parent)
        {
            T item = Find(i => i != null && !i.gameObject.activeSelf);
            if (item == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                if (parent != null)
                {
                    go.transform.SetParent(parent.transform, false);
                }
                item = go.AddComponent<T>();
                Add(item);
            }
            item.gameObject.SetActive(true);
            return item;
        }

        public List<T> GetList()
        {
            return this;
        }

        public void SetUnActive()
        {
            foreach (T item in this)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        // Hides every item and lets go of them all.
        public void OnDisable()
        {
            SetUnActive();
            Clear();
        }
    }
}
