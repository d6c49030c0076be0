// Stand-in for the client's config table ActivityLoginBlessDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityLoginBlessDefined
    {
        private static readonly ActivityLoginBlessDefined _instance = new ActivityLoginBlessDefined();

        public static ActivityLoginBlessDefined GetInstance()
        {
            return _instance;
        }

        // The bless texts the client loads, by (activity id, text group, card index).
        public Dictionary<(int, int, int), ActivityLoginBlessTextDefintion> texts = new Dictionary<(int, int, int), ActivityLoginBlessTextDefintion>();

        public ActivityLoginBlessTextDefintion GetText(int id, int group, int index)
        {
            ActivityLoginBlessTextDefintion def;
            return texts.TryGetValue((id, group, index), out def) ? def : null;
        }
    }
}
