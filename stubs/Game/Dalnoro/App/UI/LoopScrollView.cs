// Stand-in for the client's LoopScrollView<T, U>: a scroll view that makes one T cell per data entry U from a prefab.
using System.Collections.Generic;
using System.Reflection;
using System;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class LoopScrollView<T, U> : MonoBehaviour where T : Component
    {
        public GameObject itemPrefab;
        public bool isImmediately;
        public int immediatelyNum;
        public List<U> datasList = new List<U>();
        public List<List<T>> itemsList = new List<List<T>>();

        protected ArrangeDirection _direction;
        protected float _cellWidth = 100f;
        protected float _cellHeight = 100f;
        protected float _spacing;
        protected int _constraintCount = 1;
        protected int _index;
        // The cells in view: the stand-in measures no panel, so one line of the layout.
        protected int _viewCount;

        public void ConfigScrollView(GameObject prefab, ArrangeDirection direction, float cellWidth = 100f, float cellHeight = 100f, float spacing = 0f, int constraintCount = 1, bool initialCenter = false)
        {
            itemPrefab = prefab;
            _direction = direction;
            _cellWidth = cellWidth;
            _cellHeight = cellHeight;
            _spacing = spacing;
            _constraintCount = constraintCount < 1 ? 1 : constraintCount;
            _viewCount = _constraintCount;
            if (prefab != null)
            {
                prefab.SetActive(false);
            }
        }

        public virtual void Init(List<U> list, int selectIndex = -1, bool keepPosition = false)
        {
            _index = selectIndex < 0 ? 0 : selectIndex;
            datasList = list ?? new List<U>();
            Rebuild();
        }

        // One line of cells per constraintCount entries, each cell bound to its entry.
        protected void Rebuild()
        {
            foreach (List<T> line in itemsList)
            {
                foreach (T old in line)
                {
                    if (old != null)
                    {
                        Destroy(old.gameObject);
                    }
                }
            }
            itemsList.Clear();
            for (int i = 0; i < datasList.Count && itemPrefab != null; i++)
            {
                if (i % _constraintCount == 0)
                {
                    itemsList.Add(new List<T>());
                }
                GameObject go = Instantiate(itemPrefab, transform);
                go.name = i.ToString();
                go.SetActive(true);
                T item = go.GetComponent<T>() ?? go.AddComponent<T>();
                Bind(item, datasList[i], i);
                itemsList[itemsList.Count - 1].Add(item);
            }
        }

        // A cell keeps its entry in its Info member, as the client's cells do.
        private static void Bind(T item, U info, int index)
        {
            LoopBaseItem<U> cell = item as LoopBaseItem<U>;
            if (cell != null)
            {
                cell.UpdateItem(info, index);
                return;
            }
            FieldInfo field = item.GetType().GetField("Info", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null && (info == null || field.FieldType.IsInstanceOfType(info)))
            {
                field.SetValue(item, info);
            }
        }

        private static object InfoOf(T item)
        {
            FieldInfo field = item.GetType().GetField("Info", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field != null ? field.GetValue(item) : null;
        }

        public void UpdateAllItem()
        {
            int index = 0;
            foreach (List<T> line in itemsList)
            {
                foreach (T item in line)
                {
                    if (index < datasList.Count)
                    {
                        Bind(item, datasList[index], index);
                    }
                    index++;
                }
            }
        }

        public void UpdateAllItemInfo()
        {
            Rebuild();
        }

        public void AddIntoNoInit(U info, int index = -1)
        {
            if (index < 0 || index > datasList.Count)
            {
                datasList.Add(info);
            }
            else
            {
                datasList.Insert(index, info);
            }
        }

        public void RemoveIntoNoInit(U info)
        {
            datasList.Remove(info);
        }

        public void SetIndex(bool toEnd, bool animated)
        {
            _index = toEnd ? Math.Max(0, datasList.Count - 1) : 0;
        }

        public T GetItem(U info)
        {
            foreach (List<T> line in itemsList)
            {
                foreach (T item in line)
                {
                    if (item != null && Equals(InfoOf(item), info))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public U GetInfo(uint id)
        {
            return datasList.Find(p => p is ILoopItemInfo loop && loop.DataId() == id);
        }
    }
}
