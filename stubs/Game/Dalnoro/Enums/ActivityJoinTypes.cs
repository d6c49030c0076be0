// Stand-in for the client's enum ActivityJoinTypes: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum ActivityJoinTypes
    {
        AWARD,
        NEXT,
    }
}
