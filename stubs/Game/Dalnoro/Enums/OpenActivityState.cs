// Stand-in for the client's enum OpenActivityState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum OpenActivityState
    {
        InDate,
    }
}
