// Stand-in for the client's class AwardExchangeInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AwardExchangeInfo
    {
        public static AwardExchangeInfo GetAwardExchangeInfo(AwardDefinition def)
        {
            return default;
        }

        public string callBackObj;
        public AwardInfoDefinition cost;
        public uint def;
        public AwardInfoDefinition get;
        public bool isSell;
        public int limit;
        public string title;

        public void onCallBack(object p1, AwardExchangeInfo p2, object p3)
        {
        }

        public long onCostBack(int p1, AwardExchangeInfo p2)
        {
            return default;
        }
    }
}
