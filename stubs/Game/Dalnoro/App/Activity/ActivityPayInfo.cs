// Stand-in for the client's class ActivityPayInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityPayInfo
    {
    }
}
