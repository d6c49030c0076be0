// Stand-in for the client's TextDefined: the table of help and description texts by key, as loaded.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class TextDefined
    {
        private static TextDefined s_Instance;

        public readonly Dictionary<string, TextDefinition> textMap = new Dictionary<string, TextDefinition>();

        public static TextDefined GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new TextDefined();
            }
            return s_Instance;
        }

        public TextDefinition GetDefinition(string key)
        {
            TextDefinition def;
            return key != null && textMap.TryGetValue(key, out def) ? def : null;
        }

        public string GetText(string key)
        {
            TextDefinition def = GetDefinition(key);
            return def != null ? def.text : LangDefined.GetText(key);
        }
    }
}
