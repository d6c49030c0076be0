// Stand-in for the client's class DuplicateCardDefinition: kept to what the hot-fix uses.
// Left empty: ParseExtend (a patch of src replaces it).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class DuplicateCardDefinition
    {
        public uint awardId;
        public int freeTimes;
        public List<ItemRatioInfo> itemRatio = new List<ItemRatioInfo>();
        public long keepDay;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
