// Stand-in for the client's constants ItemType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro
{
    public static class ItemType
    {
        public const byte ITEM = 1;
        public const byte ItemTypeMaterial = 2;
        public const byte Normal = 3;
        public const byte Property = 4;
    }
}
