// Stand-in for what the client's FaeriesDefined.GetLevelCostAll returns: the items spent on the levels a faerie has passed.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FaeriesLevelCost
    {
        public class CostDefinition
        {
            public Dictionary<uint, uint> costItemDict = new Dictionary<uint, uint>();
        }

        public CostDefinition def = new CostDefinition();
    }
}
