// Stand-in for the client's class ItemSectionDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ItemSectionDefinition
    {
        public static uint ItemType06;
    }
}
