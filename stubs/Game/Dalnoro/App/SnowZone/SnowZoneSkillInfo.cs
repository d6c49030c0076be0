// Stand-in for the client's SnowZoneSkillInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.SnowZone
{
    public class SnowZoneSkillInfo
    {
        public SnowZoneSkillDefinition battleDef;
        public int battleLevel;
        public static SnowZoneSkillInfo CreateFromProto(SnowZoneSkillInfo p0, SpObject p1, uint p2)
        { return default; }
        public SnowZoneSkillDefinition def;
        public List<SnowZoneSkillDefinition> defList = new List<SnowZoneSkillDefinition>();
        public byte group;
        public uint id;
        public int level;
    }
}
