// Stand-in for the client's SnowZoneSkillDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class SnowZoneSkillDefinition
    {
        public string costIds;
        public string costNums;
        public static SnowZoneSkillDefinition Create(object p0, object p1)
        { return default; }
        public string des;
        public byte id;
        public string name;
        public int previousId;
        public int previousLevel;
        public byte type;
        public string value1;
        public string value2;
        public byte group;
        public int iconId;
        public int level;
    }
}
