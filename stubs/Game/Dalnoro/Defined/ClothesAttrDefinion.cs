// Stand-in for the client's ClothesAttrDefinion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ClothesAttrDefinion
    {
        public string[] attrId = new string[0];
        public float[] attrNum = new float[0];
        public uint id;
        public uint level;
    }
}
