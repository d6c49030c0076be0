// Stand-in for the client's HeroAdvancedDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class HeroAdvancedDefinition
    {
        public int advanceLevel;
        public uint[] costItems;
        public uint[] costNum;
        public byte needRank;
    }
}
