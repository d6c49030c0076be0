// Stand-in for the client's NewPetSpouseDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewPetSpouseDefintion
    {
        public List<NewPetSpouseLevelDefintion> list = new List<NewPetSpouseLevelDefintion>();
        public uint maxLevel;
        public uint type;
    }
}
