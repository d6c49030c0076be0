// Stand-in for the client's PetSkinDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class PetSkinDefinition : BasePropertyDefinition
    {
        public object card;
        public object cultivateUids;
        public byte iconId;
        public byte modelId;
        public byte quality;
        public string skinDes;
    }
}
