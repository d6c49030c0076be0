// Stand-in for the client's ForbiddenDefined: the forbidden words, masked out of player text.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ForbiddenDefined
    {
        private static ForbiddenDefined _instance;

        public static ForbiddenDefined GetInstance()
        {
            return _instance ?? (_instance = new ForbiddenDefined());
        }

        // The words, as loaded (src reads and clears it by reflection).
        private List<string> _list = new List<string>();

        public bool IsSafeText(string text)
        {
            return text == null || !_list.Exists(w => !string.IsNullOrEmpty(w) && text.Contains(w));
        }

        public string GetSafeText(string text, bool isMask = true)
        {
            if (text == null)
            {
                return null;
            }
            foreach (string word in _list)
            {
                if (!string.IsNullOrEmpty(word))
                {
                    text = text.Replace(word, isMask ? new string('*', word.Length) : string.Empty);
                }
            }
            return text;
        }
    }
}
