// Stand-in for Sproto's SpList: an array SpObject made from a collection.
using System.Collections.Generic;

namespace Qingame.Sproto
{
    public class SpList<T> : SpObject
    {
        public SpList(IEnumerable<T> items)
        {
            if (items != null)
            {
                foreach (T item in items)
                {
                    Append(item);
                }
            }
        }

        public SpList(T item)
        {
            Append(item);
        }
    }
}
