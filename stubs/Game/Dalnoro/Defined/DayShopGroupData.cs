// Stand-in for the client's class DayShopGroupData: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DayShopGroupData
    {
        public DayShopDefinition GetDef(int p1)
        {
            return default;
        }
    }
}
