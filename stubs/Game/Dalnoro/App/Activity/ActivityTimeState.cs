// Stand-in for the client's enum ActivityTimeState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public enum ActivityTimeState
    {
        ACCEPT,
        ON,
    }
}
