// Stand-in for the client's class ActivityClearType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityClearType
    {
        private static Dictionary<byte, string> _dict;
    }
}
