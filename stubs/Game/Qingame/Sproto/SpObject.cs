// Stand-in for Sproto's SpObject: one value, or a table of named values, or an array of values.
using System;
using System.Collections.Generic;

namespace Qingame.Sproto
{
    public class SpObject
    {
        private object mValue;
        private Dictionary<string, SpObject> _table;
        private List<SpObject> _array;

        public SpObject()
        {
        }

        public SpObject(object value)
        {
            mValue = value;
        }

        // A table or an array is its own value (as in Sproto), so a reply with fields is not null.
        public object Value
        {
            get { return mValue ?? (object)_table ?? _array; }
        }

        public bool IsLong()
        {
            return mValue is long;
        }

        public int Count
        {
            get { return _array != null ? _array.Count : _table != null ? _table.Count : 0; }
        }

        public SpObject this[string key]
        {
            get
            {
                SpObject value;
                return _table != null && key != null && _table.TryGetValue(key, out value) ? value : null;
            }
            set { Insert(key, value); }
        }

        public SpObject this[int index]
        {
            get { return _array != null && index >= 0 && index < _array.Count ? _array[index] : null; }
            set { Insert(index, value); }
        }

        // A name reads the table; a number reads the array.
        public SpObject this[object key]
        {
            get { return key is int ? this[(int)key] : this[Convert.ToString(key)]; }
        }

        // The entries as key/value pairs: names for a table, indexes for an array.
        public class Table : Dictionary<object, SpObject>
        {
            public Table Pairs
            {
                get { return this; }
            }
        }

        // A value that is not yet an array becomes a table.
        public Table AsTable()
        {
            Table pairs = new Table();
            if (_array != null)
            {
                for (int i = 0; i < _array.Count; i++)
                {
                    pairs[i] = _array[i];
                }
                return pairs;
            }
            foreach (KeyValuePair<string, SpObject> pair in EnsureTable())
            {
                pairs[pair.Key] = pair.Value;
            }
            return pairs;
        }

        protected Dictionary<string, SpObject> EnsureTable()
        {
            return _table ?? (_table = new Dictionary<string, SpObject>());
        }

        public bool ContainsKey(string key)
        {
            return _table != null && _table.ContainsKey(key);
        }

        public void Insert(string key, object value)
        {
            EnsureTable()[key] = Wrap(value);
        }

        // An index within the array sets that item; at the end it appends; past it, nulls fill the gap.
        public void Insert(int index, object value)
        {
            if (_array == null)
            {
                _array = new List<SpObject>();
            }
            while (_array.Count < index)
            {
                _array.Add(null);
            }
            if (index < _array.Count)
            {
                _array[index] = Wrap(value);
            }
            else
            {
                _array.Add(Wrap(value));
            }
        }

        public void Append(object value)
        {
            Insert(Count, value);
        }

        public void Remove(string key)
        {
            if (_table != null)
            {
                _table.Remove(key);
            }
        }

        protected static SpObject Wrap(object value)
        {
            return value == null ? null : value as SpObject ?? new SpObject(value);
        }

        public SpObject[] ToArray()
        {
            return _array != null ? _array.ToArray() : new SpObject[0];
        }

        public SpObject[] ToSpObjectArray()
        {
            return ToArray();
        }

        public List<SpObject> ToSpObjectList()
        {
            return _array != null ? new List<SpObject>(_array) : new List<SpObject>();
        }

        public uint[] ToUintArray()
        {
            return ToUintList().ToArray();
        }

        public List<uint> ToUintList()
        {
            List<uint> list = new List<uint>();
            foreach (SpObject item in ToArray())
            {
                list.Add(item == null ? 0u : item.AsUint());
            }
            return list;
        }

        public List<int> ToIntList()
        {
            List<int> list = new List<int>();
            foreach (SpObject item in ToArray())
            {
                list.Add(item == null ? 0 : item.AsInt());
            }
            return list;
        }

        public int AsInt()
        {
            return Convert.ToInt32(mValue);
        }

        public uint AsUint()
        {
            return Convert.ToUInt32(mValue);
        }

        public long AsLong()
        {
            return Convert.ToInt64(mValue);
        }

        public byte AsByte()
        {
            return Convert.ToByte(mValue);
        }

        public bool AsBoolean()
        {
            return Convert.ToBoolean(mValue);
        }

        public string AsString()
        {
            return mValue == null ? null : Convert.ToString(mValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            if (_table != null)
            {
                List<string> parts = new List<string>();
                foreach (KeyValuePair<string, SpObject> pair in _table)
                {
                    parts.Add(pair.Key + "=" + pair.Value);
                }
                return "{" + string.Join(", ", parts) + "}";
            }
            if (_array != null)
            {
                return "[" + string.Join(", ", _array) + "]";
            }
            return AsString() ?? "";
        }
    }
}
