// Stand-in for the client's DuplicateListDefinition: a copy and the monster counts it allows.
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

        public string duplicateName;
        public string monsterName;
        public List<MonsterLimit> list = new List<MonsterLimit>();

        public bool IsMonster(uint monsterId)
        {
            return list.Exists(p => p.id == monsterId);
        }
    }
}
