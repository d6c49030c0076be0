// Stand-in for the client's enum EnumClientActivityState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum EnumClientActivityState
    {
        OPEN,
    }
}
