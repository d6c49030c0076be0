// Stand-in for the client's constants AwardType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class AwardType
    {
        public const byte Item = 1;
        public const byte DaojuLimited = 2;
        public const byte Equipment = 3;
        public const byte ITEM = Item;
        public const byte EQUIP = 5;
        public const byte REAL = 6;
        public const byte Skin = 7;
        public const byte CHRG = 8;
        public const byte PROP = 9;
        public const byte Material = 10;
        public const byte Pay = 11;
        public const byte UPROP = 12;
        public const byte Equip = EQUIP;
        public const byte MONEY = 14;
    }
}
