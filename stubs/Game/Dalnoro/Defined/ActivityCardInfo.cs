// Stand-in for the client's class ActivityCardInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityCardInfo
    {
    }
}
