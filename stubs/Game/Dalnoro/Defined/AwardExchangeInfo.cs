// Stand-in for the client's class AwardExchangeInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AwardExchangeInfo
    {
        public static AwardExchangeInfo GetAwardExchangeInfo(AwardDefinition def)
        {
            AwardExchangeInfo info = new AwardExchangeInfo();
            info.def = def;
            if (def != null && def.cost.Count > 0)
            {
                info.cost = def.cost[0];
            }
            return info;
        }

        public object callBackObj;
        public AwardInfoDefinition cost;
        public AwardDefinition def;
        public AwardInfoDefinition get;
        public bool isSell;
        public int? limit;
        public string title;

        public Action<int, AwardExchangeInfo, object> onCallBack;

        public Func<int, AwardExchangeInfo, long> onCostBack;
    }
}
