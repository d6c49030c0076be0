// Stand-in for the client's enum ActivityServiceOpenType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum ActivityServiceOpenType
    {
        OPEN_RUNNING,
    }
}
