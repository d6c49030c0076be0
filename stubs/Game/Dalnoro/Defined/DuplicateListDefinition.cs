// Stand-in for the client's DuplicateListDefinition: a copy and the monster counts it allows (sectionId: stand-in's own), and
// the monsters whose rows its monster table (monsterName) holds (monsterIds: stand-in's own).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DuplicateListDefinition
    {
        public class MonsterLimit
        {
            public uint id;
            public int min;
            public int max;
        }

        public uint sectionId;
        public string duplicateName;
        public string monsterName;
        public uint[] monsterIds = new uint[0];
        public List<MonsterLimit> list = new List<MonsterLimit>();

        public bool IsMonster(uint monsterId)
        {
            return list.Exists(p => p.id == monsterId);
        }
    }
}
