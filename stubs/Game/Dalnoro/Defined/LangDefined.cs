// Stand-in for the client's LangDefined: the language table; with no table loaded a key is its own text.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public static class LangDefined
    {
        private static readonly Dictionary<string, string> s_Texts = new Dictionary<string, string>();

        // Stand-in only: the host loads a language table (key to text) here.
        public static void SetTable(IDictionary<string, string> table)
        {
            s_Texts.Clear();
            if (table != null)
            {
                foreach (KeyValuePair<string, string> pair in table)
                {
                    s_Texts[pair.Key] = pair.Value;
                }
            }
        }

        public static string GetText(string key)
        {
            string text;
            if (key != null && s_Texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        public static string GetDynText(string group, int index)
        {
            string text;
            if (group != null && s_Texts.TryGetValue(group + "_" + index, out text))
            {
                return text;
            }
            return group;
        }
    }
}
