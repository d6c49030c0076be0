// Stand-in for the client's FaeriesExpDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FaeriesExpDefinition
    {
        public long exp;
        public uint level;
        public uint[] needItem = new uint[0];
        public long[] needNum = new long[0];
    }
}
