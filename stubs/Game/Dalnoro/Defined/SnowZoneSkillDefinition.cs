// Stand-in for the client's SnowZoneSkillDefinition: one definition row, with the fields the hot-fix reads.
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class SnowZoneSkillDefinition
    {
        public string costIds;
        public string costNums;
        public static SnowZoneSkillDefinition Create(BS2Info info, int[] node)
        {
            return DefinitionColumns.Read(new SnowZoneSkillDefinition(), info, node);
        }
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
