// Stand-in for the client's AncientWarsBuffSubDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class AncientWarsBuffSubDefinition
    {
        public byte buffLevel;
        public int param;
        public int skillId;
    }
}
