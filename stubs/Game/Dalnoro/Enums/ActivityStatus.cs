// Stand-in for the client's enum ActivityStatus: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum ActivityStatus
    {
        ACTIVITY_STATUS_OPENING,
        Open,
    }
}
