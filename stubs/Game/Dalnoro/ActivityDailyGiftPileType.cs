// Stand-in for the client's enum ActivityDailyGiftPileType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro
{
    public enum ActivityDailyGiftPileType
    {
        Free,
        Super,
    }
}
