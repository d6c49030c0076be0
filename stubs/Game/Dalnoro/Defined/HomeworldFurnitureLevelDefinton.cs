// Stand-in for the client's HomeworldFurnitureLevelDefinton: holds the fields the hot-fix reads, and the furniture the row
// belongs to (the client's HomeworldDefined reads it).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HomeworldFurnitureLevelDefinton
    {
        public string[] attrName;
        public string[] attrNum;
        public uint[] mergeCostFurnitureCount = new uint[0];
        public List<uint> mergeCostFurnitureId = new List<uint>();
        public uint[] mergeCostItemCount = new uint[0];
        public uint[] mergeCostItemId = new uint[0];
        public byte nextQualityId;
        public int flourish;
        public uint level;
        public uint img;
        public uint furnitureId;
    }
}
