// Stand-in for the client's constants ItemSectionEnum: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class ItemSectionEnum
    {
        public const uint HERO_SOUL = 1;
        public const uint GemstoneMaterial = 2;
    }
}
