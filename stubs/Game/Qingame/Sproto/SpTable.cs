// Stand-in for Sproto's SpTable: a table SpObject built from "key", value pairs.
namespace Qingame.Sproto
{
    public class SpTable : SpObject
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
    }
}
