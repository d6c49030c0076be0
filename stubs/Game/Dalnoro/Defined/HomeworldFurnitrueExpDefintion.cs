// Stand-in for the client's HomeworldFurnitrueExpDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HomeworldFurnitrueExpDefintion
    {
        public byte quality;
        public byte fragmentId;
        public byte fragmentNum;
        public uint[] levelUpCostId = new uint[0];
        public List<uint> levelUpCostNum = new List<uint>();
    }
}
