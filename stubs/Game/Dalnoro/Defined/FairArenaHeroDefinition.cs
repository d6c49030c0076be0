// Stand-in for the client's FairArenaHeroDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class FairArenaHeroDefinition
    {
        public byte id;
    }
}
