// Stand-in for the client's UnitSpawnerDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class UnitSpawnerDefinition
    {
        public byte cellIndex;
        public MonsterDefinition monsterDef;
    }
}
