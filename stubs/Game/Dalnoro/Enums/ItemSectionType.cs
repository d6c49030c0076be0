// Stand-in for the client's constants ItemSectionType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class ItemSectionType
    {
        public const uint TITLE_ITEM = 1;
        public const uint HERO_ITEM = 2;
        public const uint HIDDEN_ITEM = 3;
        public const uint LEAGUE_BOSS_DROP = 4;
    }
}
