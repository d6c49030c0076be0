// Stand-in for the client's enum CurrencyType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro
{
    public enum CurrencyType
    {
        DIAMOND_DOUBLE_ONCE,
        EquipGemstone,
    }
}
