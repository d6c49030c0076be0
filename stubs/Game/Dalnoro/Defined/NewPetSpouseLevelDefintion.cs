// Stand-in for the client's NewPetSpouseLevelDefintion: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class NewPetSpouseLevelDefintion
    {
        public float addRaito;
        public uint[] costItems;
        public uint[] costNum;
        public float extendAddRaito;
        public uint level;
        public uint type;
    }
}
