// Stand-in for the client's SkillDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class SkillDefinition
    {
        public string des;
        public int iconId;
        public uint id;
        public int level;
        public string name;
        public int skinId;
    }
}
