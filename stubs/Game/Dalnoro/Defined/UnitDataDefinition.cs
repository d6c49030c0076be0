// Stand-in for the client's UnitDataDefinition: one definition row, with the fields the hot-fix reads.
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class UnitDataDefinition
    {
        public static UnitDataDefinition Create(BS2Info info, int[] node)
        {
            return DefinitionColumns.Read(new UnitDataDefinition(), info, node);
        }
    }
}
