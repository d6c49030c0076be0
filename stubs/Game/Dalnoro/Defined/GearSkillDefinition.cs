// Stand-in for the client's GearSkillDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class GearSkillDefinition
    {
        public uint id;
        public string kitsDes;
        public string name;
    }
}
