// Stand-in for the client's ClothesExpDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ClothesExpDefinition
    {
        public int exp;
        public uint level;
        public int totalExp;
        public uint[] returnId = new uint[0];
        public long[] returnNum = new long[0];
    }
}
