// Stand-in for the client's HeroRankSkillDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class HeroRankSkillDefinition
    {
        public int index;
        public uint skillId;
    }
}
