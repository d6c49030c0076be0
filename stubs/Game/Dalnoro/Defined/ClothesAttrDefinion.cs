// Stand-in for the client's ClothesAttrDefinion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ClothesAttrDefinion
    {
        public List<string> attrId = new List<string>();
        public List<object> attrNum = new List<object>();
        public uint id;
        public uint level;
    }
}
