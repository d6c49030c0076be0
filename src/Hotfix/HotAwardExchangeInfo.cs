/*
 * Builds exchange info through the routine held in __Hotfix_GetAwardExchangeInfo. When the award's
 * cost name has an entry in DiamondCostDefined, it then swaps the cost for the matching
 * diamond-cost item.
 */
using Dalnoro.Module;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AwardExchangeInfo))]
    class HotAwardExchangeInfo
    {
        static wxb.Hotfix __Hotfix_GetAwardExchangeInfo;

        // 购买物消耗兑换为钻石
        [ReplaceFunction]
        public static AwardExchangeInfo GetAwardExchangeInfo(AwardDefinition def)
        {
            AwardExchangeInfo awardExchangeInfo = __Hotfix_GetAwardExchangeInfo.Invoke(null, def) as AwardExchangeInfo;

            if (!string.IsNullOrEmpty(awardExchangeInfo.def.costName) && DiamondCostDefined.GetInstance().HasField(def.costName))
            {
                var info = DiamondCostDefined.GetInstance().GetCostInfo(def.costName, 1);
                if (info != null)
                {
                    // A new AwardInfoDefinition replaces the cost, and only type and id are copied
                    // from the cost info. If GetCostInfo returns null, the cost stays as it was.
                    awardExchangeInfo.cost = new AwardInfoDefinition();
                    awardExchangeInfo.cost.type = info.type;
                    awardExchangeInfo.cost.id = info.id;
                }
            }

            return awardExchangeInfo;
        }
    }
}
