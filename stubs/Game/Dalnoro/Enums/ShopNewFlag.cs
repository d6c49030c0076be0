// Stand-in for the client's constants ShopNewFlag: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class ShopNewFlag
    {
        public const int Activity = 1;
        public const int Grocery = 2;
        public const int Exchange = 3;
    }
}
