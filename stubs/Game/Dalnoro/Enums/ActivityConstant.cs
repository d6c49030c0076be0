// Stand-in for the client's class ActivityConstant: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public class ActivityConstant
    {
        public static int DocotorBuyLevelParam;
        public static int? DocotorBuyLimitParam;
        public static int? DocotorBuyNormalParam;
        public static int? DocotorBuySuperParam;
    }
}
