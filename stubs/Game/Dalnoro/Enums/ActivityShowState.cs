// Stand-in for the client's enum ActivityShowState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum ActivityShowState
    {
        Panel,
        NotInRange,
        PassRange,
        Show,
        Hide,
        show,
        notOpen,
        closed,
        Process,
        OverDue,
        NotShow,
        ShowIconSmall,
    }
}
