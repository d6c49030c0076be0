// Stand-in for the client's SnowZoneSkillInfo: a snow zone skill, its levels' definitions (defList, level 1 first) and its level.
// The bag row's level key (Level) is the stand-in's own.
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.SnowZone
{
    public class SnowZoneSkillInfo
    {
        // The definition of the level the current fight uses.
        public SnowZoneSkillDefinition battleDef
        {
            get { return DefAt(battleLevel); }
        }
        public int battleLevel;

        // The tracked skill (or a new one with the id) takes the level of the bag row.
        public static SnowZoneSkillInfo CreateFromProto(SnowZoneSkillInfo info, SpObject obj, uint id)
        {
            info = info ?? new SnowZoneSkillInfo { id = id };
            info.level = obj["Level"] != null ? obj["Level"].AsInt() : info.level;
            info.battleLevel = info.level;
            return info;
        }
        public SnowZoneSkillDefinition def
        {
            get { return DefAt(level); }
        }
        public List<SnowZoneSkillDefinition> defList = new List<SnowZoneSkillDefinition>();
        public byte group;
        public uint id;
        public int level;

        private SnowZoneSkillDefinition DefAt(int lv)
        {
            return lv >= 1 && lv <= defList.Count ? defList[lv - 1] : null;
        }
    }
}
