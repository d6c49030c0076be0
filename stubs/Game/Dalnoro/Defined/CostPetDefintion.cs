// Stand-in for the client's CostPetDefintion: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class CostPetDefintion
    {
        public int CostNum;
        public uint petQuality;
    }
}
