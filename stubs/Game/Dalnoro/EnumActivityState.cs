// Stand-in for the client's enum EnumActivityState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro
{
    public enum EnumActivityState
    {
        ACTIVITY_STEP,
    }
}
