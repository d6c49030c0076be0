// Stand-in for the client's activity child definition ActivityPayPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityPayPrizeDefinition : BaseChildActivityDefinition
    {
        public ActivityItemList award;
        public bool isSingle;
        public long payNum;

        public bool isAutoPrize;
    }
}
