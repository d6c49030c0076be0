// Stand-in for the client's enum ItemKind: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum ItemKind
    {
        Entity,
        Header,
        ITEM,
    }
}
