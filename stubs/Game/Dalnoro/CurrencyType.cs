// Stand-in for the client's CurrencyType: currency ids, compared with award ids (uint) and cast to byte.
using System;
using System.Collections.Generic;

namespace Dalnoro
{
    public static class CurrencyType
    {
        public const uint DIAMOND_DOUBLE_ONCE = 0;
        public const uint EquipGemstone = 1;
    }
}
