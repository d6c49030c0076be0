// Stand-in for the client's DiamondCostDefined: diamond prices by cost name, one per purchase count.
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

        // Prices by cost name; index = times - 1, the last price holds for later times.
        public Dictionary<string, List<uint>> dict = new Dictionary<string, List<uint>>();

        public bool HasField(string name)
        {
            return name != null && dict.ContainsKey(name);
        }

        public uint GetCost(string name, int times)
        {
            if (!HasField(name) || dict[name].Count == 0 || times < 1)
            {
                return 0;
            }
            List<uint> list = dict[name];
            return list[System.Math.Min(times, list.Count) - 1];
        }

        public List<uint> GetCostInfo(string name, int times)
        {
            List<uint> result = new List<uint>();
            if (HasField(name))
            {
                List<uint> list = dict[name];
                for (int i = System.Math.Max(times, 1) - 1; i < list.Count; i++)
                {
                    result.Add(list[i]);
                }
            }
            return result;
        }
    }
}
