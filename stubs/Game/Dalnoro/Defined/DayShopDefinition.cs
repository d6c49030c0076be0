// Stand-in for the client's class DayShopDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DayShopDefinition
    {
    }
}
