// Stand-in for the client's NewPetSpouseLevelDefintion: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class NewPetSpouseLevelDefintion
    {
        public float addRaito;
        public string costItems;
        public string costNum;
        public float extendAddRaito;
        public uint level;
        public uint type;
    }
}
