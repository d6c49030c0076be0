// Stand-in for the client's enum ItemLabelType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class ItemLabelType
    {
        public const byte SIMPLE_NUMBER = 0;
    }
}
