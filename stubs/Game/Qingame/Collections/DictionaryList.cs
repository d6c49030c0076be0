// Stand-in for the client's DictionaryList: a dictionary that also keeps its values in insertion order.
using System.Collections.Generic;

namespace Qingame.Collections
{
    public class DictionaryList<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _dict = new Dictionary<TKey, TValue>();
        private readonly List<TValue> _list = new List<TValue>();

        public int Count
        {
            get { return _list.Count; }
        }

        public TValue this[TKey key]
        {
            get { return GetValue(key); }
        }

        public bool ContainsKey(TKey key)
        {
            return _dict.ContainsKey(key);
        }

        // A key already held has its value replaced in place.
        public void Add(TKey key, TValue value)
        {
            TValue old;
            if (_dict.TryGetValue(key, out old))
            {
                _list[_list.IndexOf(old)] = value;
            }
            else
            {
                _list.Add(value);
            }
            _dict[key] = value;
        }

        public bool Remove(TKey key)
        {
            TValue old;
            if (!_dict.TryGetValue(key, out old))
            {
                return false;
            }
            _dict.Remove(key);
            _list.Remove(old);
            return true;
        }

        public TValue GetValue(TKey key)
        {
            TValue value;
            _dict.TryGetValue(key, out value);
            return value;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dict.TryGetValue(key, out value);
        }

        public List<TValue> GetList()
        {
            return _list;
        }

        public void Clear()
        {
            _dict.Clear();
            _list.Clear();
        }
    }
}
