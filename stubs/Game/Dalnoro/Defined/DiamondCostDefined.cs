// Stand-in for the client's DiamondCostDefined: diamond cost entries by cost name, one per purchase count.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DiamondCostDefined
    {
        private static DiamondCostDefined _instance;

        public static DiamondCostDefined GetInstance()
        {
            return _instance ?? (_instance = new DiamondCostDefined());
        }

        // Cost entries by cost name; index = times - 1, the last entry holds for later times.
        public Dictionary<string, List<AwardInfoDefinition>> dict = new Dictionary<string, List<AwardInfoDefinition>>();

        public bool HasField(string name)
        {
            return name != null && dict.ContainsKey(name);
        }

        public uint GetCost(string name, int times)
        {
            AwardInfoDefinition info = GetCostInfo(name, times);
            return info == null ? 0 : (uint)info.count;
        }

        public AwardInfoDefinition GetCostInfo(string name, int times)
        {
            if (!HasField(name) || dict[name].Count == 0 || times < 1)
            {
                return null;
            }
            List<AwardInfoDefinition> list = dict[name];
            return list[System.Math.Min(times, list.Count) - 1];
        }
    }
}
