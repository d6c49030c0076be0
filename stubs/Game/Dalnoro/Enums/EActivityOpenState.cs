// Stand-in for the client's enum EActivityOpenState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum EActivityOpenState
    {
        STATE_OPEN_SHOW,
    }
}
