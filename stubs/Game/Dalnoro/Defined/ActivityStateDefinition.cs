// Stand-in for the client's enum ActivityStateDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public enum ActivityStateDefinition
    {
        OPEN,
    }
}
