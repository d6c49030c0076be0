// Stand-in for the client's FairArenaPetDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class FairArenaPetDefinition
    {
        public byte id;
    }
}
