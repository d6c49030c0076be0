// Stand-in for the client's MonsterDefined: a definition table; holds the rows the client loads into it.

namespace Dalnoro.Defined
{
    public class MonsterDefined
    {
        public MonsterDefinition GetMonsterDefinition(uint monsterId)
        { return default; }
        public uint GetUnitId(uint monsterId)
        { return default; }
        public static MonsterDefined GetInstance()
        { return default; }
        private static MonsterDefined _instance;
    }
}
