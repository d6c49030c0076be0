// Stand-in for the client's SkillBuffDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro
{
    public class SkillBuffDefinition
    {
        public int duration;
    }
}
