// Stand-in for the client's FairArenaEquipDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class FairArenaEquipDefinition
    {
        public uint id;
        public uint magicId;
        public int type;
    }
}
