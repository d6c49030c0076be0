// Stand-in for the client's ClothesExpDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ClothesExpDefinition
    {
        public int exp;
        public uint level;
        public int totalExp;
        public List<uint> returnId = new List<uint>();
        public List<long> returnNum = new List<long>();
    }
}
