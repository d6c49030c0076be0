// Stand-in for the client's BS2Info: a decoded config table, one node (row of string-pool indexes) per record, read by column name.
using System.Collections.Generic;

namespace Qingame.Utils
{
    public class BS2Info
    {
        // Column names, in column order.
        public List<string> keys = new List<string>();
        // The string pool the nodes index into.
        public List<string> values = new List<string>();
        // One node per record: node[column] is an index into values, or -1 when the cell is empty.
        public List<int[]> nodeList = new List<int[]>();

        public bool TryGetValue(int[] node, string key, out string value)
        {
            value = null;
            int column = keys.IndexOf(key);
            if (node == null || column < 0 || column >= node.Length || node[column] < 0 || node[column] >= values.Count)
            {
                return false;
            }
            value = values[node[column]];
            return true;
        }

        public void Clear()
        {
            keys.Clear();
            values.Clear();
            nodeList.Clear();
        }
    }
}
