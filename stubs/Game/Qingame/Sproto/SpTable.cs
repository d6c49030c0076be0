// Stand-in for Sproto's SpTable: a table SpObject built from "key", value pairs.
using System.Collections;
using System.Collections.Generic;

namespace Qingame.Sproto
{
    public class SpTable : SpObject, IEnumerable<KeyValuePair<string, SpObject>>
    {
        public SpTable(params object[] pairs)
        {
            EnsureTable();
            for (int i = 0; pairs != null && i + 1 < pairs.Length; i += 2)
            {
                Insert((string)pairs[i], pairs[i + 1]);
            }
        }

        public void Add(string key, object value)
        {
            Insert(key, value);
        }

        public IEnumerator<KeyValuePair<string, SpObject>> GetEnumerator()
        {
            return EnsureTable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
