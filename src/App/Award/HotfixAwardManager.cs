using Dalnoro.Defined;

namespace Dalnoro.App.Award
{
    public static class HotfixAwardManager
    {
        /// <summary>
        /// The first cost entry of the award awardId: how many of which item it takes. An award that
        /// is not defined, or has no cost, gives 0 and 0.
        /// </summary>
        public static void GetAwardCost(uint awardId, out int count, out uint itemId)
        {
            count = 0;
            itemId = 0;
            AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(awardId);
            if (def != null && def.cost != null && def.cost.Count > 0)
            {
                count = def.cost[0].count;
                itemId = def.cost[0].id;
            }
        }
    }
}
