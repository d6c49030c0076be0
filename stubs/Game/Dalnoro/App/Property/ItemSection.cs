// Stand-in for the client's constants ItemSection: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Property
{
    public static class ItemSection
    {
        public const uint ACTIVITY_30 = 30;
        public const uint CARDPACK_2 = 2;
        public const uint Currency2 = 1;
        public const uint DuplicateResourceBag = 3;
        public const uint Equip = 4;
        public const uint FaeriesExp = 5;
        public const uint Gem = 6;
        public const uint Gemstone = 7;
        public const uint GEMSTONE = 8;
        public const uint GIFT_21 = 21;
        public const uint Hero = 9;
        public const uint ITEM_SECTION_34 = 34;
        public const uint LevelBuff = 10;
        public const uint MailPeripheralsBox = 11;
        public const uint Material = 12;
        public const uint Medal = 13;
        public const uint SpecialDestiny = 14;
        public const uint VehicleChip = 15;
    }
}
