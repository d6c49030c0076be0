// Stand-in for the client's HomeworldFurnitureLevelDefinton: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HomeworldFurnitureLevelDefinton
    {
        public string attrName;
        public string attrNum;
        public List<int> mergeCostFurnitureCount = new List<int>();
        public List<uint> mergeCostFurnitureId = new List<uint>();
        public List<object> mergeCostItemCount = new List<object>();
        public List<object> mergeCostItemId = new List<object>();
        public byte nextQualityId;
        public int flourish;
        public uint level;
    }
}
