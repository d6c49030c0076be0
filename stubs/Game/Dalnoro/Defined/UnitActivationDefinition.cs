// Stand-in for the client's UnitActivationDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class UnitActivationDefinition
    {
        public uint id;
        public byte rank;
        public uint unitId;
    }
}
