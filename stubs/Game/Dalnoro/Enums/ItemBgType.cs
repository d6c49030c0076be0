// Stand-in for the client's enum ItemBgType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum ItemBgType
    {
        TopArena_1 = 1,
        TopArena_0 = 0,
        HeroPath = 2,
    }
}
