// Stand-in for the client's enum GachaDefine: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro
{
    public enum GachaDefine
    {
        EPoolType,

        Senior,
    }
}
