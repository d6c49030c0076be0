// Stand-in for the client's class DuplicateCardDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DuplicateCardDefinition
    {
        public uint awardId;
        public int freeTimes;
        public List<ItemRatioInfo> itemRatio = new List<ItemRatioInfo>();
        public long keepDay;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public void ParseExtend(object p1, int[] p2)
        {
        }
    }
}
