/*
 * Keeps items in a list laid out as an implicit binary tree: the children of index i sit at 2i+1
 * and 2i+2 and its parent at (i-1)/2. Every parent compares no greater than its children, so index
 * 0 holds the smallest item. Push adds at the end and sifts the item up; Pop moves the last item
 * to the root and sifts it down. Both use Swap, and both keep the parent rule before they return.
 */
using System.Collections.Generic;
using AStar.Collections.PathFinder;

namespace AStar.Collections.PriorityQueue
{
    /// <summary>
    /// A binary heap: Pop and Peek give the smallest item by the comparer; Push returns the index the
    /// item settled at.
    /// </summary>
    internal class SimplePriorityQueue<T> : IModelAPriorityQueue<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly INodeCompare<T> _comparer;

        public SimplePriorityQueue(INodeCompare<T> comparer)
        {
            _comparer = comparer;
        }

        public int Count { get { return _items.Count; } }

        /// <summary>
        /// Equal items stop the climb (&gt;= 0), so a new item never passes an equal parent.
        /// Example: pushing 1 onto [2, 5, 3] adds it at index 3, swaps it with its parent at 1
        /// (value 5), then with the root (value 2), and returns 0. The returned index holds only
        /// until the next Push or Pop moves items.
        /// </summary>
        public int Push(T item)
        {
            int index = _items.Count;
            _items.Add(item);
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                if (_comparer.Compare(_items[index], _items[parent]) >= 0)
                {
                    break;
                }
                Swap(index, parent);
                index = parent;
            }
            return index;
        }

        public T Pop()
        {
            // Pop and Peek need Count > 0, since the list indexer throws on an empty heap. With
            // one item, last is 0: the root is overwritten by itself and removed, and the loop
            // returns at once.
            T result = _items[0];
            int last = _items.Count - 1;
            _items[0] = _items[last];
            _items.RemoveAt(last);
            int index = 0;
            while (true)
            {
                int smallest = index;
                int left = index * 2 + 1;
                int right = left + 1;
                // Taking the smaller of the two children keeps the parent rule for the subtree
                // that is not entered. The loop ends when no child is smaller or there are no
                // children.
                if (left < _items.Count && _comparer.Compare(_items[left], _items[smallest]) < 0)
                {
                    smallest = left;
                }
                if (right < _items.Count && _comparer.Compare(_items[right], _items[smallest]) < 0)
                {
                    smallest = right;
                }
                if (smallest == index)
                {
                    return result;
                }
                Swap(index, smallest);
                index = smallest;
            }
        }

        public T Peek()
        {
            return _items[0];
        }

        public void Clear()
        {
            _items.Clear();
        }

        private void Swap(int a, int b)
        {
            T temp = _items[a];
            _items[a] = _items[b];
            _items[b] = temp;
        }
    }
}
