// Stand-in for the client's UnitDataDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class UnitDataDefinition
    {
        public static UnitDataDefinition Create(object p0, int[] p1)
        { return default; }
    }
}
