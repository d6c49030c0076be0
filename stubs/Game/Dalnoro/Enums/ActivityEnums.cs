// Stand-in for the client's class ActivityEnums: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public class ActivityEnums
    {
        public static uint OpenState;
    }
}
