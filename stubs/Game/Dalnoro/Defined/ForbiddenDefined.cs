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

        public List<string> words = new List<string>();

        public bool IsSafeText(string text)
        {
            return text == null || !words.Exists(w => !string.IsNullOrEmpty(w) && text.Contains(w));
        }

        public string GetSafeText(string text, bool isMask = true)
        {
            if (text == null)
            {
                return null;
            }
            foreach (string word in words)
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
