// Stand-in for the client's class ActivityShopBuyInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityShopBuyInfo
    {
        public ActivityShopDefinition callBackObj;
        public AwardInfoDefinition cost;
        public AwardInfoDefinition get;
        public int? limit;

        public Action<int, object> onCallBack;
    }
}
