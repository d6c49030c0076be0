// Stand-in for the client's item effect definition (ItemDefinition.effectDef): the effect's three parallel arrays (award types, ids, counts).
namespace Dalnoro.Defined
{
    public class ItemEffectDefinition
    {
        public uint[] effectArray1;
        public uint[] effectArray2;
        public long[] effectArray3;
    }
}
