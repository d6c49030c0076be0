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
    }
}
