// Stand-in for the client's pet exchange row: the cost of swapping a pet of one quality for another.

namespace Dalnoro.Defined
{
    public class NewPetExchangeDefinition
    {
        public uint quality;
        public uint targetQuality;
        public uint[] costItems;
        public uint[] costNum;
    }
}
