// Stand-in for the client's PetClothesAttrDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class PetClothesAttrDefinition
    {
        public string[] attrType = new string[0];
        public float[] attrValue = new float[0];
        public uint cost;
        public uint id;
        public byte level;
        public int num;
    }
}
