// Stand-in for the client's PetClothesAttrDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class PetClothesAttrDefinition
    {
        public List<string> attrType = new List<string>();
        public List<float> attrValue = new List<float>();
        public object cost;
        public uint id;
        public byte level;
        public int num;
    }
}
