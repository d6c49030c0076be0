// Stand-in for the client's MonsterDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class MonsterDefined
    {
        public List<MonsterDefinition> list = new List<MonsterDefinition>();

        public MonsterDefinition GetMonsterDefinition(uint monsterId)
        {
            return list.Find(d => d.monsterId == monsterId);
        }
        public uint GetUnitId(uint monsterId)
        {
            MonsterDefinition def = GetMonsterDefinition(monsterId);
            return def != null ? def.unitId : 0;
        }
        public static MonsterDefined GetInstance()
        {
            return _instance ?? (_instance = new MonsterDefined());
        }
        private static MonsterDefined _instance;
    }
}
