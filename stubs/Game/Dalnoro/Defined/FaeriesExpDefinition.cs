// Stand-in for the client's FaeriesExpDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FaeriesExpDefinition
    {
        public long exp;
        public uint level;
        public List<uint> needItem = new List<uint>();
        public List<long> needNum = new List<long>();
    }
}
